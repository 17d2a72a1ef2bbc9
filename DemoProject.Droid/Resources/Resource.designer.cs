// The resource ids of the files under Resources/ (on Android the build generates this file).
namespace DemoProject.Droid
{
    public partial class Resource
    {
        public partial class Drawable
        {
            public const int AktuellBild = 0x7f020000;
            public const int Ava_NotificationIconWhite = 0x7f020001;
            public const int icon = 0x7f020002;
            public const int NotificationIcon = 0x7f020003;
            public const int RezeptBild = 0x7f020004;
            public const int shadow = 0x7f020005;
            public const int shadow_all_rounded = 0x7f020006;
        }

        public partial class Id
        {
            public const int tv_latitude = 0x7f030000;
            public const int tv_longitude = 0x7f030001;
        }

        public partial class Layout
        {
            public const int layout_map_info = 0x7f040000;
        }
    }
}

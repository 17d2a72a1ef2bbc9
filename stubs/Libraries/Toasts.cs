// Stand-in for Plugin.Toasts (not served here). Not the real library: notifications print a line
// to standard output.
using System;

namespace Plugin.Toasts
{
    public interface IPlatformOptions { }

    public interface IToastNotificator
    {
        void CancelAllDelivered();
    }

    public class ToastNotification : IToastNotificator
    {
        public static void Init(object activity, IPlatformOptions androidOptions = null) { }

        public void CancelAllDelivered()
        {
            Console.WriteLine("Notifications: all delivered cancelled");
        }
    }
}

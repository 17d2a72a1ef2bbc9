using System.Windows.Input;
using Xamarin.Forms;

namespace DemoProject.Effects
{
    /// <summary>
    /// Long press runs Command, a tap runs TapCommand (each with its parameter); the platform effect is "DemoProject.LongPressedEffect".
    /// </summary>
    public class LongPressedEffect : RoutingEffect
    {
        public LongPressedEffect() : base("DemoProject.LongPressedEffect")
        {
        }

        public static readonly BindableProperty CommandProperty = BindableProperty.CreateAttached("Command", typeof(ICommand), typeof(LongPressedEffect), null);
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.CreateAttached("CommandParameter", typeof(object), typeof(LongPressedEffect), null);
        public static readonly BindableProperty TapCommandProperty = BindableProperty.CreateAttached("TapCommand", typeof(ICommand), typeof(LongPressedEffect), null);
        public static readonly BindableProperty TapCommandParameterProperty = BindableProperty.CreateAttached("TapCommandParameter", typeof(object), typeof(LongPressedEffect), null);

        public static ICommand GetCommand(BindableObject view) => (ICommand)view.GetValue(CommandProperty);
        public static object GetCommandParameter(BindableObject view) => view.GetValue(CommandParameterProperty);
        public static ICommand GetTapCommand(BindableObject view) => (ICommand)view.GetValue(TapCommandProperty);
        public static object GetTapCommandParameter(BindableObject view) => view.GetValue(TapCommandParameterProperty);
    }
}

/*
 * Markup extension that turns a NamedSize set in XAML into a numeric font size from
 * Device.GetNamedSize, sized for TargetType.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DemoProject
{
    [ContentProperty(nameof(NamedSize))]
    public class NamedSizeExtension : IMarkupExtension
    {
        public NamedSize NamedSize { get; set; }
        /// <summary>
        /// Defaults to Label, so the size is resolved for a label when XAML sets no type.
        /// </summary>
        public Type TargetType { get; set; } = typeof(Label);

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return Device.GetNamedSize(NamedSize, TargetType);
        }
    }
}

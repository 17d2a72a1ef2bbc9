/*
 * Lists three shadow settings, Light, Dark and Normal, for controls.
 */
namespace DemoProject.Controls
{
    public enum CardShadow
    {
        Light,
        Dark,
        Normal
    }
}

namespace DemoProject.Controls
{
    // Der Kreis hinter dem Badge, gezeichnet vom ImageCircle-Plugin
    public class CircleImage : ImageCircle.Forms.Plugin.Abstractions.CircleImage
    {
    }
}

namespace DemoProject.Controls
{
    /// <summary>
    /// The circle behind the Badge, drawn by the ImageCircle plugin.
    /// </summary>
    public class CircleImage : ImageCircle.Forms.Plugin.Abstractions.CircleImage
    {
    }
}

namespace DemoProject
{
    /// <summary>
    /// The planner's day; no member is used yet, and it is not a table.
    /// </summary>
    public class PlanerClass
    {
    }
}

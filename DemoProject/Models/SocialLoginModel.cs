namespace DemoProject.Helpers
{
    /// <summary>
    /// What a social login reports (Channel "G" for Google).
    /// </summary>
    public class SocialLoginModel
    {
        public string Channel { get; set; }

        public string Id { get; set; }

        public string Email { get; set; }

        public string DisplayName { get; set; }
    }
}

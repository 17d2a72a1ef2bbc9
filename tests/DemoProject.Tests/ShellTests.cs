using Xunit;

namespace DemoProject.Tests
{
    public class ShellTests
    {
        [Fact]
        public void MenuOpensEachPage()
        {
            using var oApp = new TestApp();
            foreach (string sEntry in new[] { "Aktuell", "Videos", "Rezepte", "SmartPoints", "Erfolge", "Kurse", "Profil", "Start" })
            {
                oApp.Menu(sEntry);
                Assert.StartsWith("== " + (sEntry == "Start" ? " ==" : sEntry), oApp.Screen);
            }
        }
    }
}

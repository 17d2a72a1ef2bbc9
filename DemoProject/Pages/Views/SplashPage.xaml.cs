/*
 * Shows a startup screen that runs app initialization after the page is built, moving a progress
 * bar and detail label through six steps. Along the way it sets tab bar colors, opens and corrects
 * the database, checks profile status and finally pushes the start page.
 */
using DemoProject.Controls;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DemoProject.Pages.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SplashPage : ContentView
	{
		/// <summary>
		/// Counts completed steps; only UpdateSteps increments it.
		/// </summary>
		int mSteps;

		public SplashPage()
		{
			InitializeComponent();
			ThisApp.CurrentApp.Navigation.SetTitle("");
			xVersion.Text = "App Version: " + ThisApp.CurrentApp.Utils.VersionEx();
			// Queued because a constructor cannot await, so initialization starts after
			// construction.
			Device.BeginInvokeOnMainThread(async () =>
			{
				await InitApplication();
			});
		}

		async Task UpdateSteps(string sMessage)
		{
			double dAnzahl = 6;
			mSteps++;
			xDetails.Text = mSteps + " - " + sMessage;
			// The divisor is a double, so the division is not truncated; the third call, for
			// example, animates to 3 / 6 = 0.5 over 200 ms.
			await xSteps.ProgressTo(mSteps / dAnzahl, 200, Easing.Linear);
			ThisApp.CurrentApp.TrackJourney(mSteps.ToString());
		}

		async Task InitApplication()
		{
			await UpdateSteps("Los gehts");
			try
			{
				TabsBar.BackgroundColor = (Color)ThisApp.CurrentApp.Resources["TabsBarBackgroundColor"];
				TabsBar.TextColor = Color.FromHex("#000000");
				TabsBar.FooterColor = Color.FromHex("#FFFFFF");
				TabsBar.ActiveColor = (Color)ThisApp.CurrentApp.Resources["ButtonBackgroundColor"];
				TabsBar.InactiveColor = Color.FromHex("#DDDDDD");
				ThisApp.CurrentApp.InitMobileCenter();
				ThisApp.CurrentApp.TrackJourney("\r\n\r\nThisApp");
				await UpdateSteps("Initialisierung");
				await UpdateSteps("Datenbank öffnen");
				// A failed open returns without an alert, leaving the splash visible and never
				// pushing the start page.
				if (!ThisApp.CurrentApp.InitDatabase())
					return;
				await UpdateSteps("Daten überprüfen");
				ThisApp.CurrentApp.CorrectDatabase();
				await UpdateSteps("Status überprüfen");
				await ThisApp.CurrentApp.Profil.CheckStatus(null, "start");
				if (ThisApp.CurrentApp.IsLoggedIn(false))
					TabsBar.NoCarousel = ThisApp.CurrentApp.Profil.Retro;
				await UpdateSteps("Starten");
				// Runs before the push, so the start page shows the default colour on the first start.
				if (String.IsNullOrEmpty(ThisApp.CurrentApp.Profil.Farbe))
				{
					ThisApp.CurrentApp.Profil.Farbe = "B";
					ThisApp.CurrentApp.Database.Update(ThisApp.CurrentApp.Profil);
				}
				ThisApp.CurrentApp.Navigation.PushEx(new StartPage());
			}
			catch (Exception ex)
			{
				// Any failing step ends initialization here, so the start page is not pushed.
				await ThisApp.DisplayAlert(ex.Message, ex.Source, "OK");
			}
		}

	}
}

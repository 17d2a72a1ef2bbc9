using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DemoProject.Pages.Views
{
    /// <summary>
    /// The questionnaire that decides the member's programme (Profil.Farbe G, B or L). The item
    /// of FragebogenURL whose ID is "Fragebogen" carries the questions in its Json:
    /// [{"Frage": text, "Antworten": [{"Text": text, "Farbe": "G"|"B"|"L"}, ...]}, ...].
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FragebogenPage : ContentView
    {
        JArray mFragen;

        public FragebogenPage()
        {
            InitializeComponent();
            ThisApp.CurrentApp.Navigation.SetTitle("Fragebogen");
            ThisApp.CurrentApp.GetData<FragebogenClass>(this, ThisApp.CurrentApp.FragebogenURL, "Fragebogen", Build);
        }

        /// <summary>
        /// GetData hands over the Json of the item whose ID is "Fragebogen"; an empty text (nothing
        /// new) keeps what there is.
        /// </summary>
        Task<bool> Build(string sJson)
        {
            if (!string.IsNullOrEmpty(sJson))
                mFragen = JArray.Parse(sJson);
            return Task.FromResult(true);
        }

        /// <summary>
        /// GetData calls it after the load: one label and one picker per question.
        /// </summary>
        public void DrawData()
        {
            if (mFragen == null)
                return;
            xFragen.Children.Clear();
            foreach (JToken oFrage in mFragen)
            {
                xFragen.Children.Add(new Label() { Text = (string)oFrage["Frage"], Style = (Style)ThisApp.CurrentApp.Resources["LabelMediumStyle"] });
                xFragen.Children.Add(new Picker() { Title = "Bitte wählen", ItemsSource = oFrage["Antworten"].Select(o => (string)o["Text"]).ToList() });
            }
            xSenden.IsVisible = true;
        }

        /// <summary>
        /// Sends the programme that most answers name (on a tie the one named first) with the
        /// chosen answers' indexes; the backend stores it as the member's programme.
        /// </summary>
        async void OnSendenClicked(object sender, EventArgs args)
        {
            List<int> vAntworten = xFragen.Children.OfType<Picker>().Select(o => o.SelectedIndex).ToList();
            if (vAntworten.Contains(-1))
            {
                await ThisApp.DisplayAlert("Fragebogen", "Bitte beantworte alle Fragen", "OK");
                return;
            }
            string sFarbe = vAntworten.Select((iAntwort, i) => (string)mFragen[i]["Antworten"][iAntwort]["Farbe"]).GroupBy(s => s).OrderByDescending(o => o.Count()).First().Key;

            string sResult = await ThisApp.CurrentApp.GetURLResponse(ThisApp.CurrentApp.FragebogenURL, this, ThisApp.CurrentApp.BuildPost("farbe", sFarbe, "antworten", JsonConvert.SerializeObject(vAntworten)));
            if (!ThisApp.CurrentApp.IsResult(sResult, "QUESTIONNAIRE_SUCCESS"))
            {
                await ThisApp.DisplayAlert("Fragebogen", "Der Fragebogen konnte nicht gesendet werden", "OK");
                return;
            }
            ThisApp.CurrentApp.Profil.Farbe = sFarbe;
            ThisApp.CurrentApp.Database.Update(ThisApp.CurrentApp.Profil);

            // Pop shows the pages beneath again without rebuilding them, so their programme is set here.
            View oPrevious = ThisApp.CurrentApp.Navigation.GetPreviousPage();
            if (ThisApp.CurrentApp.Navigation.GetPageByType(typeof(StartPage)) is StartPage oStartPage)
                oStartPage.Farbe = sFarbe;
            if (oPrevious is ProfilPage oProfilPage)
                oProfilPage.FarbeEx = ThisApp.CurrentApp.Profil.FarbeEx;
            ThisApp.CurrentApp.Navigation.Pop();
        }
    }
}

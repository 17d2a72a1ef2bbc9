using System.Collections.Generic;
using DemoProject.Pages.Views;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace DemoProject.Pages
{
    /// <summary>
    /// Shows the infos that StartPage.CheckInfo fetched, one InfoView each, with a close button.
    /// They are read from the cached answer of InfosURL (GetData keeps the list there when it is
    /// given a draw command), because CheckInfo deletes the stored rows before every fetch.
    /// </summary>
    public class InfoPopup : PopupPage
    {
        public InfoPopup()
        {
            StackLayout oInfos = new StackLayout();
            ApiCacheClass oCache = ThisApp.CurrentApp.Database.SelectRow<ApiCacheClass>(ThisApp.CurrentApp.InfosURL);
            if (oCache != null && !string.IsNullOrEmpty(oCache.Json))
            {
                foreach (InfoClass oInfo in JsonConvert.DeserializeObject<List<InfoClass>>(oCache.Json))
                {
                    // InfoView binds to its BindingContext and its handlers use Info, so it needs both.
                    oInfos.Children.Add(new InfoView() { Info = oInfo, BindingContext = oInfo });
                }
            }
            Button oClose = new Button() { Text = "Schließen" };
            oClose.Clicked += async (sender, args) => await ThisApp.CurrentApp.Navigation.PopPopup();
            Content = new StackLayout() { BackgroundColor = Color.White, Margin = 20, Children = { new ScrollView() { Content = oInfos, VerticalOptions = LayoutOptions.FillAndExpand }, oClose } };
        }
    }
}

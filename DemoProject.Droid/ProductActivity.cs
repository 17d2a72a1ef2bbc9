/*
 * Activity started by VIEW intents whose data URI has the example scheme and the products host,
 * including from browsable links; on creation it reads the al_applink_data extra and looks for an
 * id query parameter.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Rivets;


namespace DemoProject
{
    [Activity(Label = "Product Details")]
    [IntentFilter(new[] { Intent.ActionView },
                  DataScheme = "example",
                  DataHost = "products",
                  Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable })]
    public class ProductActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Intent.Data.ToString();
            if (Intent.HasExtra("al_applink_data"))
            {
                var data = Intent.GetStringExtra("al_applink_data");
                var appLinkUrl = new AppLinkUrl(Intent.Data.ToString(), data);
                // Checking for the id key first keeps the indexer below from failing on links that
                // carry no id.
                if (appLinkUrl != null && appLinkUrl.InputQueryParameters.ContainsKey("id"))
                {
                    var id = appLinkUrl.InputQueryParameters["id"];
                }

            }

            
        }
    }
}

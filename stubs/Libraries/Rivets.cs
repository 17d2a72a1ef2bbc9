// Stand-in for Rivets (app links, not served here). Not the real library: AppLinkUrl parses the
// link's query into InputQueryParameters.
using System;
using System.Collections.Generic;

namespace Rivets
{
    public class AppLinkUrl
    {
        public AppLinkUrl(string url, string appLinkDataJson = null)
        {
            Url = new Uri(url);
            foreach (var sPair in Url.Query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var aParts = sPair.Split(new[] { '=' }, 2);
                InputQueryParameters[Uri.UnescapeDataString(aParts[0].Replace('+', ' '))] = aParts.Length > 1 ? Uri.UnescapeDataString(aParts[1].Replace('+', ' ')) : "";
            }
        }

        public Uri Url { get; }
        public Dictionary<string, string> InputQueryParameters { get; } = new Dictionary<string, string>();
    }
}

using System.Linq;
using System.Threading.Tasks;
using Client.BundleServices.Portable.Helpers;
using Client.BundleServices.Portable.Interfaces;
using Client.Core.Portable.Helpers;
using Client.Core.Portable.Interfaces;

namespace Client.Core.Portable.Classes
{
    /// <summary>
    /// A bundle's service URI becomes the URI of the bundle's main page (index.html, else its first file);
    /// the market URI becomes the site's market page; other URIs stay.
    /// </summary>
    public class UriHandler : IUriHandler
    {
        readonly IAppSettings _appSettings;
        readonly IStandaloneBundleManager _bundleManager;

        public UriHandler(IAppSettings appSettings, IStandaloneBundleManager bundleManager)
        {
            _appSettings = appSettings;
            _bundleManager = bundleManager;
        }

        public async Task<string> Handle(string uri)
        {
            if (BundleUriHelper.IsBundleUri(uri))
            {
                var request = BundleUriHelper.ToBundleRequest(uri);
                if (request.Path == string.Empty)
                {
                    var archive = _bundleManager.Open(request.ContentItemId);
                    return request.BaseUri + archive.Entries.Select(e => e.FullName).OrderBy(name => name != "index.html").First();
                }
            }
            else if (uri.StartsWith(UriHelper.MarketUri))
            {
                return _appSettings.SiteUrl + "market";
            }

            return uri;
        }
    }
}

/*
 * Performs a separate site-level auth by posting with no body to SiteUrl + auth, and records
 * success in IsAuthorizedOnSite.
 */
using System.Threading.Tasks;
using Client.Core.Portable.Interfaces;
using Client.DataProviders.Portable.Interfaces;
using Newtonsoft.Json.Linq;

namespace Client.DataProviders.Portable.Classes
{
    public class SiteAuthorizationProvider : ISiteAuthorizationProvider
    {
        readonly IRestApi _restApi;
        readonly IAppSettings _appSettings;

        public SiteAuthorizationProvider(IRestApi restApi, IAppSettings appSettings)
        {
            _restApi = restApi;
            _appSettings = appSettings;
        }

        public bool IsAuthorizedOnSite { get; private set; }

        public async Task AuthorizeOnSite()
        {
            // An absolute SiteUrl replaces ApiUrl when RestApi combines the URIs, so this goes to
            // the site, carrying the same bearer token.
            await _restApi.Post<JObject>(_appSettings.SiteUrl + "auth", null);
            // Set only after the post succeeds; a failure throws BaseException and leaves the flag
            // as it was.
            IsAuthorizedOnSite = true;
        }
    }
}

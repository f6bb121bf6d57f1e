/*
 * Allows access without logging in only to about:blank, login URIs, and URIs that begin with the
 * settings URI.
 */
using Client.Core.Portable.Helpers;
using Client.Core.Portable.Interfaces;

namespace Client.Core.Portable.Classes
{
    public class UriChecker : IUriChecker
    {
        public bool CanAnonymousAccess(string uri)
        {
            return uri == "about:blank" || UriHelper.IsLoginUri(uri) || uri.StartsWith(UriHelper.SettingsUri);
        }
    }
}

using System;
using Client.BundleServices.Portable.Models;

namespace Client.BundleServices.Portable.Helpers
{
    /// <summary>
    /// bundle://{content item}/{file}; without a file it is the item's service URI.
    /// </summary>
    public static class BundleUriHelper
    {
        public const string Scheme = "bundle://";

        public static bool IsBundleUri(string uri)
        {
            return uri != null && uri.StartsWith(Scheme);
        }

        /// <summary>
        /// The service URI is the scheme plus the id, with no slash.
        /// </summary>
        public static string BundleUriForService(string contentItemId)
        {
            return Scheme + contentItemId;
        }

        public static BundleRequest ToBundleRequest(string uri)
        {
            var rest = uri.Substring(Scheme.Length).Split('?', '#')[0];
            var slash = rest.IndexOf('/');
            var id = slash < 0 ? rest : rest.Substring(0, slash);
            return new BundleRequest
            {
                ContentItemId = id,
                Path = slash < 0 ? string.Empty : Uri.UnescapeDataString(rest.Substring(slash + 1)),
                BaseUri = Scheme + id + "/"
            };
        }
    }
}

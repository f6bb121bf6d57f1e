using System;
using System.Linq;
using Cirrious.CrossCore;
using Client.Core.Portable.Interfaces;
using Client.Core.Portable.Models;

namespace Client.Core.Portable.Helpers
{
    public static class UriHelper
    {
        public const string SettingsUri = "pelteno://settings";
        public const string CollectionUri = "pelteno://collection";
        public const string LoginUri = "pelteno://login";
        public const string FeedUri = "pelteno://feed";
        public const string MarketUri = "pelteno://market";

        public static bool IsLoginUri(string uri)
        {
            return uri != null && uri.StartsWith(LoginUri);
        }

        public static bool IsSiteUri(string uri)
        {
            // Plain prefix match against the configured SiteUrl, resolved again on each call.
            return uri != null && uri.StartsWith(Mvx.Resolve<IAppSettings>().SiteUrl);
        }

        /// <summary>
        /// A URI without a scheme is relative: it names a file beside the current page, or, rooted
        /// with a leading slash, a file from the top of the current bundle.
        /// </summary>
        public static bool IsRelativeUri(string uri, out bool isRooted, out string filename)
        {
            // Anything that is not a well-formed absolute URI counts as relative. For example,
            // /img/a.png gives rooted and img/a.png, a.png gives unrooted and a.png, and an
            // absolute URI gives a null filename.
            var isRelative = !Uri.IsWellFormedUriString(uri, UriKind.Absolute);
            isRooted = isRelative && uri.StartsWith("/");
            filename = isRelative ? uri.TrimStart('/') : null;
            return isRelative;
        }

        /// <summary>
        /// Takes the feed's reference (postref) and, with withPage, the page out of a content URI.
        /// </summary>
        public static PdfRequest ParsePdfRequest(string uri, bool withPage)
        {
            // For example, doc.pdf?postref=7&page=3&x=1 with withPage gives PostRef 7, Page 3 and
            // Uri doc.pdf?x=1. Without withPage, page=3 stays in Uri, and empty parameters are
            // dropped.
            var request = new PdfRequest();
            var parts = uri.Split(new[] { '?' }, 2);
            var kept = parts.Length > 1 ? parts[1].Split('&').Where(p => p.Length > 0).ToList() : new System.Collections.Generic.List<string>();
            // Loops over a copy because matched parameters are removed from kept inside the loop.
            foreach (var parameter in kept.ToList())
            {
                var pair = parameter.Split(new[] { '=' }, 2);
                // A parameter without '=' has an empty value. If a name repeats, the last value
                // wins.
                var value = pair.Length > 1 ? Uri.UnescapeDataString(pair[1]) : string.Empty;
                if (pair[0] == "postref")
                {
                    request.PostRef = value;
                    kept.Remove(parameter);
                }
                else if (withPage && pair[0] == "page")
                {
                    request.Page = value;
                    kept.Remove(parameter);
                }
            }

            request.Uri = kept.Count > 0 ? parts[0] + "?" + string.Join("&", kept) : parts[0];
            return request;
        }
    }
}

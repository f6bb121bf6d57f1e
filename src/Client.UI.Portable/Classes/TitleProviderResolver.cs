/*
 * Picks the title provider for a URI in order: web prefix, then file prefix, then bundle URI.
 * Anything else throws.
 */
using Client.Core.Portable.Classes;
using Client.Core.Portable.Exceptions.CouldNotResolve;
using Client.Core.Portable.Interfaces;
using Cirrious.CrossCore;
using Client.BundleServices.Portable.Classes;
using Client.BundleServices.Portable.Helpers;

namespace Client.UI.Portable.Classes
{
    public class TitleProviderResolver : ITitleProviderResolver
    {
        public ITitleProvider Resolve(string uri)
        {
            // Checked first, so a URI starting with "http" gets the URI provider even if it would
            // also pass the bundle check.
            if (uri.StartsWith("http") || uri.StartsWith("https"))
            {
                return Mvx.Resolve<IUriTitleProvider>();
            }
            if (uri.StartsWith("file"))
            {
                return Mvx.Resolve<IFileTitleProvider>();
            }
            if(BundleUriHelper.IsBundleUri(uri))
            {
                return Mvx.Resolve<IBundleTitleProvider>();
            }

            // Reached only when none of the three kinds match.
            throw new CouldNotResolveTitleProviderException();
        }
    }
}

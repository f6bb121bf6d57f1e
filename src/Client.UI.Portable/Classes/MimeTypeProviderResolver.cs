/*
 * Picks the MIME type provider for a URI by its scheme prefix, with bundle URIs served by the
 * file-based provider. URIs of any other kind throw.
 */
using System;
using Cirrious.CrossCore;
using Client.Core.Portable.Classes;
using Client.DataProviders.Portable.Classes;
using Client.Core.Portable.Exceptions.CouldNotResolve;
using Client.Core.Portable.Interfaces;
using Client.BundleServices.Portable.Helpers;

namespace Client.UI.Portable.Classes
{
    public class MimeTypeProviderResolver : IMimeTypeProviderResolver
    {
        public IMimeTypeProvider Resolve(string uri)
        {
            if (uri.StartsWith("http") || uri.StartsWith("https"))
            {
                return Mvx.Resolve<IHttpMimeTypeProvider>();
            }
            // File and bundle URIs share the file-based provider.
            if (uri.StartsWith("file") || BundleUriHelper.IsBundleUri(uri))
            {
                return Mvx.Resolve<IFileMimeTypeProvider>();
            }

            throw new CouldNotResolveMimeTypeProviderException();
        }
    }
}

/*
 * Chooses the content reader for a URI and MIME type. Bundle URIs are checked first and get the
 * bundle reader whatever the MIME type. Otherwise only web or file URIs carrying HTML or PDF are
 * handled, and any other pairing throws.
 */
using Client.Core.Portable.Classes;
using Client.Core.Portable.Exceptions.CouldNotResolve;
using Client.Core.Portable.Interfaces;
using Cirrious.CrossCore;
using System;
using Client.DataProviders.Portable.Classes;
using Client.BundleServices.Portable.Classes;
using Client.BundleServices.Portable.Helpers;

namespace Client.UI.Portable.Classes
{
    public class ContentReaderResolver : IContentReaderResolver
    {
        public IContentReader Resolve(string uri, string mimeType)
        {
            if(BundleUriHelper.IsBundleUri(uri))
            {
                return Mvx.Resolve<IBundleContentReader>();
            }

            var isHtmlFile = mimeType == "text/html" || mimeType == "text/htm";
            var isPdfFile = mimeType == "application/pdf";
            var isWebUri = uri.StartsWith("http") || uri.StartsWith("https");
            var isFileUri = uri.StartsWith("file");

            if(isWebUri || isFileUri)
            {
                if(isHtmlFile)
                {
                    // HTML gets the null reader for both web and file URIs.
                    return Mvx.Resolve<INullContentReader>();
                }
                if(isPdfFile)
                {
                    return isWebUri
                        ? Mvx.Resolve<IHttpContentReader>() as IContentReader
                        : Mvx.Resolve<IFileContentReader>();
                }
            }

            // Reached by URIs that are neither web nor file, or by MIME types other than HTML and
            // PDF.
            throw new CouldNotResolveContentReaderException();
        }
    }
}

/*
 * Maps a MIME type to the content view model type that displays it, with HTML-like types and PDF
 * as the only supported kinds.
 */
using Client.Core.Portable.Exceptions.CouldNotResolve;
using Client.UI.Portable.Interfaces;
using Client.UI.Portable.ViewModels;
using System;

namespace Client.UI.Portable.Classes
{
    public class ContentViewModelTypeResolver : IContentViewModelTypeResolver
    {
        public Type Resolve(string mimeType)
        {
            // Matching is exact string comparison, so different casing or parameters such as
            // "text/html; charset=utf-8" reach the default case and throw.
            switch (mimeType)
            {
                case "text/html":
                case "text/htm":
                case "application/x-shockwave-flash":
                case "application/xhtml+xml":
                case "application/octet-stream":
                    return typeof(HtmlViewModel);
                case "application/pdf":
                    return typeof(PdfViewModel);
                default:
                    throw new CouldNotResolveContentViewModelException();
            }
        }
    }
}

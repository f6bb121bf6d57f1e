/*
 * Maps file extensions to MIME types through a fixed table.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Client.Core.Portable.Helpers
{
    public static class MimeTypeHelper
    {
        /// <summary>
        /// Keys are lowercase extensions with the dot; several extensions can share one type.
        /// </summary>
        static readonly IDictionary<string, string> MimeTypes = new Dictionary<string, string>
        {
            { ".html", "text/html" },
            { ".htm", "text/html" },
            { ".xhtml", "application/xhtml+xml" },
            { ".swf", "application/x-shockwave-flash" },
            { ".pdf", "application/pdf" },
            { ".txt", "text/plain" },
            { ".png", "image/png" },
            { ".jpg", "image/jpeg" }
        };

        /// <summary>
        /// The MIME type of a path or URI by its extension; a web page without one is HTML.
        /// </summary>
        public static string FromPath(string path)
        {
            // Query and fragment are cut first: "Page.HTML?x=1" gives ".html" and so text/html. An
            // unlisted extension such as ".gif" gives null.
            path = path.Split('?', '#')[0];
            var extension = Path.GetExtension(path).ToLowerInvariant();
            if (extension == string.Empty)
            {
                // A path with no extension at all, such as "site/page", counts as HTML.
                return "text/html";
            }

            string mimeType;
            return MimeTypes.TryGetValue(extension, out mimeType) ? mimeType : null;
        }

        public static bool IsKnown(string mimeType)
        {
            // True only for a type found among the table's values.
            return MimeTypes.Values.Contains(mimeType);
        }
    }
}

/*
 * The title is the unescaped file name at the end of the URI's path, for example "My%20Book.pdf"
 * becomes "My Book.pdf". It is the whole URI when the path has no name; a relative URI makes new
 * Uri throw.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Client.Core.Portable.Interfaces;

namespace Client.Core.Portable.Classes
{
    public class UriTitleProvider : IUriTitleProvider
    {
        public async Task<string> GetTitle(string uri)
        {
            var name = Path.GetFileName(new Uri(uri).LocalPath);
            return string.IsNullOrEmpty(name) ? uri : Uri.UnescapeDataString(name);
        }
    }
}

using System.Threading.Tasks;

namespace Client.Core.Portable.Interfaces.Cache
{
    public interface IImageFileCache
    {
        /// <summary>
        /// Saves the image at the URL under the data folder; returns its relative path.
        /// </summary>
        Task<string> Save(string url);
    }
}

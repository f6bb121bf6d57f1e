using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Client.DataProviders.Portable.Interfaces
{
    /// <summary>
    /// JSON over HTTP to the server; a path is relative to ApiUrl unless it is absolute.
    /// </summary>
    public interface IRestApi
    {
        Task<T> Get<T>(string path);

        Task<T> Post<T>(string path, object data);

        Task Delete(string path);

        Task<byte[]> GetBytes(string path);

        Task<HttpContent> GetContent(string path, CancellationToken cancellationToken);
    }
}

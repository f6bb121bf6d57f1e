/*
 * Downloads a URI through one HttpClient shared by all instances and returns the response body as
 * a stream, without adding an authorization header.
 */
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace Client.DataProviders.Portable.Classes
{
    /// <summary>
    /// Reads content from the web, without the server's token.
    /// </summary>
    public class HttpContentProvider : IHttpContentReader, IHttpMimeTypeProvider
    {
        static readonly HttpClient Client = new HttpClient();

        public async Task<Stream> ReadContent(string uri)
        {
            var response = await Client.GetAsync(uri);
            // A non-success status throws HttpRequestException before any of the body is read.
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStreamAsync();
        }
    }
}

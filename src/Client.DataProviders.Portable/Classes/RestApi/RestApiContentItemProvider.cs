/*
 * Loads one content item by catalog id with a GET on catalog/{id}.
 */
using System.Threading.Tasks;
using Client.DataProviders.Portable.Interfaces;
using Portable.Core.Models;

namespace Client.DataProviders.Portable.Classes.RestApi
{
    public class RestApiContentItemProvider : IContentItemProvider
    {
        readonly IRestApi _restApi;

        public RestApiContentItemProvider(IRestApi restApi)
        {
            _restApi = restApi;
        }

        public async Task<ContentItem> Get(string catalogId)
        {
            // The id is appended to the path without escaping.
            return await _restApi.Get<ContentItem>("catalog/" + catalogId);
        }
    }
}

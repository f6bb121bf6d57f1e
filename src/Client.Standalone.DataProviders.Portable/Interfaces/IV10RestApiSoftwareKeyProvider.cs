/*
 * Fetches the V10SoftwareKey for a subscription id, asynchronously.
 */
using System.Threading.Tasks;
using Client.Standalone.DataProviders.Portable.Models;

namespace Client.Standalone.DataProviders.Portable.Interfaces
{
    public interface IV10RestApiSoftwareKeyProvider
    {
        Task<V10SoftwareKey> Get(string subscriptionId);
    }
}

/*
 * Fetches a content item by its catalog id, asynchronously.
 */
using System.Threading.Tasks;
using Portable.Core.Models;

namespace Client.DataProviders.Portable.Interfaces
{
    public interface IContentItemProvider
    {
        Task<ContentItem> Get(string catalogId);
    }
}

/*
 * Fetches subscriptions asynchronously; the call takes no arguments.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Portable.Core.Models;

namespace Client.DataProviders.Portable.Interfaces
{
    public interface ISubscriptionProvider
    {
        Task<IEnumerable<Subscription>> Get();
    }
}

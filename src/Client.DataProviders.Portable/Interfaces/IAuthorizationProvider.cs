/*
 * Contract for logging in with an authorization request, which completes asynchronously.
 */
using System.Threading.Tasks;
using Client.Core.Portable.Models;

namespace Client.DataProviders.Portable.Interfaces
{
    public interface IAuthorizationProvider
    {
        Task Authorize(AuthorizationRequest request);
    }
}

/*
 * Logs a user in, with an option to be remembered, and logs out.
 */
using System.Threading.Tasks;

namespace Client.Core.Portable.Interfaces
{
    public interface ILoginService
    {
        Task Login(string userName, string password, bool rememberMe);

        Task Logout();
    }
}

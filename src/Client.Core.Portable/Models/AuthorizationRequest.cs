/*
 * Login and password pair that RestApiAuthProvider posts as the JSON body of its auth request.
 */
namespace Client.Core.Portable.Models
{
    public class AuthorizationRequest
    {
        public string Login { get; set; }

        public string Password { get; set; }
    }
}

/*
 * Implements IHttpStatusCodeValidator; its class body declares no members.
 */
using Client.DataProviders.Portable.Interfaces;

namespace Client.DataProviders.Portable.Classes
{
    public class HttpStatusCodeValidator : IHttpStatusCodeValidator
    {
    }
}

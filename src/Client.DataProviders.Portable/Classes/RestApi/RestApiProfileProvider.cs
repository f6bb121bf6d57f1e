/*
 * Implements IProfileProvider; its class body declares no members.
 */
using Client.DataProviders.Portable.Interfaces;

namespace Client.DataProviders.Portable.Classes.RestApi
{
    public class RestApiProfileProvider : IProfileProvider
    {
    }
}

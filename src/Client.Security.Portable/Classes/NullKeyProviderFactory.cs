/*
 * Implements IKeyProviderFactory; its class body declares no members.
 */
using Client.Security.Portable.Interfaces;

namespace Client.Security.Portable.Classes
{
    public class NullKeyProviderFactory : IKeyProviderFactory
    {
    }
}

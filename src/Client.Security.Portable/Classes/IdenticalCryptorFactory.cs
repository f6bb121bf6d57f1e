/*
 * Implements ICryptorFactory; its class body declares no members.
 */
using Client.Security.Portable.Interfaces;

namespace Client.Security.Portable.Classes
{
    public class IdenticalCryptorFactory : ICryptorFactory
    {
    }
}

/*
 * Implements INullMimeTypeProvider and declares no members of its own.
 */
using Client.Core.Portable.Interfaces;

namespace Client.Core.Portable.Classes
{
    public class NullMimeTypeProvider : INullMimeTypeProvider
    {
    }
}

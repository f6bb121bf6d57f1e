/*
 * Empty marker interface that narrows the MIME type provider contract without adding members.
 */
namespace Client.Core.Portable.Interfaces
{
    public interface INullMimeTypeProvider : IMimeTypeProvider
    {
    }
}

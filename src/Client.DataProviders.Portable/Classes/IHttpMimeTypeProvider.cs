/*
 * Empty marker for the MIME type provider that HttpContentProvider implements.
 */
using Client.Core.Portable.Interfaces;

namespace Client.DataProviders.Portable.Classes
{
    public interface IHttpMimeTypeProvider : IMimeTypeProvider
    {
    }
}

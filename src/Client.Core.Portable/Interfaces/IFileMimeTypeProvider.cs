/*
 * A MIME type provider marked for files.
 */
namespace Client.Core.Portable.Interfaces
{
    public interface IFileMimeTypeProvider : IMimeTypeProvider
    {
    }
}

/*
 * A title provider marked for files.
 */
namespace Client.Core.Portable.Interfaces
{
    public interface IFileTitleProvider : ITitleProvider
    {
    }
}

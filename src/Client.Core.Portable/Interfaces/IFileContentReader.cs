/*
 * A content reader marked for file content.
 */
namespace Client.Core.Portable.Interfaces
{
    public interface IFileContentReader : IContentReader
    {
    }
}

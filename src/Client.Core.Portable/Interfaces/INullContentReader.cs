/*
 * Empty marker interface that narrows the content reader contract without adding members.
 */
namespace Client.Core.Portable.Interfaces
{
    public interface INullContentReader : IContentReader
    {
    }
}

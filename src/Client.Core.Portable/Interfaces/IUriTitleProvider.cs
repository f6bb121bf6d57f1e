/*
 * Empty marker interface that narrows the title provider contract without adding members.
 */
namespace Client.Core.Portable.Interfaces
{
    public interface IUriTitleProvider : ITitleProvider
    {
    }
}

/*
 * Internal hook that hands an object the history it belongs to.
 */
namespace Client.UI.Portable.Interfaces
{
    internal interface IAttachToHistory
    {
        void Attach(IHistory history);
    }
}

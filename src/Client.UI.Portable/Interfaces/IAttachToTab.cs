/*
 * Internal hook that hands an object the tab it belongs to.
 */
namespace Client.UI.Portable.Interfaces
{
    internal interface IAttachToTab
    {
        void Attach(ITab tab);
    }
}

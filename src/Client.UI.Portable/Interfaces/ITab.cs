/*
 * A tab with an id, a position index, an editable title, its page and a Close action.
 */
namespace Client.UI.Portable.Interfaces
{
    public interface ITab
    {
        string Id { get; }

        int Index { get; }

        string Title { get; set; }

        IPage Page { get; }

        void Close();
    }
}

/*
 * Page history for one navigation context: it pushes pages or URIs, moves back and forward
 * asynchronously, tracks the current page, and can be focused or cleared.
 */
namespace Client.UI.Portable.Interfaces
{
    using System.Threading.Tasks;

    public interface IHistory
    {
        IPage NewContentPage(string uri, string mimeType);

        void Push(string uri);

        void Focus();

        void Unfocus();

        void Push(IPage page);

        bool CanBack();

        Task Back();

        bool CanForward();

        Task Forward();

        IPage CurrentPage { get; set; }

        Task Clear();
    }
}

/*
 * A disposable page that holds its view model and is set up either as a default page for a URI or
 * as a content page with a MIME type, then started and shown.
 */
namespace Client.UI.Portable.Interfaces
{
    using System;
    using Client.UI.Portable.ViewModels;

    public interface IPage : IDisposable
    {
        PageViewModel ViewModel { get; set; }

        string Uri { get; }

        string MimeType { get; }

        bool IsShouldNotBeRemoved { get; set; }

        void DefineAsDefault(string uri);

        void DefineAsContent(string uri, string mimeType);

        void Start();

        void Show();

        bool IsActive { get; set; }
    }
}

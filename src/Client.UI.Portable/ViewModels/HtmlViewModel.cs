/*
 * Page view model for HTML content that copies the page Uri into Url on load. Url and MimeType
 * both raise change notifications, so bound views update when either is set.
 */
namespace Client.UI.Portable.ViewModels
{
    using System.Threading.Tasks;

    public class HtmlViewModel : PageViewModel
    {
        private string _mimeType;
        private string _url;

        public override async Task Load()
        {
            // The assignment runs on the main thread because the Url setter raises PropertyChanged
            // for bound views; nothing in Load is awaited.
            this.InvokeOnMainThread(
                () => this.Url = this.Uri);
        }

        public string MimeType
        {
            get
            {
                return this._mimeType;
            }

            set
            {
                this._mimeType = value;
                this.RaisePropertyChanged(() => this.MimeType);
            }
        }

        public string Url
        {
            get
            {
                return this._url;
            }

            set
            {
                this._url = value;
                this.RaisePropertyChanged(() => this.Url);
            }
        }
    }
}

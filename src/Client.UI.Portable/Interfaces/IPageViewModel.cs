/*
 * Contract for page view models: an MvvmCross view model with navigation, asynchronous Load, Stop,
 * and title, URI and loading state.
 */
namespace Client.UI.Portable.Interfaces
{
    using System.Threading.Tasks;
    using Cirrious.MvvmCross.ViewModels;

    public interface IPageViewModel : IMvxViewModel, INavigatingObject
    {
        Task Load();

        void Stop();

        string Title { get; set; }

        string Uri { get; set; }

        bool IsLoading { get; set; }

        bool IsLoaded { get; set; }
    }
}

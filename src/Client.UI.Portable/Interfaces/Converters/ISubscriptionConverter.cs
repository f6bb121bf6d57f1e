/*
 * Maps a subscription model to its subscription view model.
 */
namespace Client.UI.Portable.Interfaces.Converters
{
    using Client.UI.Portable.ViewModels;
    using global::Portable.Core.Models;

    public interface ISubscriptionConverter
    {
        SubscriptionViewModel ToViewModel(Subscription model);
    }
}

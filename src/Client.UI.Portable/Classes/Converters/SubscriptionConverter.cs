/*
 * Maps a Subscription to a new SubscriptionViewModel, copying only Id and Name. A null model
 * throws NullReferenceException.
 */
using Client.UI.Portable.Interfaces.Converters;
using Client.UI.Portable.ViewModels;
using Portable.Core.Models;

namespace Client.UI.Portable.Classes.Converters
{
    public class SubscriptionConverter : ISubscriptionConverter
    {
        public SubscriptionViewModel ToViewModel(Subscription model)
        {
            return new SubscriptionViewModel
            {
                Id = model.Id,
                Name = model.Name
            };
        }
    }
}

/*
 * Bindable group pairing one subscription with its list of collection items. Each setter raises a
 * change notification.
 */
using System.Collections.Generic;
using Cirrious.MvvmCross.ViewModels;

namespace Client.UI.Portable.ViewModels
{
	public class CollectionGroupViewModel : MvxViewModel
    {
        private SubscriptionViewModel _subscription;
        private List<CollectionItemViewModel> _contentItems;

        public SubscriptionViewModel Subscription
        {
            get { return _subscription; }
            set { _subscription = value; RaisePropertyChanged(() => Subscription); }
        }

        public List<CollectionItemViewModel> ContentItems
        {
            get { return _contentItems; }
            // Only replacing the whole list notifies bindings. Adding to or removing from the
            // existing List<T> raises no event.
            set { _contentItems = value; RaisePropertyChanged(()=> ContentItems); }
        }
    }
}

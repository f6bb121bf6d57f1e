/*
 * Bindable Id and Name pair. Each setter stores the value and raises a property-changed
 * notification for that property, even when the value is unchanged.
 */
using Cirrious.MvvmCross.ViewModels;

namespace Client.UI.Portable.ViewModels
{
    public class SubscriptionViewModel : MvxViewModel
    {
        private string _id;
        private string _name;

        public string Id
        {
            get { return _id; }
            set
            {
                _id = value;
                RaisePropertyChanged(() => Id);
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged(() => Name);
            }
        }
    }
}

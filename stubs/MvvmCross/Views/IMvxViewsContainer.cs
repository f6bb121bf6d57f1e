// Stand-in for MvvmCross 3's IMvxViewsContainer: the host tells the view type for a view model.
using System;

namespace Cirrious.MvvmCross.Views
{
    public interface IMvxViewsContainer
    {
        Type GetViewType(Type viewModelType);
    }
}

using System;
using Cirrious.MvvmCross.Views;

namespace Host
{
    /// <summary>
    /// A console host has no views: the view of a view model is the view model's own type.
    /// </summary>
    public class ViewsContainer : IMvxViewsContainer
    {
        public Type GetViewType(Type viewModelType)
        {
            return viewModelType;
        }
    }
}

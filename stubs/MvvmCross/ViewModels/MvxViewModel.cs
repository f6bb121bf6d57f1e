// Stand-in for MvvmCross 3's MvxViewModel. A portable host has no UI thread here, so work meant
// for the main thread runs at once on the caller's thread.
using System;

namespace Cirrious.MvvmCross.ViewModels
{
    public abstract class MvxViewModel : MvxNotifyPropertyChanged, IMvxViewModel
    {
        public virtual void Start()
        {
        }

        protected void InvokeOnMainThread(Action action)
        {
            action();
        }
    }
}

// Stand-in for MvvmCross 3's MvxApplication: registers the app start in the container.
using Cirrious.CrossCore;

namespace Cirrious.MvvmCross.ViewModels
{
    public abstract class MvxApplication
    {
        public virtual void Initialize()
        {
        }

        protected void RegisterAppStart(IMvxAppStart appStart)
        {
            Mvx.RegisterSingleton<IMvxAppStart>(appStart);
        }
    }
}

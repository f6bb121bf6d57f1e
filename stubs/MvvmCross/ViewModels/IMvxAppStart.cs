// Stand-in for MvvmCross 3's IMvxAppStart.
namespace Cirrious.MvvmCross.ViewModels
{
    public interface IMvxAppStart
    {
        void Start(object hint = null);
    }
}

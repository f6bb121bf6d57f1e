/*
 * Creates a new page object through the MvvmCross container on each call, so pages are not shared.
 */
using Client.UI.Portable.Interfaces;
using Cirrious.CrossCore;
using Client.UI.Portable.ViewModels;

namespace Client.UI.Portable.Classes
{
    public class PageFactory : IPageFactory
    {
        public IPage Create()
        {
            return Mvx.IocConstruct<Page>();
        }
    }
}

/*
 * Base view model that reports errors to the user through an IUserInteractionService. The service
 * comes from the constructor or, with the parameterless constructor, from the Mvx container.
 * HandleError forwards to ShowError, which filters out cancellations.
 */
using System;
using System.Threading.Tasks;
using Client.UI.Portable.Extensions;
using Client.UI.Portable.Interfaces;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;

namespace Client.UI.Portable.ViewModels
{
    public class BaseViewModel : MvxViewModel
    {
        public BaseViewModel(IUserInteractionService userInteractionService)
        {
            UserInteractionService = userInteractionService;
        }

        public BaseViewModel() : this(Mvx.Resolve<IUserInteractionService>())
        {
        }
        
        protected IUserInteractionService UserInteractionService { get; set; }

        public void HandleError(Exception e, string action)
        {
            ShowError(e, action);
        }

        public void ShowError(Exception e, string action)
        {
            // TaskCanceledException derives from OperationCanceledException. Either way, cancelled
            // work is silently dropped instead of shown as an error.
            if (!(e is TaskCanceledException) && !(e is OperationCanceledException))
            {
                UserInteractionService.ShowErrorMessage(e, action);
            }
        }
    }
}

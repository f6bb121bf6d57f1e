/*
 * Shows an exception to the user as an error message, optionally naming the action that failed.
 */
using System;
using Client.UI.Portable.Interfaces;
using Portable.Core.Exceptions;
using Portable.Localization;

namespace Client.UI.Portable.Extensions
{
    public static class ExceptionExtensions
    {
        public static void ShowErrorMessage(this IUserInteractionService userInteractionService, Exception e, string action = null)
        {
            // A null exception shows nothing.
            if (e == null) return;
            var baseException = e as BaseException;
            if (baseException != null)
            {
                // Exceptions derived from BaseException build their own text from the action, so
                // the generic template is skipped.
                var message = baseException.GetMessage(action);
                userInteractionService.ShowErrorMessage(message);
                return;
            }
            
            // Other exceptions use the localized template with the action and the raw message; a
            // null action is passed to string.Format unchanged.
            var errorMessage = string.Format(ErrorMessages.TemplateAtWithMessage, action, e.Message);
            userInteractionService.ShowErrorMessage(errorMessage);
        }
    }
}

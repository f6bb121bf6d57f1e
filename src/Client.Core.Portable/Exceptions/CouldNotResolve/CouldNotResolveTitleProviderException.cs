/*
 * A parameterless exception with ErrorMessages.CouldNotResolve, localized, as its fixed message.
 */
using Portable.Core.Exceptions;
using Portable.Localization;

namespace Client.Core.Portable.Exceptions.CouldNotResolve
{
    public class CouldNotResolveTitleProviderException : BaseException
    {
        public CouldNotResolveTitleProviderException()
            : base(ErrorMessages.CouldNotResolve)
        {
        }
    }
}

/*
 * A parameterless exception carrying the localized ErrorMessages.CouldNotResolve text as its
 * message.
 */
using Portable.Core.Exceptions;
using Portable.Localization;

namespace Client.Core.Portable.Exceptions.CouldNotResolve
{
    public class CouldNotResolveMimeTypeProviderException : BaseException
    {
        public CouldNotResolveMimeTypeProviderException()
            : base(ErrorMessages.CouldNotResolve)
        {
        }
    }
}

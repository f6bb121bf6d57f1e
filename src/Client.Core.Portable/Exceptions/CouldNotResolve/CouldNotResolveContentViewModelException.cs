/*
 * A parameterless exception; its message is always the localized ErrorMessages.CouldNotResolve
 * text.
 */
using Portable.Core.Exceptions;
using Portable.Localization;

namespace Client.Core.Portable.Exceptions.CouldNotResolve
{
    public class CouldNotResolveContentViewModelException : BaseException
    {
        public CouldNotResolveContentViewModelException()
            : base(ErrorMessages.CouldNotResolve)
        {
        }
    }
}

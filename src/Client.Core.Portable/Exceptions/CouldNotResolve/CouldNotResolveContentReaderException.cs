/*
 * A parameterless exception whose message is always the localized ErrorMessages.CouldNotResolve
 * text.
 */
using Portable.Core.Exceptions;
using Portable.Localization;

namespace Client.Core.Portable.Exceptions.CouldNotResolve
{
    public class CouldNotResolveContentReaderException : BaseException
    {
        public CouldNotResolveContentReaderException()
            : base(ErrorMessages.CouldNotResolve)
        {
        }
    }
}

/*
 * An exception carrying the AccessDenied message, with Code set to the given ErrorCodes value.
 */
using Portable.Core.Exceptions;
using Portable.Localization;

namespace Client.Core.Portable.Exceptions
{
    public class AccessDeniedException : BaseException
    {
        public AccessDeniedException(ErrorCodes code)
            : base(ErrorMessages.AccessDenied)
        {
            Code = (int)code;
        }
    }
}

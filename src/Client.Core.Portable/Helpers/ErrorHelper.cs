/*
 * Sets a code on an exception. A BaseException is changed in place; any other exception is
 * wrapped, keeping it as the inner exception.
 */
using System;
using Portable.Core.Exceptions;

namespace Client.Core.Portable.Helpers
{
    public static class ErrorHelper
    {
        public static Exception Convert(ErrorCodes code, Exception exception)
        {
            var baseException = exception as BaseException ?? new BaseException(exception.Message, exception);
            baseException.Code = (int)code;
            return baseException;
        }
    }
}

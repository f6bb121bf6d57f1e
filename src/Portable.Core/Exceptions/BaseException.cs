/*
 * Exception with a numeric code, which RestApi sets to the HTTP status, and a message that can be
 * prefixed with an action phrase.
 */
using System;
using Portable.Localization;

namespace Portable.Core.Exceptions
{
    public class BaseException : Exception
    {
        public BaseException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }

        public int Code { get; set; }

        public string GetMessage(string action)
        {
            // A null action gives the bare message; otherwise the TemplateAtWithMessage template
            // is filled with the action and the message.
            return action == null ? Message : string.Format(ErrorMessages.TemplateAtWithMessage, action, Message);
        }
    }
}

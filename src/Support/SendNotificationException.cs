/*
 * Exception with three constructors; the parameterless one passes an empty message to the base,
 * and another keeps an inner exception.
 */
using System;

namespace CalsaVel.Support
{
    public class SendNotificationException : Exception
    {
        public SendNotificationException()
            : base(string.Empty)
        {
        }

        public SendNotificationException(string _message)
            : base(_message)
        {
        }

        public SendNotificationException(string _message, Exception _exception)
            : base(_message, _exception)
        {
        }
    }
}

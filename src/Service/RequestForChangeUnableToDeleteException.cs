using System;

namespace CalsaVel.Service
{
    /// <summary>
    /// Raised with no message when a request for change cannot be deleted.
    /// </summary>
    public class RequestForChangeUnableToDeleteException : Exception
    {
        public RequestForChangeUnableToDeleteException() :
            base()
        {
        }
    }
}

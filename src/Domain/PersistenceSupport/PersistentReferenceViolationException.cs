/*
 * Defines an exception for persistent reference violations; its three constructors pass an
 * optional message and an optional inner cause straight to System.Exception.
 */
using System;

namespace CalsaVel.Domain.PersistenceSupport
{
    public class PersistentReferenceViolationException : System.Exception
    {        
        public PersistentReferenceViolationException ()
        {
        }        
        public PersistentReferenceViolationException (string _message)
            : base(_message)
        {
        }        
        public PersistentReferenceViolationException (string _message, Exception _rootCause)
            : base(_message, _rootCause)
        {
        }
    }
}

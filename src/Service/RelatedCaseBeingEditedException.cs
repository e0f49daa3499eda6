/*
 * Exception without a message; only its type signals the condition.
 */
using System;

namespace CalsaVel.Service
{
    public class RelatedCaseBeingEditedException : Exception
    {

        public RelatedCaseBeingEditedException() : 
            base()
        {
        }
    }

}

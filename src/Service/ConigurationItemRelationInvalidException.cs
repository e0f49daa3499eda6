using System;

namespace CalsaVel.Service
{
    /// <summary>
    /// This exception identifies when a BaseConfigurationItem has a valid relation in the other direction - avoid cyclic references.
    /// </summary>
    public class ConigurationItemRelationInvalidException : Exception
    {

        public ConigurationItemRelationInvalidException(string _message)
            : base( _message)
        {
        }

    }
}

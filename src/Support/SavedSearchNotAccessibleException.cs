/*
 * Exception type for a saved search that can't be accessed, with an optional message.
 */
using System;

namespace CalsaVel.Support
{
    public class SavedSearchNotAccessibleException : Exception
    {
        public SavedSearchNotAccessibleException()
        {
        }

        public SavedSearchNotAccessibleException( string _message ) : base( _message )
        {
        }
    }
}

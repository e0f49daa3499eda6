/*
 * Plain exception type with an optional message and no extra state.
 */
using System;
using CalsaVel.Support;

namespace CalsaVel.Support
{
    public class SavedSearchExistsException : Exception
    {
        public SavedSearchExistsException(string message)
            : base(message) { }

        public SavedSearchExistsException() { }
    }
}

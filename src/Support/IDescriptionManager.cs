/*
 * Declares one call returning all descriptions as a Hashtable.
 */
using System.Collections;

namespace CalsaVel.Support
{
    public interface IDescriptionManager
    {
        #region public methods

        Hashtable GetAllDescriptions();

        #endregion
    }
}

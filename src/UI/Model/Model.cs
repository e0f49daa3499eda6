/*
 * Serializable abstract base for UI models; only subclasses construct it.
 */
using System;

namespace CalsaVel.UI.Model
{
    [Serializable]
    public abstract class Model
    {
        protected Model()
        {
        }
    }
}

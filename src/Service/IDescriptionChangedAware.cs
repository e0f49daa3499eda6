/*
 * Callback interface receiving the IDescriptionManager whose descriptions require a refresh.
 */
using CalsaVel.Support;

namespace CalsaVel.Service
{
    public interface IDescriptionChangedAware
    {

        void OnDescriptionRefreshRequired(IDescriptionManager _descriptionManager);
    }

}

/*
 * Parameterless callback for objects whose domain data needs a refresh.
 */
namespace CalsaVel.Service
{
    public interface IDomainObjectChangedAware
    {
        void OnRefreshRequired();
    }

}

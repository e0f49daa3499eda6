/*
 * Declares loading a task header by numeric ID and saving one.
 */
using CalsaVel.Domain;

namespace CalsaVel.Service
{
    public interface ITaskHeaderManager
    {
        TaskHeader Load(long taskHeaderId);
        void Save(TaskHeader taskHeader);
    }
}

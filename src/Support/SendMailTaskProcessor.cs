/*
 * Task processor whose Process method returns without doing anything with the task.
 */
using System;
using CalsaVel.Domain;

namespace CalsaVel.Support
{
    [Serializable]
    class SendMailTaskProcessor : ITaskProcessor
    {
        #region ITaskProcessor Members
        public void Process(CalsaVel.Domain.Task taskToProcess)
        {
        }
        #endregion
    }
}

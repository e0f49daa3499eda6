/*
 * Declares the RequestForChange workflow: saving with a selected change template id and a reason,
 * listing actions available from a current action, checking read-only state for a current action,
 * and pushing one RequestForChange back to the pool.
 */
using System;
using System.Collections;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Service
{
    public interface IRequestForChangeWorkflow
    {
        void SaveRequestForChange(RequestForChange _requestForChange, long _selectedChangeTemplate, String _reason);

        IList getAvailableWorkflowActions(String _currentAction, RequestForChange _requestForChange);

        void PushRfCBackToPool(RequestForChange _requestForChange);

        Boolean isRequestForChangeReadOnly(String currentAction, RequestForChange currentRequestForChange);

    }
}

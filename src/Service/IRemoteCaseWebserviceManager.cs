/*
 * Declares the client side of the remote case web service. It gets a RemoteCaseService for a
 * connection, resolves a local user's remote user id, and pushes comments, attachments and
 * incident relations for queued transaction elements under that remote id. It also reports a
 * version number and a user's remote activation state.
 */
using System;
using CalsaVel.RemoteCaseWebservice;
using CalsaVel.Domain;

namespace CalsaVel.Service
{
    public interface IRemoteCaseWebserviceManager
    {

        RemoteCaseService GetRemoteCaseService(RemoteSystemConnection _connection);

        int GetVersion();

        /// <summary>
        /// This overload also takes a flag to prepare the user for authentication and a remote
        /// authentication key.
        /// </summary>
        long GetRemoteUserId(User _user, Boolean _prepareUserForAuthentication, RemoteSystemConnection _connection, String _remoteAuthenticationKey);

        long GetRemoteUserId(User _user, RemoteSystemConnection _connection);

        void SaveRemoteComment(TransactionQueueElement _element, string _noteText, long _remoteUserId);

        void SaveRemoteAttachment(TransactionQueueElement _element, RemoteSystemAttachment _remoteSystemAttachment, long _remoteUserId);

		void UpdateRemoteIncidentRelation(TransactionQueueElement _element, Case _supportCase, long _remoteUserId);

        RemoteSystemUserActivationStatusResponse GetRemoteSystemUserActivationState(User _user, RemoteSystemConnection _connection);
    }
}

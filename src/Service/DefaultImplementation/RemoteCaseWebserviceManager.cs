/*
 * Talks to the remote case web service of another system on behalf of local users and cases. Every
 * call builds a fresh service proxy from a RemoteSystemConnection, pointing it at the connection's
 * address plus the fixed service path. Each call sends the connection's name and access key along
 * with SERVICE_VERSION. The comment, attachment and incident-relation methods take the connection
 * from the queue element's remote incident relation, so that relation and its connection must be
 * set.
 */
using System;
using System.Security.Principal;
using log4net;
using CalsaVel.Domain;
using CalsaVel.RemoteCaseWebservice;

namespace CalsaVel.Service.DefaultImplementation
{
    public class RemoteCaseWebserviceManager : IRemoteCaseWebserviceManager
    {
        private static readonly ILog log = LogManager.GetLogger(typeof (RemoteCaseWebserviceManager));
        
        /// <summary>
        /// Sent through GetVersion as the version argument of every remote call.
        /// </summary>
        public const int SERVICE_VERSION = 3;
        /// <summary>
        /// Appended as is to the connection's address, so an address that already ends in a slash
        /// yields a double slash.
        /// </summary>
        public const string WEBSERVICE_PATH = "/WebServices/RemoteCaseService.asmx";

        public RemoteCaseService GetRemoteCaseService(RemoteSystemConnection _connection)
        {
            RemoteCaseService tmp_service = new RemoteCaseService();

            // A null connection is logged and rejected with an ArgumentException before any
            // address is read.
            if(_connection == null)
            {
                log.Error("null passed to GetRemoteCaseService()");
                throw new ArgumentException("_connection parameter cannot be null");
            }

            // determine remote system address
            string tmp_address = _connection.RemoteSystemAddress;

            // append path to remote case service
            tmp_service.Url = tmp_address + WEBSERVICE_PATH;
            return tmp_service;
        }

        public int GetVersion()
        {
            return SERVICE_VERSION;
        }

        public long GetRemoteUserId(User _user, bool _prepareUserForAuthentication, RemoteSystemConnection _connection, string _remoteAuthenticationKey)
        {
            RemoteSystemUser tmp_user = new RemoteSystemUser();

            // The company is optional, and a missing one leaves CompanyName unset. Country and
            // locale are dereferenced without a check and must be present.
            if (_user.company != null)
            {
                tmp_user.CompanyName = _user.company.CompanyName;
            }
            tmp_user.BoCountryId = _user.country.boCountryId;
            tmp_user.Email = _user.email;
            tmp_user.FirstName = _user.firstName;
            tmp_user.LastName = _user.lastName;
            tmp_user.BoLocaleId = _user.locale.boLocaleId;
            tmp_user.LoginName = _user.loginName;
            // The remote request carries the user's stored password and the given authentication
            // key as well as the contact data.
            tmp_user.Password = _user.password;
            tmp_user.RemoteAuthenticationId = _user.remoteAuthenticationId;
            tmp_user.RemoteAuthenticationKey = _remoteAuthenticationKey;
            tmp_user.ZipCode = _user.zipCode;
            tmp_user.City = _user.city;
            tmp_user.BusinessPhone = _user.businessPhone;
            tmp_user.BusinessPhone2 = _user.businessPhone2;
            tmp_user.BusinessFax = _user.businessFax;
            tmp_user.MobilePhone = _user.mobilePhone;
            tmp_user.PrivatePhone = _user.privatePhone;
            tmp_user.PrivateFax = _user.privateFax;
            tmp_user.Salutation = _user.salutation;

            RemoteCaseService tmp_service = GetRemoteCaseService(_connection);
            // The service returns the user's id on the remote system, and
            // _prepareUserForAuthentication is passed through unchanged.
            long tmp_result = tmp_service.GetRemoteUserId(tmp_user, _prepareUserForAuthentication, _connection.RemoteSystemConnectionName, _connection.ConnectionAccessKey, GetVersion());
            return tmp_result;
        }

		public long GetRemoteUserId(User _user, RemoteSystemConnection _connection)
		{
			// This overload does not prepare the user for authentication and sends an empty
			// authentication key.
			return GetRemoteUserId(_user, false, _connection, string.Empty);
		}

        public void SaveRemoteComment(TransactionQueueElement _element, string _noteText, long _remoteUserId)
        {
            RemoteCaseService tmp_service = GetRemoteCaseService(_element.RemoteIncidentRelation.RemoteSystemConnection);
            // The note is sent with both the remote case id and the local case's boSupportCaseId.
            tmp_service.SaveRemoteComment(_noteText, _remoteUserId, _element.RemoteIncidentRelation.RemoteCaseBoId, _element.RemoteIncidentRelation.SupportCase.boSupportCaseId, _element.RemoteIncidentRelation.RemoteSystemConnection.RemoteSystemConnectionName, _element.RemoteIncidentRelation.RemoteSystemConnection.ConnectionAccessKey, GetVersion());
        }

        public void SaveRemoteAttachment(TransactionQueueElement _element, RemoteSystemAttachment _remoteSystemAttachment, long _remoteUserId)
        {
            RemoteCaseService tmp_service = GetRemoteCaseService(_element.RemoteIncidentRelation.RemoteSystemConnection);
            tmp_service.SaveRemoteAttachment(_remoteSystemAttachment, _remoteUserId, _element.RemoteIncidentRelation.RemoteCaseBoId, _element.RemoteIncidentRelation.SupportCase.boSupportCaseId, _element.RemoteIncidentRelation.RemoteSystemConnection.RemoteSystemConnectionName, _element.RemoteIncidentRelation.RemoteSystemConnection.ConnectionAccessKey, GetVersion());
        }

        public void UpdateRemoteIncidentRelation(TransactionQueueElement _element, Case _supportCase, long _remoteUserId)
        {
            RemoteCaseService tmp_service = GetRemoteCaseService(_element.RemoteIncidentRelation.RemoteSystemConnection);
            // The local case's id, secret key, status and title are sent together with the remote
            // case id.
            tmp_service.UpdateCreateRemoteIncidentRelation(_element.RemoteIncidentRelation.RemoteCaseBoId, _supportCase.boSupportCaseId, _supportCase.secretKey, _supportCase.caseStatus, _supportCase.problemTitle, _remoteUserId, _element.RemoteIncidentRelation.RemoteSystemConnection.RemoteSystemConnectionName, _element.RemoteIncidentRelation.RemoteSystemConnection.ConnectionAccessKey, GetVersion());
        }

        public RemoteSystemUserActivationStatusResponse GetRemoteSystemUserActivationState(User _user, RemoteSystemConnection _connection)
        {
            RemoteSystemUser tmp_sysUser = new RemoteSystemUser();

            // Only the email address is filled in, so the activation status is requested by email
            // alone.
            tmp_sysUser.Email = _user.email;

            RemoteCaseService tmp_service = GetRemoteCaseService(_connection);
            return tmp_service.GetRemoteSystemUserActivationStatus(tmp_sysUser, _connection.RemoteSystemConnectionName, _connection.ConnectionAccessKey, GetVersion());
        }
    }
}

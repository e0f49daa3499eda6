/*
 * Tests the remote-system and external-ticket integration against local Python scripts that run as
 * web services. StandIn launches a script with a port and a record-file path, reads the actual
 * port from the script's first output line and waits until a TCP connection succeeds. Tests then
 * read back the requests the script wrote as lines of its record file; disposing kills the process
 * and deletes the file. RemoteSystemTests saves connections pointing at such a service and checks
 * case sending, user activation, relation storage and failures. ExternalTicketServiceTests checks
 * tickets created and updated from schedules of changes and problem notes, on a fixed port.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Web.Services.Protocols;
using CalsaVel.Domain;
using CalsaVel.Domain.PersistenceSupport;
using CalsaVel.RemoteCaseWebservice;
using CalsaVel.Service;
using Xunit;

namespace CalsaVel.Tests
{
    /// <summary>
    /// A stand-in server of stubs/WebServices, started for one test (port 0 = a free port) and
    /// killed at its end; each request it got is a JSON line of its record file.
    /// </summary>
    internal sealed class StandIn : IDisposable
    {
        /// <summary>
        /// The port is read back from the script rather than taken from the argument, so it is
        /// correct also when 0 was requested.
        /// </summary>
        public readonly int Port;
        /// <summary>
        /// A new GUID per instance keeps the record files of separate instances apart. The script
        /// gets this path as its second argument, and Dispose deletes the file.
        /// </summary>
        private readonly string record = Path.Combine(Path.GetTempPath(), "calsavel-standin-" + Guid.NewGuid().ToString("N") + ".txt");
        private readonly Process server;

        public StandIn(string _script, int _port)
        {
            // The arguments are the quoted script path, the port and the quoted record path.
            // UseShellExecute must be false for standard output to be redirected.
            server = Process.Start(new ProcessStartInfo("/usr/bin/python3", "\"" + Script(_script) + "\" " + _port + " \"" + record + "\"")
            {
                UseShellExecute = false, RedirectStandardOutput = true
            });
            // Blocks until the script prints its first line, which must be the port number. If
            // output ends first, ReadLine gives null and the constructor throws; a non-numeric
            // line makes int.Parse throw FormatException.
            Port = int.Parse(server.StandardOutput.ReadLine() ?? throw new InvalidOperationException(_script + " did not start"));
            // Polls up to 100 times, 100 ms apart (about 10 seconds), until the port accepts a TCP
            // connection. The first success closes the probe connection and returns.
            for (int i = 0; i < 100; i++)
            {
                try { using (new TcpClient("127.0.0.1", Port)) return; }
                catch (SocketException) { Thread.Sleep(100); }
            }
            throw new InvalidOperationException(_script + " does not answer on port " + Port);
        }

        /// <summary>
        /// The recorded requests that contain all of the given texts.
        /// </summary>
        public string[] Requests(params string[] _containing)
        {
            // A missing file gives an empty array. When no texts are given, every line matches,
            // because All over an empty array is true.
            return File.Exists(record) ? File.ReadAllLines(record).Where(_line => _containing.All(_line.Contains)).ToArray() : new string[0];
        }

        public void Dispose()
        {
            // Kill throws InvalidOperationException when the process has already exited. That
            // exception is ignored, so the record file is still deleted.
            try { server.Kill(); server.WaitForExit(); }
            catch (InvalidOperationException) { }
            File.Delete(record);
        }

        private static string Script(string _name)
        {
            // Walks up from the test binaries' directory through each parent until
            // stubs/WebServices holds the named script. At the root, Parent is null and the loop
            // ends, which leads to the exception.
            for (DirectoryInfo directory = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); directory != null; directory = directory.Parent)
            {
                string script = Path.Combine(directory.FullName, "stubs", "WebServices", _name);
                if (File.Exists(script)) return script;
            }
            throw new FileNotFoundException("stubs/WebServices/" + _name + " not found");
        }
    }

    /// <summary>
    /// J22: remote systems. Cases are sent to the remote case service of a connection (the
    /// stand-in stubs/WebServices/remote_case_service.py) and their relations kept here.
    /// </summary>
    [Collection("context")]
    public class RemoteSystemTests
    {
        private readonly IncidentArea area;
        private readonly IRemoteCaseWebserviceManager webservice;
        private readonly IRemoteIncidentRelationManager relations;

        public RemoteSystemTests(ContextFixture _fixture)
        {
            MailServer.Start();
            area = new IncidentArea(_fixture);
            webservice = area.Get<IRemoteCaseWebserviceManager>("remoteCaseWebserviceManager");
            relations = area.Get<IRemoteIncidentRelationManager>("remoteIncidentRelationManager");
            // The area's customer gets a newly saved country before any test runs, and is saved
            // again with it.
            Country country = new Country { boCountryId = UserArea.Unique("C") };
            area.Get<IPersistenceTemplate>("persistenceTemplate").SaveObject(country);
            area.Customer.country = country;
            area.Get<ICustomerManager>("customerManager").SaveCustomer(area.Customer, null);
        }

        /// <summary>
        /// Saves an enabled connection of the area's mandator at the given address, with a unique
        /// name, access key and display name. Changing the returned object afterwards alters only
        /// the in-memory copy, as the refused case does with the key.
        /// </summary>
        private RemoteSystemConnection Connection(string _address)
        {
            RemoteSystemConnection connection = new RemoteSystemConnection
            {
                RemoteSystemAddress = _address, RemoteSystemConnectionName = UserArea.Unique("remote"), ConnectionAccessKey = UserArea.Unique("key"),
                RemoteSystemDisplayName = UserArea.Unique("Remote desk "), Enabled = true, Mandator = area.Mandator
            };
            area.Get<IRemoteSystemConnectionManager>("remoteSystemConnectionManager").SaveRemoteSystemConnection(connection);
            return connection;
        }

        /// <summary>
        /// Returns an unsaved open case for the area's customer. The workflow's SaveCase persists
        /// it together with a relation.
        /// </summary>
        private Case NewCase(string _title)
        {
            return new Case
            {
                problemTitle = _title + " " + area.Token, problemDescription = "Sent on", customer = area.Customer, supportCategory = area.Category, priority = area.Priority,
                supportLevel = area.First, supportLocale = area.Locale, createdByUser = area.Agent, caseStatus = CaseStatus.Open
            };
        }

        [Fact]
        public void ACaseIsSentToTheRemoteSystemAndItsDataFetchedBack()
        {
            using (StandIn remote = new StandIn("remote_case_service.py", 0))
            {
                RemoteSystemConnection connection = Connection("http://127.0.0.1:" + remote.Port);
                // Looking the enabled connection up by its name returns the same saved row.
                Assert.Equal(connection.Id, area.Get<IRemoteSystemConnectionManager>("remoteSystemConnectionManager")
                                                .GetEnabledRemoteSystemConnectionByConnectionName(connection.RemoteSystemConnectionName).Id);
                // The remote user id is fetched from the service first and then passed to
                // SaveCase, and the request asserted below must carry it.
                long remoteUserId = webservice.GetRemoteUserId(area.Customer, connection);

                Case incident = NewCase("Remote");
                RemoteIncidentRelation relation = new RemoteIncidentRelation
                {
                    RemoteSystemConnection = connection, RemoteCaseBoId = "R-7", RemoteCaseSecretKey = "s3cret", RemoteCaseStatus = CaseStatus.Open, RemoteCaseTitle = "Remote printer"
                };
                // SaveCase stores the case and the relation and then sends a single relation
                // request to the service. The stored relation's User becomes the acting agent.
                area.Get<ICaseWorkflowManager>("caseWorkflowManager").SaveCase(incident, null, relation, remoteUserId);

                // Each fragment is matched as plain text inside a JSON line, so the space after
                // each colon must match what the script writes.
                Assert.Single(remote.Requests("\"operation\": \"UpdateCreateRemoteIncidentRelation\"", "\"remoteCaseBoId\": \"R-7\"",
                                              "\"boSupportCaseId\": \"" + incident.boSupportCaseId + "\"", "\"remoteUserId\": \"" + remoteUserId + "\"",
                                              "\"connectionName\": \"" + connection.RemoteSystemConnectionName + "\""));
                DataRow row = relations.GetRemoteIncidentRelations(incident).Rows.Cast<DataRow>().Single();
                Assert.Equal("Remote printer", row["remoteCaseTitle"]);
                Assert.Equal(connection.RemoteSystemDisplayName, row["remoteSystemDisplayName"]);
                Assert.Equal(1, relations.GetNumberOfRemoteIncidents(incident.Id));
                RemoteIncidentRelation stored = (RemoteIncidentRelation)relations.GetRemoteIncidentRelationList(incident).Cast<object>().Single();
                Assert.Equal(area.Agent.Id, stored.User.Id);
                Assert.False(stored.IsSourceOfRelation);
                Assert.Contains("CaseHistory.RelatedSourceIncident", area.History(incident));
            }
        }

        [Fact]
        public void AUserActivationStatusIsAsked()
        {
            using (StandIn remote = new StandIn("remote_case_service.py", 0))
            {
                RemoteSystemConnection connection = Connection("http://127.0.0.1:" + remote.Port);
                // Before any user id is requested the state is None. Asking for the user id with
                // true and an auth key makes the service then report Active.
                Assert.Equal(RemoteSystemUserActivationStatusResponse.None, webservice.GetRemoteSystemUserActivationState(area.Customer, connection));
                webservice.GetRemoteUserId(area.Customer, true, connection, "auth-key");
                Assert.Equal(RemoteSystemUserActivationStatusResponse.Active, webservice.GetRemoteSystemUserActivationState(area.Customer, connection));
                Assert.Single(remote.Requests("\"operation\": \"GetRemoteSystemUserActivationStatus\"", "\"answer\": \"Active\"", "\"user/Email\": \"" + area.Customer.email + "\""));

                IRemoteSystemUserActivationManager activations = area.Get<IRemoteSystemUserActivationManager>("remoteSystemUserActivationManager");
                RemoteSystemUserActivation activation = activations.GetByUserAndConnection(area.Customer, connection);
                // The local activation record exists but is not activated. It is switched on
                // locally, and DeactivateAllRemoteSystemUserActivationsOfUser resets it. A new,
                // unsaved user has no record, which gives null.
                Assert.False(activation.IsActivated);
                activation.IsActivated = true;
                activations.Save(activation);
                Assert.True(activations.GetByUserAndConnection(area.Customer, connection).IsActivated);
                activations.DeactivateAllRemoteSystemUserActivationsOfUser(area.Customer);
                Assert.False(activations.GetByUserAndConnection(area.Customer, connection).IsActivated);
                Assert.Null(activations.GetByUserAndConnection(new User(), connection));
            }
        }

        [Fact]
        public void AnUnreachableOrRefusingRemoteServiceFailsTheCall()
        {
            // The first service's port is kept so it can be used after Dispose has killed the
            // process, when nothing of this test listens there.
            int closedPort;
            using (StandIn remote = new StandIn("remote_case_service.py", 0))
            {
                closedPort = remote.Port;
                RemoteSystemConnection refused = Connection("http://127.0.0.1:" + remote.Port);
                // Only the in-memory key is cleared. The empty key sent makes the service answer
                // with a fault, which surfaces as SoapException with the asserted message.
                refused.ConnectionAccessKey = string.Empty;
                SoapException fault = Assert.Throws<SoapException>(() => webservice.GetRemoteUserId(area.Customer, refused));
                Assert.Contains("Unknown remote system connection", fault.Message);
            }
            RemoteSystemConnection unreachable = Connection("http://127.0.0.1:" + closedPort);
            // With the process gone, both calls fail at the transport with WebException rather
            // than with a SOAP fault.
            Assert.Throws<WebException>(() => webservice.GetRemoteUserId(area.Customer, unreachable));
            Assert.Throws<WebException>(() => webservice.GetRemoteSystemUserActivationState(area.Customer, unreachable));
            // A null connection is rejected with ArgumentException before any request is made.
            Assert.Throws<ArgumentException>(() => webservice.GetRemoteCaseService(null));

            // The case and its relation are saved before the remote system is told, so they stay.
            Case incident = NewCase("Unreachable");
            RemoteIncidentRelation relation = new RemoteIncidentRelation { RemoteSystemConnection = unreachable, RemoteCaseBoId = "R-8" };
            Assert.Throws<WebException>(() => area.Get<ICaseWorkflowManager>("caseWorkflowManager").SaveCase(incident, null, relation, 1));
            Assert.Equal(1, relations.GetNumberOfRemoteIncidents(incident.Id));
        }

        [Fact]
        public void ARelationIsUpdatedInPlaceAndListedForItsCustomer()
        {
            // No StandIn runs in this test, so nothing serves this address; the relations are only
            // stored locally.
            RemoteSystemConnection connection = Connection("http://127.0.0.1:1");
            Case incident = area.NewCase("Related");
            relations.CreateOrUpdateRemoteIncidentRelation(incident, area.Agent, connection, "R-9", "key", CaseStatus.Open, "First title", true);
            // The second call with the same connection, incident and remote id updates the first
            // relation. Title and status change, but User and IsSourceOfRelation keep the values
            // from the first call, and the target-incident history entry is written once.
            relations.CreateOrUpdateRemoteIncidentRelation(incident, area.Customer, connection, "R-9", "key", CaseStatus.Closed, "Second title", false);

            RemoteIncidentRelation relation = relations.GetRemoteIncidentRelation(connection, incident, "R-9");
            Assert.Equal("Second title", relation.RemoteCaseTitle);
            Assert.Equal(CaseStatus.Closed, relation.RemoteCaseStatus);
            Assert.Equal(area.Agent.Id, relation.User.Id);
            Assert.True(relation.IsSourceOfRelation);
            Assert.Equal(1, area.History(incident).Count(_field => _field == "CaseHistory.RelatedTargetIncident"));

            // The text filter matches the updated title: "second" finds it despite the capital S,
            // while "first" finds nothing. A mandator id shifted by 100000 matches no rows.
            DataTable listed = relations.GetRemoteIncidentRelationsCustomer(area.Customer.Id, null, "second", false, area.Mandator.Id);
            Assert.Equal(new object[] { relation.Id }, IncidentArea.Column(listed, "tbRemoteIncidentRelation_ID").ToArray());
            Assert.Equal(0, relations.GetRemoteIncidentRelationsCustomer(area.Customer.Id, null, "first", false, area.Mandator.Id).Rows.Count);
            Assert.Equal(0, relations.GetRemoteIncidentRelationsCustomer(area.Customer.Id, null, null, false, area.Mandator.Id + 100000).Rows.Count);
        }
    }
}

namespace CalsaVel.Tests
{
    /// <summary>
    /// The external ticket service that CommunicationManager hands forward schedules of changes
    /// and problem notes to (the stand-in stubs/WebServices/external_ticket_service.py on the port
    /// of the ExternalTicketService.url setting).
    /// </summary>
    [Collection("context")]
    public class ExternalTicketServiceTests
    {
        /// <summary>
        /// StandIn is started on this fixed port instead of 0, so the value must equal the port of
        /// the configured service address.
        /// </summary>
        private const int TicketPort = 8792;
        private readonly IncidentArea area;
        private readonly ICommunicationManager communication;
        private readonly IProblemManager problems;

        public ExternalTicketServiceTests(ContextFixture _fixture)
        {
            MailServer.Start();
            area = new IncidentArea(_fixture);
            communication = area.Get<ICommunicationManager>("communicationManager");
            problems = area.Get<IProblemManager>("problemManager");
        }

        /// <summary>
        /// Saves an open problem directly through IProblemManager, with no incident link and no
        /// ExternalTicketId.
        /// </summary>
        private Problem NewProblem()
        {
            Problem problem = new Problem
            {
                problemTitle = "Outage " + area.Token, problemDescription = "The mail server is down", customer = area.Customer, supportCategory = area.Category, priority = area.Priority,
                supportLevel = area.First, supportLocale = area.Locale, createdByUser = area.Agent, caseStatus = CaseStatus.Open
            };
            problems.SaveProblem(problem);
            return problem;
        }

        [Fact]
        public void TicketsAreCreatedFromAScheduleAndAProblemNoteAndUpdated()
        {
            using (StandIn tickets = new StandIn("external_ticket_service.py", TicketPort))
            {
                ForwardScheduleOfChanges fsc = new ForwardScheduleOfChanges { title = UserArea.Unique("Rollout "), description = "Roll out", mandator = area.Mandator, dateCreated = DateTime.UtcNow, processorUser = area.Agent };
                area.Get<IForwardScheduleOfChangesManager>("forwardScheduleOfChangesManager").SaveForwardScheduleOfChanges(fsc);
                // Both tasks receive the single ticket id returned for the schedule. Within one
                // script run the service numbers tickets in creation order, TK1 and then TK2.
                Task first = new Task(), second = new Task();
                communication.SendForwardScheduleOfChangesAndUpdateExternalTicketIdOfTasks(fsc, new ArrayList { first, second });
                Assert.Equal("TK1", first.externalTicketId);
                Assert.Equal("TK1", second.externalTicketId);
                Assert.Single(tickets.Requests("\"operation\": \"create\"", "\"Reference_Key\": \"" + fsc.Id + "\"", "\"Summary\": \"" + fsc.title + "\""));

                Problem problem = NewProblem();
                // The returned id is set on the problem and saved, so the reloaded problem carries
                // TK2 into the update request.
                problem.ExternalTicketId = communication.CreateTicketFromProblemNoteAndReturnExternalTicketId(problem, new CaseNote { supportCase = problem, noteText = "Handed to the back office" });
                Assert.Equal("TK2", problem.ExternalTicketId);
                problems.SaveProblem(problem);
                Assert.Single(tickets.Requests("\"Reference_Key\": \"" + problem.Id + "\"", "\"TH_Action_Log\": \"Handed to the back office\""));

                Problem stored = problems.GetProblemById(problem.Id);
                communication.UpdateTicketFromProblemNote(stored, new CaseNote { supportCase = stored, noteText = "Back office called" });
                Assert.Single(tickets.Requests("\"operation\": \"update\"", "\"TK_Case_ID\": \"TK2\"", "\"TH_Action_Log\": \"Back office called\""));
            }
        }

        [Fact]
        public void AProblemWithoutTicketSendsNoUpdateAndRefusedOrUnreachableCallsFail()
        {
            Problem problem = NewProblem();
            CaseNote note = new CaseNote { supportCase = problem, noteText = "Note" };
            using (StandIn tickets = new StandIn("external_ticket_service.py", TicketPort))
            {
                // Without an ExternalTicketId no request is sent, so the record stays empty.
                communication.UpdateTicketFromProblemNote(problem, note);
                Assert.Empty(tickets.Requests());

                // TK99 was never created by this run of the service, so the update comes back as
                // an HTTP 404 inside the WebException's response.
                problem.ExternalTicketId = "TK99";
                WebException refused = Assert.Throws<WebException>(() => communication.UpdateTicketFromProblemNote(problem, note));
                Assert.Equal(HttpStatusCode.NotFound, ((HttpWebResponse)refused.Response).StatusCode);
            }
            // After Dispose nothing listens on the port, so creating a ticket fails with
            // WebException.
            Assert.Throws<WebException>(() => communication.CreateTicketFromProblemNoteAndReturnExternalTicketId(problem, note));
        }
    }
}

/*
 * Holds the name of each mail template as a public string constant. The names are grouped by
 * incident, problem, forward schedule of changes, request for change, change, user, customer, 8D
 * report and license statistic events. Because the names are const, other assemblies embed the
 * string at compile time, and changing a value takes effect there only after they are rebuilt.
 */
using System;

namespace CalsaVel.Support
{
  public class MailTemplateNameProvider
  {
    public const String INCIDENT_CLOSE_BUSINESSASSOCIATE = "incident.close.businessassociate";
    public const String INCIDENT_CREATE_BUSINESSASSOCIATE = "incident.create.businessassociate";
    public const String INCIDENT_CLOSE = "incident.close";
    public const String INCIDENT_CREATE_EXTERNAL = "incident.create.external";
    /// <summary>
    /// This is a separate template from the plain external-create mail, so both names need a
    /// template behind them.
    /// </summary>
    public const String INCIDENT_CREATE_EXTERNAL_OUTSIDEWORKINGHOURS = "incident.create.external.outsideworkinghours";
    public const String INCIDENT_POLL = "incident.poll";
    public const String INCIDENT_CREATE_INTERNAL = "incident.create.internal";
    /// <summary>
    /// Escalation has two numbered levels plus a separate overdue template, and each name is looked
    /// up on its own.
    /// </summary>
    public const String INCIDENT_ESCALATE_TOLEVEL_1 = "incident.escalate.tolevel.1";
    public const String INCIDENT_ESCALATE_TOLEVEL_2 = "incident.escalate.tolevel.2";
    public const String INCIDENT_ESCALATE_OVERDUE = "incident.escalate.overdue";
    public const String INCIDENT_COMMENT_INTERNAL = "incident.comment.internal";
    public const String INCIDENT_COMMENT_EXTERNAL = "incident.comment.external";
    public const String INCIDENT_ATTACHMENT = "incident.attachment";
    public const String INCIDENT_SOLUTION_INTERNAL = "incident.solution.internal";
    public const String INCIDENT_SOLUTION_EXTERNAL = "incident.solution.external";
    public const String INCIDENT_POLL_COMPLETED = "incident.poll.completed";
    /// <summary>
    /// These values use mixed case, unlike most names here, so a case-sensitive lookup must match
    /// them exactly as written.
    /// </summary>
    public const String INCIDENT_OWNER_CHANGED = "incident.Owner.Changed";
    public const String INCIDENT_SUPPORTTEAM_CHANGED = "incident.SupportTeam.Changed";
    public const String PROBLEM_EXTERNALLASTSTATUS = "problem.externalLastStatus";
    public const String PROBLEM_CREATE = "problem.create";
    public const String PROBLEM_CLOSE = "problem.close";
    public const String PROBLEM_COMMENT = "problem.comment";
    public const String PROBLEM_ATTACHMENT = "problem.attachment";
    public const String PROBLEM_SOLUTION = "problem.solution";
    public const String FORWARDSCHEDULEOFCHANGES_TASK_COMPLETED = "forwardscheduleofchanges.task.completed";
    public const String FORWARDSCHEDULEOFCHANGES_TASK_FAILED = "forwardscheduleofchanges.task.failed";
    /// <summary>
    /// The value has no ".task." segment, unlike the two constants above it, so it does not follow
    /// the constant name.
    /// </summary>
    public const String FORWARDSCHEDULEOFCHANGES_TASK_ALL_PROCESSED = "forwardscheduleofchanges.alltasksprocessed";
    /// <summary>
    /// Request-for-change names mix "RequestForChange" and "requestforchange" prefixes, and the
    /// template store must hold each spelling exactly.
    /// </summary>
    public const String REQUESTFORCHANGE_ACCEPTED = "RequestForChange.accepted";
    public const String REQUESTFORCHANGE_CHANGED_PROCESSORUSER = "RequestForChange.ProcessorUser.changed";
    public const String REQUESTFORCHANGE_CREATE = "requestforchange.created";
    public const String REQUESTFORCHANGE_ESCALATE = "requestforchange.escalate";
    public const String CHANGE_ACCEPTED = "Change.accepted";
    public const String CHANGE_CHANGED_PROCESSORUSER = "Change.ProcessorUser.changed";
    public const String USER_FORGOTTENPASSWORD = "user.forgottenpassword";
    public const String CUSTOMER_REGISTRATION_CONFIRMATION = "customer.registration.confirmation";
    /// <summary>
    /// The identifiers spell out EIGHTD because a C# identifier cannot start with a digit, while
    /// the values keep "8DReport".
    /// </summary>
    public const String EIGHTDREPORT_CHANGERESPONSIBLE = "8DReport.ChangeResponsible";
    public const String EIGHTDREPORT_MEASURE_ESCALATE = "8DReport.MeasureEscalate";
    /// <summary>
    /// The value is the bare "licensestatistic", with no further segment.
    /// </summary>
    public const String LICENCESTATISTIC_SEND = "licensestatistic";
    

  }
}

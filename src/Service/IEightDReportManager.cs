/*
 * Declares the EightDReport service. A report can be fetched by id, problem or case, saved, or
 * created from a Problem or Case with a responsible User and Mandator. The service answers status,
 * read-only, ownership and availability queries, and switches status between open and completed.
 * It also sends a free-form notification and writes a history entry.
 */
using CalsaVel.Domain;
using System.Collections;
using CalsaVel.Support;

namespace CalsaVel.Service
{
	/// <summary>
	/// Summary description for IEightDReportManager.
	/// </summary>
	public interface IEightDReportManager
	{
		EightDReport GetEightDReportById(long _id);
		void SaveEightDReport(EightDReport _eightDReport);
		EightDReport GetEightDReportByProblem(Problem _problem);
		EightDReport GetEightDReportByCase(Case _case);
		void CreateAndSaveEightDReportByProblem(Problem _problem, User _eightDReportResponsibleUser, Mandator _mandator);
		void CreateAndSaveEightDReportByCase(Case _case, User _eightDReportResponsibleUser, Mandator _mandator);
		int GetEightDReportStatusByCase(Case _case);
		bool CheckIfEightDReportIsReadOnly(EightDReport _currentEightDReport);
		bool CheckIfUserIsEightDReportOwner(User _user, EightDReport _currentEightDReport);
		bool CheckIfEightDReportForCaseIsAvailable(long _caseId);
		void SetStatusCompleted(EightDReport _currentEightDReport);
		void SetStatusOpen(EightDReport _currentEightDReport);
		/// <summary>
		/// Takes two EightDReport arguments, _currentReport and _eightDReport, plus the body as a
		/// string and the content as bytes.
		/// </summary>
		void SendFreeFormNotificationAndCreateHistoryEntry(EightDReport _currentReport, CommunicationType _communicationType, string _from, string _to,
			string _cc, string _bcc, string _subject, string _body, IList _attachments, EightDReport _eightDReport, byte[] _content);
	}

}

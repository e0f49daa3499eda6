/*
 * Declares lookup, save, delete, listing and export operations for case notes. The three
 * SaveCaseNote overloads build on each other: the second adds a customer-notification flag, and
 * the third adds a remote incident relation.
 */
using System;
using System.Data;
using System.Collections;
using CalsaVel.Support;
using CalsaVel.Domain;

namespace CalsaVel.Service
{
	/// <summary>
	/// Summary description for ICaseNoteManager.
	/// </summary>
    public interface ICaseNoteManager
    {
        CalsaVel.Domain.CaseNote GetCaseNoteById(Int64 _id);

        void DeleteCaseNote(CalsaVel.Domain.CaseNote _caseNote);

        void SaveCaseNote(CalsaVel.Domain.CaseNote _caseNote);

		void SaveCaseNote(CalsaVel.Domain.CaseNote _caseNote, Boolean _sendNotificationToCustomer);

        void SaveCaseNote(CalsaVel.Domain.CaseNote _caseNote, Boolean _sendNotificationToCustomer, RemoteIncidentRelation _remoteIncidentRelation);

        IList GetCaseNotesByCase(CalsaVel.Domain.Case _case);


        /// <summary>
        /// Takes separate flags for private cases and private notes. The sort column and direction
        /// are strings, and it also takes a tree-branch Hashtable, a _prepareForGUI switch and a
        /// mandator.
        /// </summary>
        DataTable GetRawDataExport(CalsaVel.Domain.SupportCategory _currentCategory,
                    System.Collections.IList _currentAndSubCategoryList,
                    bool _searchPrivateCases,
                    bool _searchPrivateNotes,
                    System.DateTime _startDate,
                    System.DateTime _endDate,
                    string _sortColumn,
                    string _sortDirection, System.Collections.Hashtable _treeBranches, bool _prepareForGUI,
                                          CalsaVel.Domain.Mandator _mandator);
    }
}

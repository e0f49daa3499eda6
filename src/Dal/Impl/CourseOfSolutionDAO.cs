/*
 * Builds one PostgreSQL query that merges a support case's history items from several tables into
 * a single timeline table. Each branch of a UNION ALL yields the same five columns: type, date,
 * text, isPrivate and user id. An outer query then adds the user's names and the sorting. Privacy
 * is decided per kind by a boolean parameter that Flag derives from the bit flags.
 */
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Dal.Impl
{
    public class CourseOfSolutionDAO : AbstractDAO, ICourseOfSolutionDAO
    {
        /// <summary>
        /// One row per comment, attachment, message, solution and task of the case (and its
        /// problem description when asked for): type, dateCreated, text, isPrivate and the user's
        /// names. Private rows of a kind come only when the kind's flag is set.
        /// </summary>
        public DataTable LoadCaseCourseOfSolution(Case _case, string _sort, int _top, CourseOfSolutionIncludePrivate _includePrivate, bool _includeProblemDescription)
        {
            CaseQueryFilter filter = new CaseQueryFilter();
            string id = filter.P(_case);
            // UNION ALL takes its column names from this first branch, so the messages' date and
            // the tasks' dateStart also come out as dateCreated, which is the column the sorting
            // uses. The pattern (flag OR isPrivate = false) returns every row of a kind when the
            // flag is true and only public rows when it is false. Solutions carry a literal false
            // and have no flag.
            string sql = "SELECT 'Comment' AS type, n.dateCreated, COALESCE(n.noteText, '') AS text, n.isPrivate, n.tbUser_ID FROM tbCaseNote n WHERE n.tbSupportCase_ID = " + id
                         + " AND (" + Flag(filter, _includePrivate, CourseOfSolutionIncludePrivate.Comment) + " OR n.isPrivate = false)"
                         + " UNION ALL SELECT 'Attachment', a.dateCreated, COALESCE(a.filename, ''), a.isPrivate, a.tbUser_ID FROM tbCaseAttachment a WHERE a.tbSupportCase_ID = " + id
                         + " AND (" + Flag(filter, _includePrivate, CourseOfSolutionIncludePrivate.Attachment) + " OR a.isPrivate = false)"
                         + " UNION ALL SELECT 'Message', m.date, COALESCE(m.subject, ''), m.isPrivate, m.tbUser_ID FROM tbMessage m WHERE m.tbSupportCase_ID = " + id
                         + " AND (" + Flag(filter, _includePrivate, CourseOfSolutionIncludePrivate.Message) + " OR m.isPrivate = false)"
                         + " UNION ALL SELECT 'Solution', s.dateCreated, COALESCE(s.solutionText, ''), false, s.tbUser_ID FROM tbCaseSolution s WHERE s.tbSupportCase_ID = " + id
                         + " UNION ALL SELECT 'Task', t.dateStart, COALESCE(t.title, ''), t.isPrivate, t.tbUser_ID FROM tbTask t JOIN tbSupportCase tc ON tc.tbTaskHeader_ID = t.tbTaskHeader_ID"
                         + " WHERE tc.tbSupportCase_ID = " + id + " AND (" + Flag(filter, _includePrivate, CourseOfSolutionIncludePrivate.Task) + " OR t.isPrivate = false)";
            if (_includeProblemDescription)
            {
                sql += " UNION ALL SELECT 'ProblemDescription', pc.dateCreated, COALESCE(pc.problemDescription, ''), false, pc.tbCreatedByUser_ID FROM tbSupportCase pc"
                       + " WHERE pc.tbSupportCase_ID = " + id;
            }
            // The LEFT JOIN keeps items whose user id has no tbUser row; their name columns are
            // null.
            sql = "SELECT e.*, u.loginName, u.firstName, u.lastName FROM (" + sql + ") e LEFT JOIN tbUser u ON u.tbUser_ID = e.tbUser_ID";
            return Query(filter.Sorted(sql, _sort, "ASC", "dateCreated", _top), filter.Values);
        }

        /// <summary>
        /// Turns one kind of the flags enum into a bound boolean: with _includePrivate = Comment |
        /// Task, the Comment and Task checks give true and the Attachment and Message checks give
        /// false.
        /// </summary>
        private static string Flag(CaseQueryFilter _filter, CourseOfSolutionIncludePrivate _includePrivate, CourseOfSolutionIncludePrivate _kind)
        {
            return _filter.P((_includePrivate & _kind) == _kind);
        }
    }
}

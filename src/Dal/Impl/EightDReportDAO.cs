using System;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    /// <summary>
    /// An 8D report belongs to one case or problem (tbSupportCase_ID).
    /// </summary>
    public class EightDReportDAO : AbstractDAO, IEightDReportDAO
    {
        public EightDReport LoadById(long _id)
        {
            return LoadById<EightDReport>(_id);
        }

        public EightDReport LoadByProblem(Problem _problem)
        {
            return LoadByCase(_problem);
        }

        /// <summary>
        /// Throws EmptyResultDataAccessException when the case has no report.
        /// </summary>
        public EightDReport LoadByCase(Case _case)
        {
            return LoadSingle<EightDReport>("SELECT * FROM tb8DReport WHERE tbSupportCase_ID = @p0", _case);
        }

        public void Save(EightDReport _eightDReport)
        {
            SaveObject(_eightDReport);
        }

        /// <summary>
        /// 0 when the case has no report.
        /// </summary>
        public int GetStatusByCase(Case _case)
        {
            return Convert.ToInt32(Scalar("SELECT COALESCE(MAX(status), 0) FROM tb8DReport WHERE tbSupportCase_ID = @p0", _case));
        }

        public bool CheckIsEightDReportForCaseAvailable(long _caseId)
        {
            return Convert.ToBoolean(Scalar("SELECT EXISTS (SELECT 1 FROM tb8DReport WHERE tbSupportCase_ID = @p0)", _caseId));
        }
    }
}

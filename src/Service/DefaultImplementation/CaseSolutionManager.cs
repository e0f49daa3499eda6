/*
 * Loads and saves case solutions through an injected data access object, cleaning the solution
 * text on every save and stamping a UTC creation time on solutions not yet stored.
 */
using System;
using System.Collections;
using System.Data;

using CalsaVel.Domain;
using CalsaVel.Data;
using CalsaVel.Support;

using log4net;

namespace CalsaVel.Service.DefaultImplementation
{
    public class CaseSolutionManager : ICaseSolutionManager
    {
        /// <summary>
        /// Must be set through the setter before any method runs; it is not null-checked.
        /// </summary>
        private ICaseSolutionDAO caseSolutionDAO;
        public ICaseSolutionDAO CaseSolutionDAO
        {
            set { caseSolutionDAO = value; }
        }

        public CaseSolution GetCaseSolutionById(Int64 _Id)
        {
            return caseSolutionDAO.LoadById(_Id);
        }

        public IList GetCaseSolutionsByCase(Case _case)
        {
            return caseSolutionDAO.LoadCaseSolutionsByCase(_case);
        }

        public void SaveCaseSolution(CaseSolution _caseSolution)
        {
            // Illegal XML characters are stripped before every save, for new and existing
            // solutions alike.
            _caseSolution.solutionText = HtmlParserUtils.StripIllegalXmlChars(_caseSolution.solutionText);

            // Only unsaved solutions get a creation time, so saving again keeps the first one.
            if (!_caseSolution.isPersistent())
            {
                _caseSolution.dateCreated = DateTime.UtcNow;
            }

            caseSolutionDAO.Save(_caseSolution);
        }

        public DataTable GetRawDataExport(SupportCategory _supportCategory, IList _currentAndSubCategoryList, bool _privateCases, DateTime _startDate, DateTime _endDate, String _sortColumn, String _sortOrder, Boolean _prepareForGUI, Mandator _mandator)
        {
            return caseSolutionDAO.GetRawDataExport(_supportCategory, _currentAndSubCategoryList, _privateCases, _startDate, _endDate, _sortColumn, _sortOrder, _prepareForGUI, _mandator);
        }
    }
}

/*
 * Reads and writes Word templates in tbWordTemplate through the AbstractDAO helpers. Every list or
 * lookup is limited to one mandator by tbMandator_ID, and most also by owner class. The search
 * variant returns a DataTable, while the others return WordTemplate objects.
 */
using System.Collections;
using System.Data;
using CalsaVel.Data.Persistence;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class WordTemplateDAO : AbstractDAO, IWordTemplateDAO
    {
        public WordTemplate LoadWordTemplateById(long _wordTemplateId)
        {
            return LoadById<WordTemplate>(_wordTemplateId);
        }

        public void SaveWordTemplate(WordTemplate _wordTemplate)
        {
            SaveObject(_wordTemplate);
        }

        public void DeleteWordTemplate(WordTemplate _wordTemplate)
        {
            DeleteObject(_wordTemplate);
        }

        /// <summary>
        /// The columns of tbWordTemplate; an empty search term matches every template, any other
        /// one a part of the description or the file name, regardless of case.
        /// </summary>
        public DataTable LoadAllTemplatesByOwnerClassAndSearchTerm(string _ownerClass, Mandator _currentMandator, string _searchTerm)
        {
            // A null term becomes an empty string, so the @p2 = '' branch is true and the ILIKE
            // tests are skipped. For example, the term "inv" matches a description "Invoice". Any
            // % or _ in the term acts as an ILIKE wildcard.
            return Query("SELECT * FROM tbWordTemplate WHERE ownerClass = @p0 AND tbMandator_ID = @p1 AND (@p2 = '' OR description ILIKE '%' || @p2 || '%' OR fileName ILIKE '%' || @p2 || '%') "
                         + "ORDER BY description, fileName", _ownerClass, _currentMandator, _searchTerm ?? string.Empty);
        }

        public IList LoadAllTemplatesByMandator(Mandator _currentMandator)
        {
            // Unlike the owner-class queries, this one sorts by fileName alone.
            return LoadCollection<WordTemplate>("SELECT * FROM tbWordTemplate WHERE tbMandator_ID = @p0 ORDER BY fileName", _currentMandator);
        }

        public IList LoadAllTemplatesByOwnerClass(string _ownerClass, Mandator _currentMandator)
        {
            // This has the same filter and order as the search query above, but it has no search
            // term and returns WordTemplate objects.
            return LoadCollection<WordTemplate>("SELECT * FROM tbWordTemplate WHERE ownerClass = @p0 AND tbMandator_ID = @p1 ORDER BY description, fileName", _ownerClass, _currentMandator);
        }

        public WordTemplate LoadTemplateByFileName(string _fileName, Mandator _mandator)
        {
            // The file name is matched exactly and only within the given mandator, so the same
            // name under another mandator is not found.
            return LoadSingle<WordTemplate>("SELECT * FROM tbWordTemplate WHERE fileName = @p0 AND tbMandator_ID = @p1", _fileName, _mandator);
        }
    }
}

using System.Data;

using CalsaVel.Domain;

namespace CalsaVel.Data.Persistence
{
	/// <summary>
	/// Summary description for IWordTemplateDAO.
	/// </summary>
	public interface IWordTemplateDAO
	{
		/// <summary>
		/// Loads the word template with the given id.
		/// </summary>
		/// <param name="_wordTemplateId">long</param>
		/// <returns>WordTemplate</returns>
		WordTemplate LoadWordTemplateById(long _wordTemplateId);
		
		/// <summary>
		/// Saves a word template to the database.
		/// </summary>
		/// <param name="_wordTemplate">WordTemplate</param>
		void SaveWordTemplate(WordTemplate _wordTemplate);
		
		/// <summary>
		/// Deletes a word template from the database.
		/// </summary>
		/// <param name="_wordTemplate">WordTemplate</param>
		void DeleteWordTemplate(WordTemplate _wordTemplate);

		/// <summary>
		/// Lists all word templates for a given mandator
		/// </summary>
		/// <param name="_currentMandator">Mandator</param>
		/// <param name="_searchTerm">string</param>
		/// <returns></returns>
		DataTable LoadAllTemplatesByOwnerClassAndSearchTerm(string _ownerClass, Mandator _currentMandator, string _searchTerm);

		/// <summary>
		/// Lists all word templates for a given mandator
		/// </summary>
		/// <param name="_currentMandator">Mandator</param>
		/// <returns></returns>
		System.Collections.IList LoadAllTemplatesByMandator(Mandator _currentMandator);

		/// <summary>
		/// Lists all word templates of a given class
		/// </summary>
		/// <param name="_currentMandator"></param>
		/// <param name="_ownerClass"></param>
		/// <returns></returns>
		System.Collections.IList LoadAllTemplatesByOwnerClass(string _ownerClass, Mandator _currentMandator);
		
		/// <summary>
		/// Load WordTemplate by file name and mandator
		/// </summary>
		WordTemplate LoadTemplateByFileName(string _fileName, Mandator _mandator);
	}
}

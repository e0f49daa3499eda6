using System.Collections;
using System.Data;
using CalsaVel.Domain;
using CalsaVel.Service;

namespace CalsaVel.Data {

	/// <summary>
	/// List of methos for query SupportLevel.
	/// </summary>
	public interface ISupportLevelDAO {
		/// <summary>
		/// Loads the lowest (first number) support level.
		/// </summary>
		/// <returns>The lowest support level</returns>
		SupportLevel LoadLowestSupportLevel();

		/// <summary>
		/// Loads the support level by its level id.
		/// </summary>
		/// <param name="_level">The level id.</param>
		/// <returns>support level</returns>
		SupportLevel LoadSupportLevelByLevel(int _level);

		/// <summary>
		/// Loads the support level by its id.
		/// </summary>
		/// <param name="_id">The id.</param>
		/// <returns>support level</returns>
		SupportLevel LoadSupportLevelById(long _id);

		/// <summary>
		///Loads the support level range by service level category.
		/// </summary>
		/// <param name="_supportCategory">support service category</param>
		/// <returns>range per poll configuration</returns>
		SupportLevelRange LoadSupportLevelRangeBySupportCategory(SupportCategory _supportCategory);

		/// <summary>
		/// Loads the support level description for the given locale
		/// </summary>
		/// <param name="_supportLevel">the support level to load the description of</param>
		/// <param name="_locale">the locale to load</param>
		/// <returns>the support level description</returns>
		Description LoadSupportLevelDescription(SupportLevel _supportLevel, Locale _locale);

		/// <summary>
		/// Loads all support levels
		/// </summary>
		/// <returns>list of SupportLevel</returns>
		IList LoadAllSupportLevels();

		/// <summary>
		/// Loads the list of all supportlevels except the provided one.
		/// </summary>
		/// <param name="_level">The _level.</param>
		/// <returns></returns>
		IList LoadAllSupportLevelsExceptProvidedAndOrderByLevel(SupportLevel _level);		

		/// <summary>
		/// Load all support level descriptions.
		/// </summary>
		/// <returns>datatable of supportlevel descriptions</returns>
		DataTable LoadAllSupportLevelDescriptions();


		/// <summary>
		/// Returns the lowest support level that applies to the case, as opposed to the global
		/// lowest level that LoadLowestSupportLevel returns.
		/// </summary>
		SupportLevel getLowestSupportLevelForCase(Case _case);
	}
}

using System.Collections;

namespace CalsaVel.Data
{
	/// <summary>
	/// Provides a way to load all custom menue entries which exist in the database
	/// </summary>
	public interface ICustomMenueEntryDAO
	{
		/// <summary>
		/// Loads all custom menue entries
		/// </summary>
		/// <returns></returns>
		IList LoadAllCustomMenueEntries();
	}
}

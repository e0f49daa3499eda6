using System.Collections.Generic;
using CalsaVel.Domain;

namespace CalsaVel.Service
{
	/// <summary>
	/// Read-only lookups of the gui types that a configuration can be checked and stored against.
	/// </summary>
	public interface IDynamicGUITypeManager
	{
		/// <summary>
		/// Gets a certain gui type from the database by the type
		/// </summary>
		/// <param name="_type"></param>
		/// <returns></returns>
		DynamicGUIType GetGuiTypeByType(string _type);

		/// <summary>
		/// Gets all the gui types with the specified schema from the database
		/// </summary>
		/// <param name="_schema"></param>
		/// <returns></returns>
		List<DynamicGUIType> GetGuiTypesBySchema(string _schema);

		/// <summary>
		/// Gets all the gui types from the database
		/// </summary>
		/// <returns></returns>
		List<DynamicGUIType> GetAllGuiTypes();
	}
}

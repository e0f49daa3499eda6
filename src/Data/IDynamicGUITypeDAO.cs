using System.Collections.Generic;
using CalsaVel.Domain;

namespace CalsaVel.Data
{
	/// <summary>
	/// GUITypes back, e.g. CaseCII.aspx
	/// </summary>
	public interface IDynamicGUITypeDAO
	{
		/// <summary>
		/// Loads the DynamicGUIType of the given type.
		/// </summary>
		/// <param name="_type">Yields the DynamicGUIType for the given type.</param>
		/// <returns></returns>
        DynamicGUIType LoadGUITypeByType(string _type);

		/// <summary>
		/// Loads all DynamicGuiTypes of the given Schema and its SubClasses (e.g. WEB, WIN)
		/// </summary>
		/// <param name="_schema">Identifies the GuiTypes of the current Schema.</param>
		/// <returns></returns>
		List<DynamicGUIType> LoadGuiTypesBySchema(string _schema);

		/// <summary>
		/// Returns all types in the system.
		/// </summary>
		/// <returns>all DynamicGUITypes</returns>
		List<DynamicGUIType> LoadAllGuiTypes();
	}
}

using System.Data;
using CalsaVel.Service;

namespace CalsaVel.Data
{
	/// <summary>
	/// Searches change requests together with changes in one result table.
	/// </summary>
	public interface IRfCAndChangeDAO
	{
		/// <summary>
		/// All filters come from the search parameter object.
		/// </summary>
		DataTable SearchRfCAndChange(RfCAndChangeSearchParams _parameters);
		/// <summary>
		/// Gets all relate to release.
		/// </summary>
		/// <returns></returns>
		DataTable GetAllRelateToRelease();
	}
}

namespace CalsaVel.Support
{
	/// <summary>
	/// Supplies a value to be assigned to a search parameter.
	/// </summary>
	public interface ISearchParameter
	{
		/// <summary>
		/// Retrieves a value that can be assigned to a search parameter
		/// </summary>
		/// <returns>an object that can be used as value of a search parameter</returns>
		object GetValue();
	}
}

namespace CalsaVel.Domain
{
	/// <summary>
	/// The lowest and highest SupportLevel.level of a support category; 0 means the category has
	/// no range. Not persistent.
	/// </summary>
	public class SupportLevelRange
	{
		public int MinimumLevel { get; set; }

		public int MaximumLevel { get; set; }
	}
}

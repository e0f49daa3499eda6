namespace CalsaVel.Domain.PersistenceUtils
{
	/// <summary>
	/// Status codes of a ServiceLevelAgreementPosition, stored as int. A new position starts at 0,
	/// ACTIVE; deleting a position only sets DELETED.
	/// </summary>
	public static class ServiceLevelAgreementPositionStatus
	{
		public const int ACTIVE = 0;
		public const int DELETED = 1;
	}
}

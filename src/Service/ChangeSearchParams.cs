namespace CalsaVel.Service
{
    /// <summary>
    /// Search parameters for changes; same filters as RfCAndChangeSearchParams.
    /// </summary>
    public class ChangeSearchParams : RfCAndChangeSearchParams
    {
    }
}

namespace CalsaVel.Service
{
    /// <summary>
    /// Search parameters for requests for change; same filters as RfCAndChangeSearchParams.
    /// </summary>
    public class RequestForChangeSearchParams : RfCAndChangeSearchParams
    {
    }
}

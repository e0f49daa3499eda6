/*
 * Two lowercase keys, "rfc" and "change", that tell an RfC apart from a change.
 */
namespace CalsaVel.Service
{
    public class RfCAndChangeIdentifier
    {
        public const string RfC = "rfc";
        public const string Change = "change";
    }
}

/*
 * Int codes for a send-poll flag: 1 active, 0 inactive, -1 unset.
 */
namespace CalsaVel.Domain
{
    public class CaseSendPollFlag
    {
        public const int SEND_POLL_MAIL_ACTIVE = 1;
        public const int SEND_POLL_MAIL_DEACTIVE = 0;
        public const int SEND_POLL_NOT_SET = -1;
    }
}

/*
 * Short codes for how a user configuration item relates to other data, with the list of all codes
 * and a readable name for each.
 */
namespace CalsaVel.Support
{
    public class UserConfigurationItemRelationType
    {
        public const string NONE = "";
        public const string CONTACT_PERSON = "ASP";
        public const string LOCATION = "POS";

        public static string[] RelationTypes
        {
            get
            {
                // Builds a new array on each call, so changes a caller makes to it don't reach
                // other callers.
                return new[] 		{ 
									NONE,
									CONTACT_PERSON,
									LOCATION
                                };
            }
        }

        public static string GetName(string _type)
        {
            switch (_type)
            {
                // The empty code maps to None; any other unknown code, null included, returns an
                // empty string.
                case NONE:
                    return "None";
                case CONTACT_PERSON:
                    return "ContactPerson";
                case LOCATION:
                    return "Location";
                default:
                    return string.Empty;
            }
        }
    }
}

/*
 * Defines the two menu opening codes, lists them and turns a code into its name.
 */
namespace CalsaVel.Domain
{
    /// <summary>
    /// Domain object for MenuOpeningType.
	/// </summary>
	public class MenuOpeningType
	{
        public const int OnClick = 0;
        public const int OnMouseOver = 1;

        private MenuOpeningType()
		{
		}

        /// <summary>
        /// A new array is built on each access, so changing it does not alter later results.
        /// </summary>
        public static int[] MenuOpeningTypes    
        {
            get
            {
                return new[] { MenuOpeningType.OnClick, MenuOpeningType.OnMouseOver };
            }
        }

        public static string GetName(int _menuOpeningType)
        {
            switch (_menuOpeningType)
            {
                case MenuOpeningType.OnClick:
                    return "OnClick";

                case MenuOpeningType.OnMouseOver:
                    return "OnMouseOver";
                
                // Any other code, such as 2, yields an empty string rather than an error.
                default:
                    return string.Empty;
            }
        }
	}
}

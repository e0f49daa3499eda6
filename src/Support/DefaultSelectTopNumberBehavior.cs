/*
 * Fills in a search's row limit from the global setting when the search still holds -1, which is
 * taken as unset; any other value is left alone.
 */
namespace CalsaVel.Support 
{
    public class DefaultSelectTopNumberBehavior : ISelectTopNumberBehavior
    {
        public IGlobalSettings GlobalSettings { private get; set;}

        public void SetSelectTopNumber( ISearch _search )
        {
            if( _search.SelectTopNumber == -1 )
            {
                _search.SelectTopNumber = GlobalSettings.selectTopNumber;
            }
        }
    }
}

/*
 * Fills an unset (-1) row limit from the global setting, as the default behaviour does, but caps
 * it at MaxValue.
 */
namespace CalsaVel.Support
{
    public class SelectTopMaxNumberBehavior : ISelectTopNumberBehavior
    {
        public IGlobalSettings GlobalSettings { private get; set;}
        
        public int MaxValue { private get; set; }

        public void SetSelectTopNumber( ISearch _search )
        {
            if( _search.SelectTopNumber == -1 )
            {
                // Takes the smaller of the two: a setting of 500 with MaxValue 200 gives 200.
                _search.SelectTopNumber = GlobalSettings.selectTopNumber < MaxValue ? GlobalSettings.selectTopNumber : MaxValue;
            }
        }
    }
}

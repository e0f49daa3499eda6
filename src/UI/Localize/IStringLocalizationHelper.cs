/*
 * Contract that returns a description string looked up by a string key.
 */
using System;
using System.Web.UI.WebControls;

namespace CalsaVel.UI.Localize
{
    public interface IStringLocalizationHelper
    {
        String GetDescription(String _key);
    }
}

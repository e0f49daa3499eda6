/*
 * Enumerates three field kinds: master data, custom attribute and placeholder.
 */
using System.Linq.Expressions;

namespace CalsaVel.Support.Xml
{
    public enum FieldType
    {
        MasterData,
        CustomAttribute,
        PlaceHolder
    }
}

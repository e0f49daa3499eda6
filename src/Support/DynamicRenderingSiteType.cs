/*
 * Declares an empty internal class that has no members or behaviour.
 */
namespace CalsaVel.Support
{
    class DynamicRenderingSiteType
    {
    }
}

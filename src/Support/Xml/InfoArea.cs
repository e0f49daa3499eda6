/*
 * Holds one display area as its XML markup text.
 */
namespace CalsaVel.Support.Xml
{
    public class InfoArea
    {
        public string Content { get; set; }
    }
}

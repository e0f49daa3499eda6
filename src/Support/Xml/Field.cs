/*
 * One parsed edit field or placeholder: its type, visibility, target, mandatory and readonly
 * flags, and the rights it needs.
 */
namespace CalsaVel.Support.Xml
{
    public class Field
    {
        public FieldType Type { get; set; }
        public bool Visible { get; set; }
        public string Target { get; set; }
        public bool Mandantory { get; set; }
        public bool Readonly { get; set; }
        public string EditRight { get; set; }
        public string VisibilityRight { get; set; }
    }
}

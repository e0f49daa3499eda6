/*
 * Pairs a string id with display text for list binding; ValueMember and DisplayMember name the two
 * bound properties.
 */
namespace CalsaVel.UI.Model
{
    public class LocalizedType
    {
        public const string ValueMember = "StringId";
        public const string DisplayMember = "LocalizedText";

        private string id = string.Empty;
        private string localizedText = string.Empty;

        public LocalizedType()
        {
        }

        public LocalizedType(string _stringId, string _localizedText)
        {
            StringId = _stringId;
            LocalizedText = _localizedText;
        }

        public LocalizedType(long _id, string _localizedText) : this(_id.ToString(), _localizedText)
        {
        }

        /// <summary>
        /// Write-only: stores the number as text in the same field that StringId reads.
        /// </summary>
        public int Id { set { id = value.ToString(); } }
        public string StringId { get { return id; } set { id = value; } }
        public string LocalizedText { get { return localizedText; } set { localizedText = value; } }
    }
}

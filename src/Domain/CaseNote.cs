/*
 * Stores a note on a support case together with a one-letter type code, flags for privacy and for
 * delivery to the customer or over a web service, and a send-error marker. A new note defaults to
 * the comment type, and every flag starts false.
 */
using System;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
    /// <summary>
    /// CalsaVelNotes.
    /// </summary>
    [Serializable]
    [PersistentClass("tbCaseNote", "tbCaseNote_ID")]
    public class CaseNote : Persistent
    {
        /// <summary>
        /// Single-letter codes for the type property. They are stored as plain text, so if a letter
        /// changed it would no longer match notes already saved with the old one.
        /// </summary>
        public const string DISCRIMINATOR_COMMENT = "C";
        public const string DISCRIMINATOR_REJECTREASON = "R";
        public const string DISCRIMINATOR_SAP_COMMENT = "E";

        private string _boCaseNoteId = string.Empty;
        /// <summary>
        /// Getter/Setter
        /// </summary>
        [PersistentProperty("boCaseNoteId")]
        public string boCaseNoteId
        {
            get { return _boCaseNoteId; }
            set { _boCaseNoteId = value; }
        }

        /// <summary>
        /// Remains DateTime.MinValue until a caller assigns the creation time.
        /// </summary>
        private DateTime _dateCreated = DateTime.MinValue;
        /// <summary>
        /// Getter/Setter
        /// </summary>
        [PersistentProperty("dateCreated")]
        public DateTime dateCreated
        {
            get { return _dateCreated; }
            set { _dateCreated = value; }
        }

        private string _noteText = string.Empty;
        /// <summary>
        /// Getter/Setter
        /// </summary>
        [PersistentProperty("noteText")]
        public string noteText
        {
            get { return _noteText; }
            set { _noteText = value; }
        }

        /// <summary>
        /// isPrivate, sendToCustomer and sendOverWebService are independent flags, and this class
        /// does not combine or cross-check them.
        /// </summary>
        private bool _isPrivate;
        /// <summary>
        /// Getter/Setter
        /// </summary>
        [PersistentProperty("isPrivate")]
        public bool isPrivate
        {
            get { return _isPrivate; }
            set { _isPrivate = value; }
        }

        private bool _sendToCustomer;
        /// <summary>
        /// Getter/Setter
        /// </summary>
        [PersistentProperty("sendToCustomer")]
        public bool sendToCustomer
        {
            get { return _sendToCustomer; }
            set { _sendToCustomer = value; }
        }

        private bool _sendOverWebService;
        /// <summary>
        /// Getter/Setter
        /// </summary>
        [PersistentProperty("sendOverWebService")]
        public bool sendOverWebService
        {
            get { return _sendOverWebService; }
            set { _sendOverWebService = value; }
        }

        /// <summary>
        /// A stored flag that starts false; nothing in this class sets it.
        /// </summary>
        private bool _sendError;
        /// <summary>
        /// Getter/Setter
        /// </summary>
        [PersistentProperty("sendError")]
        public bool sendError
        {
            get { return _sendError; }
            set { _sendError = value; }
        }
        
        /// <summary>
        /// Starts as DISCRIMINATOR_COMMENT, so a note created without a type is stored as a
        /// comment; the setter accepts any string, not just the three codes above.
        /// </summary>
        private string _type = DISCRIMINATOR_COMMENT;
        /// <summary>
        /// Getter/Setter
        /// </summary>
        [PersistentProperty("type")]
        public virtual string type
        {
            get { return _type; }
            set { _type = value; }
        }
        
        /// <summary>
        /// The case and author references start null and are stored as foreign-key columns.
        /// </summary>
        private Case _supportCase;
        /// <summary>
        /// Getter/Setter
        /// </summary>
        [PersistentProperty("tbSupportCase_ID", Type = PersistentProperty.FK)]
        public virtual Case supportCase
        {
            get { return _supportCase; }
            set { _supportCase = value; }
        }

        private User _user;
        /// <summary>
        /// Getter/Setter
        /// </summary>
        [PersistentProperty("tbUser_ID", Type = PersistentProperty.FK)]
        public virtual User user
        {
            get { return _user; }
            set { _user = value; }
        }
    }
}

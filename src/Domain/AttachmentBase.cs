/*
 * Abstract base for attachment records: it holds the file's content bytes, name, title, size,
 * content type, creation date, flags and owning user, and implements IAttachment. Each persisted
 * property carries a PersistentProperty attribute naming its column, and the user link is marked
 * as a foreign key, while Attachment, the subclass shown, supplies the table. A second constructor
 * fills a new instance from any IAttachment.
 */
using System;
using CalsaVel.Core;
using CalsaVel.Domain.PersistenceSupport;
using CalsaVel.Support;

namespace CalsaVel.Domain
{
    [Serializable]
    public abstract class AttachmentBase : Persistent, IAttachment
    {
        /// <summary>
        /// Strings start empty, the date at DateTime.MinValue and content as a zero-length array,
        /// so a fresh instance has no null in these fields; only _user starts null.
        /// </summary>
        private string _boAttachmentId = string.Empty;
        private DateTime _dateCreated = DateTime.MinValue;
        private string _title = string.Empty;
        private string _filename = string.Empty;
        private long _size = 0;
        private string _contentType = string.Empty;
        private byte[] _content = new byte[0];
        private bool _isPrivate = false;
        private bool _isInFileSystem = false;
        private User _user;


        protected AttachmentBase() { }

        /// <summary>
        /// Copies content, contentType, size, dateCreated, boAttachmentId and filename from the
        /// source; title is taken from the source's filename, not its title, and isPrivate,
        /// isInFileSystem, user, ContentId and EmbedContent keep their defaults. A null argument
        /// throws NullReferenceException on the first read.
        /// </summary>
        protected AttachmentBase(IAttachment _attachmentData)
        {
            content = _attachmentData.content;
            contentType = _attachmentData.contentType;
            size = _attachmentData.size;
            dateCreated = _attachmentData.dateCreated;
            boAttachmentId = _attachmentData.boAttachmentId;
            filename = _attachmentData.filename;
            title = _attachmentData.filename;
        }

        [PersistentProperty("boAttachmentId")]
        public string boAttachmentId
        {
            get { return _boAttachmentId; }
            set { _boAttachmentId = value; }
        }
        [PersistentProperty("dateCreated")]
        public DateTime dateCreated
        {
            get { return _dateCreated; }
            set { _dateCreated = value; }
        }
        [PersistentProperty("title")]
        public string title
        {
            get { return _title; }
            set { _title = value; }
        }
        [PersistentProperty("filename")]
        public string filename
        {
            get { return _filename; }
            set { _filename = value; }
        }
        [PersistentProperty("size")]
        public long size
        {
            get { return _size; }
            set { _size = value; }
        }

        /// <summary>
        /// These two properties carry no PersistentProperty attribute, unlike every other property
        /// in this class.
        /// </summary>
        public virtual string ContentId { get; set; }
        public bool EmbedContent { get; set; }

        [PersistentProperty("contentType")]
        public string contentType
        {
            get { return _contentType; }
            set { _contentType = value; }
        }
        [PersistentProperty("content")]
        public byte[] content
        {
            get { return _content; }
            set { _content = value; }
        }
        [PersistentProperty("isPrivate")]
        public bool isPrivate 
        {
            get { return _isPrivate; }
            set { _isPrivate = value; }
        }
        [PersistentProperty("isInFileSystem")]
        public bool isInFileSystem
        {
            get { return _isInFileSystem; }
            set { _isInFileSystem = value; }
        }
        [PersistentProperty("tbUser_ID", Type = PersistentProperty.FK)]
        public virtual User user
        {
            get { return _user; }
            set { _user = value; }
        }
    }
}

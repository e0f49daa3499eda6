/*
 * Holds the data of one attachment as plain read/write properties behind IAttachment, with no
 * logic beyond storing values. Fields start as DateTime.MinValue, empty strings, an empty byte
 * array and a size of zero, so a new instance returns no null until a caller sets one.
 */
using System;
using CalsaVel.Domain.Files;
using CalsaVel.Support;
using System.Web;
using log4net;

public class PDFAttachment : IAttachment
{
    #region IAttachment Members

    private DateTime _dateCreated = DateTime.MinValue;
    public DateTime dateCreated
    {
        get
        {
            return _dateCreated;
        }
        set
        {
            _dateCreated = value;
        }
    }
    private string _filename = string.Empty;
    public string filename
    {
        get
        {
            return _filename;
        }
        set
        {
            _filename = value;
        }
    }
    /// <summary>
    /// size is kept apart from content; setting content does not update it, so callers set both.
    /// </summary>
    private long _size;
    public long size
    {
        get
        {
            return _size;
        }
        set
        {
            _size = value;
        }
    }
    private string _contentType = string.Empty;
    public string contentType
    {
        get
        {
            return _contentType;
        }
        set
        {
            _contentType = value;
        }
    }
    private byte[] _content = new byte[0];
    public byte[] content
    {
        get
        {
            return _content;
        }
        set
        {
            _content = value;
        }
    }
    private string _boAttachmentId = string.Empty;
    public string boAttachmentId
    {
        get
        {
            return _boAttachmentId;
        }
        set
        {
            _boAttachmentId = value;
        }
    }
    #endregion
}

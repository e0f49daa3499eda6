/*
 * Moves case attachments into service calls. It lists the attachments of the case linked to a
 * service call, hiding private ones from users who lack a given role. It also copies a chosen case
 * attachment into a new attachment, saved under the service call's attachment header.
 */
using System.Collections.Generic;

namespace CalsaVel.Service.DefaultImplementation
{
  using System;
  using System.Linq;
  using Domain;
  using log4net;

  public class ServiceCallAttachmentManager : IServiceCallAttachmentManager
  {
    public IUserContextManager UserContextManager { private get; set; }
    
    public IAttachmentManager AttachmentManager { private get; set; }

    public ICaseAttachmentManager CaseAttachmentManager { private get; set; }

    public IServiceCallManager ServiceCallManager { private get; set; }

    public Attachment CreateAttachmentFromCaseAttachment(long _attachmentId, ServiceCall _serviceCall)
    {
      var caseAttachment = this.CaseAttachmentManager.GetCaseAttachmentById(_attachmentId);
      return this.CreateAttachmentFromCaseAttachment(caseAttachment, _serviceCall.ServiceCallAttachmentHeader);
    }

    public IList<CaseAttachment> GetCaseAttachmentByServiceCall(ServiceCall _call)
    {
      Case call = this.ServiceCallManager.GetRelatedSupportCase(_call);
      var result = this.CaseAttachmentManager.GetCaseAttachmentsByCase(call);
      // Casts each element, so an element that is not a CaseAttachment throws
      // InvalidCastException.
      IList<CaseAttachment> actual = result.Cast<CaseAttachment>().ToList();

      // Users without this role see only attachments whose isPrivate flag is false. Users with the
      // role get the full list.
      if (!this.UserContextManager.CurrentPrincipal.IsInRole("ServiceCall.Attachment.Incident.TakeOver.Private"))
      {
        actual = actual.Where(filteredAttachment => !filteredAttachment.isPrivate).ToList();
      }

      return actual;
    }

    /// <summary>
    /// Creates attachment from case attachment
    /// </summary>
    public Attachment CreateAttachmentFromCaseAttachment(CaseAttachment _caseAttachment, AttachmentHeader _header)
    {
      // Content, metadata and the private flag are copied from the case attachment. The creation
      // time is set to the current UTC time, the user to the current user, and boAttachmentId to
      // an empty string. The attachment is saved before it is returned, so callers receive the
      // object that was handed to SaveAttachment.
      Attachment newAttachment = new Attachment();
      newAttachment.content = _caseAttachment.content;
      newAttachment.ContentId = _caseAttachment.ContentId;
      newAttachment.contentType = _caseAttachment.contentType;
      newAttachment.EmbedContent = _caseAttachment.EmbedContent;
      newAttachment.filename = _caseAttachment.filename;
      newAttachment.isInFileSystem = _caseAttachment.isInFileSystem;
      newAttachment.isPrivate = _caseAttachment.isPrivate;
      newAttachment.size = _caseAttachment.size;
      newAttachment.title = _caseAttachment.title;
      newAttachment.dateCreated = DateTime.UtcNow;
      newAttachment.user = this.UserContextManager.CurrentUser;
      newAttachment.AttachmentHeader = _header;
      newAttachment.boAttachmentId = string.Empty;

      this.AttachmentManager.SaveAttachment(newAttachment);
      return newAttachment;
    }
  }
}

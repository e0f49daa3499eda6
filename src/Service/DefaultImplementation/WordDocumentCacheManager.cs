/*
 * Handles Word documents held temporarily in a cache table through the DAO. It loads and saves
 * them, and removes entries relative to a lifetime cutoff. It can also turn a cached document into
 * a case attachment on a "SupportCase" or "Problem" business object, then drop the cache entry.
 * ActivateAttachment reports every failure as false plus a log entry rather than throwing.
 */
using System;
using CalsaVel.ApplicationLog;
using CalsaVel.Data.Persistence;
using CalsaVel.Domain;
using log4net;
using Spring.Dao;

namespace CalsaVel.Service.DefaultImplementation {
    public class WordDocumentCacheManager : IWordDocumentCacheManager {
        private readonly ILog log = LogManager.GetLogger(typeof(WordDocumentCacheManager));

        private IWordDocumentCacheDAO wordDocumentCacheDAO;

        private ICaseManager caseManager;

        private ICaseAttachmentManager caseAttachmentManager;

        public IWordDocumentCacheDAO WordDocumentCacheDAO { set { wordDocumentCacheDAO = value; } }

        public ICaseManager CaseManager { set { caseManager = value; } }

        public ICaseAttachmentManager CaseAttachmentManager { set { caseAttachmentManager = value; } }

        public WordDocumentCache GetCachedWordDocumentById(long _id) {
            return wordDocumentCacheDAO.LoadCachedDocumentById(_id);
        }

        public void SaveDocument(WordDocumentCache _wordDocumentCache) {
            wordDocumentCacheDAO.SaveDocument(_wordDocumentCache);
        }

        public void DeleteCachedDocuments(long _lifetime) {
            //Lifetime gibt die Lebensdauer als Anzahl der Millisekunden an. Z.B. 10 Sekunden = 10 000 
            DateTime lifetime = DateTime.UtcNow.AddMilliseconds(-_lifetime);
            wordDocumentCacheDAO.DeleteCachedDocuments(lifetime);
        }

        public bool ActivateAttachment(long _id, string _ownerClass, long _businessObjectId, User _currentUser) {
            log.DebugFormat("Try to activate cached attachment with ID: \"{0}\", OwnerClass: \"{1}\" and business object ID  \"{2}\"",
               _id, _ownerClass, _businessObjectId);
            // Id 0 is rejected before the owner class is even checked.
            if (_businessObjectId == 0) {
                log.ErrorFormat("BusinessObjectId is not valid. ID: \"{0}\"", _businessObjectId);
                return false;
            } else if (OwnerClass.IsKnownOwnerClass(_ownerClass)) {
                WordDocumentCache wordDocumentCache;
                try {
                    // A load failure of any kind ends the call with false, so the switch below
                    // never sees an unloaded document.
                    wordDocumentCache = wordDocumentCacheDAO.LoadCachedDocumentById(_id);
                } catch (Exception thrown) {
                    this.log.ErrorFormat("Could not load cached attachment with id: \"{0}\" {1}", _id, thrown);
                    return false;
                }
                try {
                    // Jede BO hat eigene Tabelle, deshalb gesondert behandeln
                    switch (_ownerClass) {
                        case "SupportCase":
                            this.CreateCaseAttachment(wordDocumentCache, _businessObjectId, _currentUser);
                            break;
                        case "Problem":
                            this.CreateCaseAttachment(wordDocumentCache, _businessObjectId, _currentUser);
                            break;
                        default:
                            throw new NotImplementedException("Saving for OwnerClass " + _ownerClass + " not implemented");
                    }

                    // The cache entry is deleted only after the attachment was saved. If anything
                    // above throws, the cached document stays in place.
                    wordDocumentCacheDAO.DeleteDocument(wordDocumentCache);
                    return true;
                }
                catch (Exception exception) {
                        log.Error("Error while processing attachment " + exception);
                    return false;
                }
            } else {
                log.ErrorFormat("Delivered OwnerClass \"{0}\" is not valid", _ownerClass);
                return false;
            }
        }

        /// <summary>
        /// Copies content, content type, creation date, filename and size from the cache entry. It
        /// sets an empty boAttachmentId and records the given user as the attachment's user.
        /// </summary>
        private void CreateCaseAttachment(WordDocumentCache _wordDocumentCache, long _businessObjectId, User _currentUser) {
            CaseAttachment caseAttachment = new CaseAttachment();
            caseAttachment.boAttachmentId = string.Empty;
            caseAttachment.content = _wordDocumentCache.Content;
            caseAttachment.contentType = _wordDocumentCache.ContentType;
            caseAttachment.dateCreated = _wordDocumentCache.DateCreated;
            caseAttachment.filename = _wordDocumentCache.Filename;
            caseAttachment.size = _wordDocumentCache.Size;
            caseAttachment.user = _currentUser;
            // The case is looked up by the business object id, so the same path serves both owner
            // classes.
            Case caseObject = caseManager.GetCaseById(_businessObjectId);
            caseAttachment.supportCase = caseObject;
            caseAttachmentManager.SaveCaseAttachment(caseAttachment);
        }
    }
}

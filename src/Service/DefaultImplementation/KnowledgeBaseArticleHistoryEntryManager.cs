/*
 * Writes audit history entries for knowledge base articles on creation, on a status change and on
 * a deleted attachment. Each entry is built by a shared helper that records the acting user, an
 * optional substitute user, the article and a UTC timestamp. Every entry carries a field key
 * naming the event and, where relevant, change text. A separate save path fills an empty fallback
 * text from the change text. Both collaborators are property-injected.
 */
using System;

using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Support;

namespace CalsaVel.Service.DefaultImplementation
{
   /// <summary>
   /// Summary description for KnowledgeBaseArticleHistoryEntryManager.
   /// </summary>
   public class KnowledgeBaseArticleHistoryEntryManager : IKnowledgeBaseArticleHistoryEntryManager
   {
      public IKnowledgeBaseArticleHistoryEntryDAO KnowledgeBaseArticleHistoryEntryDAO
      {
         set { knowledgeBaseArticleHistoryEntryDAO = value; }
      }

      public IUserContextManager UserContextManager
      {
         set { userContextManager = value; }
      }


      public void SaveKnowledgeBaseArticleHistoryEntry(KnowledgeBaseArticleHistoryEntry _knowledgeBaseArticleHistoryEntry)
      {
         // An empty fallback is replaced with the change text so that changeTextFallback always
         // has a value after this save; a non-empty fallback is kept.
         if (_knowledgeBaseArticleHistoryEntry.changeTextFallback.Equals(String.Empty))
            _knowledgeBaseArticleHistoryEntry.changeTextFallback = _knowledgeBaseArticleHistoryEntry.changeText;

         knowledgeBaseArticleHistoryEntryDAO.Save(_knowledgeBaseArticleHistoryEntry);
      }


      public void CreateHistoryEntryOnKnowledgeBaseArticleCreated(KnowledgeBaseArticle _knowlesgeBaseArticle)
      {
         KnowledgeBaseArticleHistoryEntry historyEntry = CreateKnowledgeBaseArticleHistoryEntryFromKnowledgeBaseArticle(_knowlesgeBaseArticle);
         // The field holds a key naming the event; creation entries carry no change text.
         historyEntry.field = "KnowledgeBaseArticleHistoryEntry.Created";
         historyEntry.dateCreated = DateTime.UtcNow;

         knowledgeBaseArticleHistoryEntryDAO.Save(historyEntry);
      }

      public void CreateHistoryEntryOnStatusChanged(KnowledgeBaseArticle _knowledgeBaseArticle)
      {
         KnowledgeBaseArticleHistoryEntry historyEntry = CreateKnowledgeBaseArticleHistoryEntryFromKnowledgeBaseArticle(_knowledgeBaseArticle);
         historyEntry.field = "KnowledgeBaseArticleHistoryEntry.KBA.Status.Changed";
         // changeText stores the numeric status as a string (a status value of 2 is stored as
         // "2"), while the fallback holds the name from KnowledgeBaseArticleStatus.GetName.
         historyEntry.changeText = Convert.ToString(_knowledgeBaseArticle.status);
         historyEntry.changeTextFallback = KnowledgeBaseArticleStatus.GetName(_knowledgeBaseArticle.status);

         knowledgeBaseArticleHistoryEntryDAO.Save(historyEntry);
      }

      /// <summary>
      /// Create not persistent history entry object from a knowledge base article with user information
      /// </summary>
      /// <param name="_knowledgeBaseArticle">Knowledge Base article</param>
      /// <returns></returns>
      private KnowledgeBaseArticleHistoryEntry CreateKnowledgeBaseArticleHistoryEntryFromKnowledgeBaseArticle(KnowledgeBaseArticle _knowledgeBaseArticle)
      {
         // Starts a new entry that is not yet saved; each public Create method sets its own field
         // and change text on it and then saves it.
         KnowledgeBaseArticleHistoryEntry historyEntry = new KnowledgeBaseArticleHistoryEntry();
         try
         {
            // If the context has no current user and throws UserNotFoundException, the article's
            // own user is used instead; any other exception propagates.
            historyEntry.user = userContextManager.CurrentUser;
         }
         catch (UserNotFoundException)
         {
            historyEntry.user = _knowledgeBaseArticle.user;
         }
         // A substitute user is recorded only when an OriginalUser exists and its Id differs from
         // the Id of the user chosen for the entry.
         if (userContextManager.OriginalUser != null && userContextManager.OriginalUser.Id != historyEntry.user.Id)
         {
            historyEntry.substituteUser = userContextManager.OriginalUser;
         }

         historyEntry.knowledgeBaseArticle = _knowledgeBaseArticle;
         historyEntry.dateCreated = DateTime.UtcNow;

         return historyEntry;
      }

      public void CreateHistoryEntryOnKnowledgeBaseAttachmentDeleted(KnowledgeBaseAttachment _knowledgeBaseAttachment)
      {
         KnowledgeBaseArticleHistoryEntry historyEntry = CreateKnowledgeBaseArticleHistoryEntryFromKnowledgeBaseArticle(_knowledgeBaseAttachment.knowledgeBaseArticle);
         historyEntry.field = "KnowledgeBaseArticleHistoryEntry.Attachment.Deleted";
         // The attachment's filename becomes the change text, and the entry is attached to the
         // attachment's parent article rather than to the attachment itself.
         historyEntry.changeText = _knowledgeBaseAttachment.filename;

         knowledgeBaseArticleHistoryEntryDAO.Save(historyEntry);
      }

      private IKnowledgeBaseArticleHistoryEntryDAO knowledgeBaseArticleHistoryEntryDAO;
      private IUserContextManager userContextManager;
   }
}

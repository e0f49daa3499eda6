/*
 * Wraps a change-template data accessor. It loads templates by numeric Id or by their string key,
 * saves and deletes them, and lists a category's templates restricted to the mandator of the
 * current user's active role. All three collaborators are property-injected and must be set before
 * use.
 */
using System;
using System.Collections;

using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Service.DefaultImplementation
{
    /// <summary>
    /// Summary description for ChangeTemplateManager.
    /// </summary>
    public class ChangeTemplateManager : IChangeTemplateManager
   {
      private IChangeTemplateDAO changeTemplateDAO;

      public IUserContextManager UserContextManager { get; set; }
      public IChangeTemplateDAO ChangeTemplateDAO { set { changeTemplateDAO = value; } }
      public IChangeCategoryManager ChangeCategoryManager { get; set; }

      public ChangeTemplate GetChangeTemplateById(Int64 _Id)
      {
         return changeTemplateDAO.LoadChangeTemplateById(_Id);
      }

      public ChangeTemplate GetChangeTemplateByBoChangeTemplateID(String _boChangeTemplateID)
      {
         return changeTemplateDAO.LoadChangeTemplateByBoChangeTemplateID(_boChangeTemplateID);
      }

      /// <summary>
      /// Gets the category that the category manager returns from getChangeCategory0 and lists its
      /// templates, so the result has the same mandator filter as GetChangeTemplatesOfCategory.
      /// </summary>
      public IList GetChangeTemplatesOfCategory0()
      {
         ChangeCategory hardcodedCategory = ChangeCategoryManager.getChangeCategory0();
         return GetChangeTemplatesOfCategory(hardcodedCategory);
      }

      public IList GetChangeTemplatesOfCategory(ChangeCategory _category)
      {
         // Needs a current user with an active role; the mandator is read from that role on every
         // call, not cached.
         Mandator mandatorToUse = UserContextManager.CurrentUser.currentRole.mandator;
         return changeTemplateDAO.LoadChangeTemplatesOfCategoryByMandator(_category, mandatorToUse);
      }
      public void DeleteChangeTemplate(ChangeTemplate _changeTemplate)
      {
         changeTemplateDAO.Delete(_changeTemplate);
      }

      public void SaveChangeTemplate(ChangeTemplate _changeTemplate)
      {
         changeTemplateDAO.Save(_changeTemplate);
      }
   }
}

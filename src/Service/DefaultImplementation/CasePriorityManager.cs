using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;

using CalsaVel.Data;
using CalsaVel.Support;
using CalsaVel.Domain;
using CalsaVel.Core.Support;

using Converter = System.Converter<CalsaVel.Domain.SupportCaseConfigurationItem, CalsaVel.Domain.ConfigurationItem>;

namespace CalsaVel.Service.DefaultImplementation {
   /// <summary>
   /// Implementation of all tasks related to case priorities and descriptions
   /// </summary>
   public class CasePriorityManager : ICasePriorityManager, IDescriptionManager {
      /// <summary>
      /// Data accessor for CasePriority objects
      /// </summary>
      protected ICasePriorityDAO casePriorityDAO;
      /// <summary>
      /// Notifier for description changes
      /// </summary>
      private IDescriptionChangedAware descriptionChangedAware;

      /// <summary>
      /// Setting Property for CasePriorityDao-Object
      /// initialized by Spring.net
      /// </summary>
      public ICasePriorityDAO CasePriorityDAO {
         set { casePriorityDAO = value; }
      }

      /// <summary>
      /// Setting Property for DescriptionChangedAware object
      /// </summary>
      /// <remarks>
      /// This property is initialized by Spring.net following the BackgroundTaskHostedDescriptionManager-Pattern
      /// </remarks>
      public IDescriptionChangedAware DescriptionChangedAware {
         set { descriptionChangedAware = value; }
      }

      public IServiceLevelAgreementManager ServiceLevelAgreementManager { get; set; }


      /// <summary>
      /// Save (persist) CasePriority and its Description-objects
      /// </summary>
      /// <param name="_priority">CasePriority-object to be persisted</param>
      /// <param name="_description">Description-object, related to _priority and the current locale, to be persisted</param>
      /// <remarks>
      /// Executes transactional for both data-objects!
      /// </remarks>
      [Spring.Transaction.Interceptor.TransactionAttribute()]
      public void SavePriorityAndDescription(CasePriority _priority, Description _description) {
         SavePriority(_priority);
         SavePriorityDescription(_description, _priority, true);
      }

      /// <summary>
      /// Save (persist) CasePriority object
      /// </summary>
      /// <param name="_priority">CasePriority-object to be persisted</param>
      private void SavePriority(CasePriority _priority) {
         // Clearing the flag on the whole group first keeps at most one default priority per
         // group.
         if (_priority.isDefault) {
            casePriorityDAO.RemoveDefaultPriorityFlagFromAllPrioritiesOfGroup(_priority.priorityGroup);
         }
         casePriorityDAO.SavePriority(_priority);
      }

      /// <summary>
      /// Save (persist) Description and Description/Priority mapping information
      /// </summary>
      /// <param name="_description">Description-object to be persisted</param>
      /// <param name="_priority">CasePriority-object</param>
      /// <param name="_refreshDescriptionCache">Inform Cache to refresh Descriptions</param>
      private void SavePriorityDescription(Description _description, CasePriority _priority, Boolean _refreshDescriptionCache) {
         // Only a description not yet persisted gets a mapping row, so saving an existing one does
         // not add a duplicate link.
         Boolean isMappingInformationAvailable = !_description.isPersistent();
         casePriorityDAO.SavePriorityDescription(_description);

         if (isMappingInformationAvailable) {
            casePriorityDAO.SavePriorityDescriptionMapping(_priority, _description);
         }

         // The refresh is skipped when no notifier is injected, as it is optional.
         if (_refreshDescriptionCache && descriptionChangedAware != null) {
            descriptionChangedAware.OnDescriptionRefreshRequired(this);
         }
      }

      /// <summary>
      /// Delete CasePriority object and its related data
      /// </summary>
      /// <param name="_casePriority">CasePriority-object to be deleted</param>
      [Spring.Transaction.Interceptor.TransactionAttribute()]
      public void DeleteCasePriority(CasePriority _casePriority) {
         // Mappings are removed before the descriptions and the priority so no mapping points at a
         // deleted row.
         IList descriptions = casePriorityDAO.LoadCasePriorityDescriptions(_casePriority);

         if (descriptions.Count > 0) {
            casePriorityDAO.DeleteCasePriorityDescriptionMapping(_casePriority);
            casePriorityDAO.DeleteCasePriorityDescriptions(descriptions);
         }

         casePriorityDAO.DeleteCasePriority(_casePriority);

         if (descriptionChangedAware != null) { descriptionChangedAware.OnDescriptionRefreshRequired(this); }
      }

      /// <summary>
      /// Get sort value SPAN for a new priority 
      /// </summary>
      /// <param name="_priorityGroup">CasePriorityGroup-object</param>
      /// <returns>Sort value</returns>
      public Int32 GetSortValueForNewPriority(CasePriorityGroup _priorityGroup) {
         Int32 sortValue;
         Int32 maxSortValue = 0;

         // An empty group gives no maximum, so the first priority gets sort value 1.
         try {
            maxSortValue = casePriorityDAO.LoadMaxSortValueOfPriorityGroup(_priorityGroup);
         } catch (Spring.Dao.EmptyResultDataAccessException) { }

         sortValue = maxSortValue + 1;

         return sortValue;
      }

      /// <summary>
      /// Get all CasePriorities for the given group and localized description
      /// </summary>
      /// <returns>IList containing CasePriority-objects</returns>
      /// <param name="_priorityGroup">CasePriorityGroup-object</param>
      /// <param name="_descriptionLocale">locale for CasePriority description</param>
      public DataTable SearchCasePrioritiesByGroup(CasePriorityGroup _priorityGroup, Locale _descriptionLocale, String _sortColumn, String _sortDirection) {
         return casePriorityDAO.LoadCasePrioritiesByGroup(_priorityGroup.Id, _descriptionLocale.Id, _sortColumn, _sortDirection);
      }

      /// <summary>
      /// Get CasePriority object by ID
      /// </summary>
      /// <param name="_id">CasePriority ID</param>
      /// <returns>CasePriority object</returns>
      public CasePriority GetCasePriorityById(Int64 _id) {
         return casePriorityDAO.LoadById(_id);
      }

      /// <summary>
      /// Get list of CasePriorities by priority group and sorted by sort value
      /// </summary>
      /// <param name="_priorityGroup">CasePriorityGroup-Object</param>
      /// <returns>List of CasePriorities</returns>
      public List<CasePriority> GetCasePrioritiesByPriorityGroupAndOrderBySortValue(CasePriorityGroup _priorityGroup) {
         return GetCasePrioritiesExceptProvidedByPriorityGroupAndOrderBySortValue(null, _priorityGroup);
      }

      /// <summary>
      /// Get list of CasePriorities by priority group and sorted by sort value but without the selected priority
      /// </summary>
      /// <param name="_casePriority">CasePriority that should not be included in the result list</param>
      /// <param name="_priorityGroup">CasePriorityGroup-Object</param>
      /// <returns>List of CasePriorities</returns>
      public List<CasePriority> GetCasePrioritiesExceptProvidedByPriorityGroupAndOrderBySortValue(CasePriority _casePriority, CasePriorityGroup _priorityGroup) {
         IList all = casePriorityDAO.LoadCasePrioritiesExceptProvidedByPriorityGroupAndOrderBySortValue(_casePriority, _priorityGroup);
         List<CasePriority> genList = new List<CasePriority>(new ListAdapterCollection<CasePriority>(all));

         return genList;
      }

      /// <summary>
      /// Get all hard coded and user definded descriptions hashed by Locale-Priority manping
      /// </summary>
      /// <returns>Hahstable of all Priority descriptions</returns>
      public Hashtable GetAllDescriptions() {
         // Keys are "localeId-priorityId" for user descriptions and "DEFAULT-priorityId" for the
         // stored business id. Hashtable.Add throws on a duplicate key, so the data must hold one
         // description per locale and priority.
         Hashtable descriptionTable = new Hashtable();
         DataTable descriptions = casePriorityDAO.LoadAllCasePriorityDescriptions();

         for (Int32 i = 0; i < descriptions.Rows.Count; i++) {
            String tableKey = descriptions.Rows[i]["boLocaleId"] + "-" + descriptions.Rows[i]["tbPriority_ID"];
            descriptionTable.Add(tableKey, descriptions.Rows[i]["description"]);
         }

         IList priorities = casePriorityDAO.LoadAllCasePriorities();
         foreach (CasePriority priority in priorities) {
            String key = "DEFAULT-" + priority.Id;
            descriptionTable.Add(key, priority.boPriorityId);
         }

         return descriptionTable;
      }
      /// <summary>
      /// Get localized description of a CasePriority object
      /// </summary>
      /// <param name="_casePriority">CasePriority-object</param>
      /// <param name="_locale">Locale object</param>
      /// <returns>Description object</returns>
      public Description GetCasePriorityDescription(CasePriority _casePriority, Locale _locale) {
         return casePriorityDAO.LoadCasePriorityDescription(_casePriority, _locale);
      }

      /// <summary>
      /// Validate that a priority name should be unique for priorities of same priority group
      /// </summary>
      /// <param name="_priorityName">Priority name to be checked</param>
      /// <param name="_tbPriorityID">Priority ID</param>
      /// <param name="_tbPriorityGroupID">Priority group ID</param>
      /// <returns>True or False based on validation</returns>
      public bool ValidatePriorityNameToBeUniqueForPriorityOfGroup(String _priorityName, Int64 _tbPriorityID, Int64 _tbPriorityGroupID) {

         Int32 count = casePriorityDAO.LoadPriorityCountWithSamePriorityName(_priorityName, _tbPriorityID, _tbPriorityGroupID);
         return count == 0;

      }

      /// <summary>
      /// The clone is saved before its descriptions so they can be mapped to it; the refresh is
      /// sent once at the end, not per description.
      /// </summary>
      public CasePriority CopyPriority(CasePriority _priorityToCopy, CasePriorityGroup _priorityGroupForNewPriority) {
         CasePriority newPriority = (CasePriority)_priorityToCopy.TransientClone();
         newPriority.priorityGroup = _priorityGroupForNewPriority;

         SavePriority(newPriority);


         IList descriptions = casePriorityDAO.LoadCasePriorityDescriptions(_priorityToCopy);
         foreach (Description currentDescriptionToCopy in descriptions) {
            Description newDescription = (Description)currentDescriptionToCopy.TransientClone();
            this.SavePriorityDescription(newDescription, newPriority, false);
         }

         if (this.descriptionChangedAware != null) {
            this.descriptionChangedAware.OnDescriptionRefreshRequired(this);
         }

			return newPriority;
      }

      /// <summary>
      /// I chose a 3 step approach for calculating the NEW priorities and general information:
      /// 1. Process the different mechanisms. Select the preferred things. eg. 
      ///    for group of SLA Positions use highest priority
      ///    for Category use lowest (for now one category at a time)
      ///    for itil priorities calculate the priority from the itil items
      /// 2. Set the selected priority if not chosen by user
      /// 3. Return everything basically as is for display purposes
      /// </summary>
      public virtual PriorityWorkflowResult GetCasePriorities(PriorityWorkflowParameters _priorityParams) {
          PriorityWorkflowResult result = new PriorityWorkflowResult();
          result.SelectedPriority = _priorityParams.SelectedPriority;
          
          ProcessSlaPrioritySettings(_priorityParams, result);
          ProcessCategoryPrioritySettings(_priorityParams, result);
          ProcessITILPrioritySettings(_priorityParams, result);
          ProcessSelectedPrioritySettings(_priorityParams, result);
          return result;
      }

      protected virtual void ProcessSelectedPrioritySettings(PriorityWorkflowParameters _priorityParams, PriorityWorkflowResult _priorityResult) {
          // select default if selection is empty or we force default
          if (_priorityResult.SelectedPriority == null || !_priorityParams.KeepSelectedPriority) {
              _priorityResult.SelectedPriority = _priorityResult.DefaultPriority;
          }
          // if preselected is not in our list then do smth.
          else if (!_priorityResult.CasePriorities.Contains(_priorityResult.SelectedPriority)) {
              if (!_priorityParams.KeepInvalidSelectedPriority) {
                  _priorityResult.SelectedPriority = _priorityResult.DefaultPriority;
              }
              else {
                  // keep the selection and add it to the prirorities list
                  _priorityResult.CasePriorities.Add(_priorityResult.SelectedPriority);
              }
          }

          // should ALWAYS! be the last thing
          if (_priorityParams.DoFallbackForEmptyDefaultPriority && _priorityResult.SelectedPriority == null) {
              if (_priorityResult.CasePriorities != null && _priorityResult.CasePriorities.Count > 0) {
                  _priorityResult.SelectedPriority = _priorityResult.CasePriorities[0];
              }
              else {
                  throw new Exception("No Priority available");
              }
          }
      }

      protected virtual void ProcessCategoryPrioritySettings(PriorityWorkflowParameters _priorityParams, PriorityWorkflowResult _priorityResult) {

          // Skipped when an SLA position with a priority group was found, as that clears
          // EnableCategoryPriorities.
          if (_priorityParams.EnableCategoryPriorities && _priorityParams.Case.supportCategory != null) {
              // This is the Category Behaviour
              CasePriorityGroup priorityGroupToUse = _priorityParams.Case.supportCategory.priorityGroup;
              List<CalsaVel.Domain.CasePriority> prios = this.GetCasePrioritiesByPriorityGroupAndOrderBySortValue(priorityGroupToUse);
              CalsaVel.Domain.CasePriority prioDef = prios.Find(_priority => _priority.isDefault);

              if (!_priorityResult.Contains(priorityGroupToUse)) {
                  _priorityResult.Add(priorityGroupToUse, prios);
              }

              this.UpdateDefaultPriority(_priorityResult, prioDef);
          }
      }

      protected virtual void ProcessSlaPrioritySettings(PriorityWorkflowParameters _priorityParams, PriorityWorkflowResult _priorityResult) {

          if (_priorityParams.EnableSlaPriorities && _priorityParams.Case.customer != null && _priorityParams.Case.customer.company != null) {
              // SLA is always definding the prios.
              Company company = _priorityParams.Case.customer.company;

              Converter caseCiConverter = delegate(SupportCaseConfigurationItem _caseCi) { return _caseCi.ConfigurationItem; };
              List<ConfigurationItem> ciList = _priorityParams.CaseConfigurationItems.ConvertAll<ConfigurationItem>(caseCiConverter);
              
              // Company-wide positions are processed before positions bound to the case's
              // configuration items; both feed the same preferred default.
              IList slaPositionsWithoutCi = ServiceLevelAgreementManager.GetPositionsForCompany(company);
              ProcessSlaPositionPrioritySettings(_priorityParams, _priorityResult, slaPositionsWithoutCi);

              IList slaPositionsForCis = ServiceLevelAgreementManager.GetPositionsForConfigurationItems(company, ciList);
              ProcessSlaPositionPrioritySettings(_priorityParams, _priorityResult, slaPositionsForCis);
          }
      }

      protected virtual void ProcessSlaPositionPrioritySettings(PriorityWorkflowParameters _priorityParams, PriorityWorkflowResult _priorityResult, IList _slaPositions) {

          List<CasePriority> prios;
          foreach (ServiceLevelAgreementPosition pos in _slaPositions) {
              if (pos.PriorityGroup != null) {
                  // This changes the caller's parameter object, so category priorities stay off
                  // for later steps on the same parameters.
                  _priorityParams.EnableCategoryPriorities = false; // Category is disabled if sla priorities are found.

                  if (!_priorityResult.Contains(pos)) {
                      // add new found SLA position here
                      _priorityResult.SlaPositions.Add(pos.Id, pos);

                      if (!_priorityResult.Contains(pos.PriorityGroup)) {
                          prios = this.GetCasePrioritiesByPriorityGroupAndOrderBySortValue(pos.PriorityGroup);
                          _priorityResult.Add(pos.PriorityGroup, prios);
                      }
                  }

                  // do not overwrite the priority input params!
                  this.UpdateDefaultPriority(_priorityResult, pos.Priority);

                  // The selection follows the SLA priority only for positions not already known to
                  // the parameters.
                  if (_priorityParams.SlaPositionUpdate && !_priorityParams.Contains(pos)) {
                      this.UpdateSelectedPriority(_priorityResult, pos.Priority);
                  }
              }
          }
      }

      /// <summary>
      /// Sums the ITIL item weights and makes the default the collected priority with the highest
      /// escalation weight not above that sum. Example: weights 2 and 3 give 5; priorities weighted
      /// 1, 4 and 6 select the one weighted 4. If none qualifies the default is kept.
      /// </summary>
      public virtual void ProcessITILPrioritySettings(PriorityWorkflowParameters _priorityParams, PriorityWorkflowResult _priorityResult) {
          if (_priorityParams.EnableITILPriorities && _priorityParams.ITILPriorities != null && _priorityParams.ITILPriorities.Count > 0) {
              Int32 sum = 0;
              foreach (ITILPriority item in _priorityParams.ITILPriorities) {
                  sum += item.weight;
              }

              CalsaVel.Domain.CasePriority newDefaultPriority = null;
              foreach (CasePriority casePriority in _priorityResult.CasePriorities) {
                  if (casePriority.escalationWeight <= sum) {
                      if (newDefaultPriority == null || casePriority.escalationWeight > newDefaultPriority.escalationWeight) {
                          newDefaultPriority = casePriority;
                      }
                  }
              }


              if (newDefaultPriority != null) {
                  _priorityResult.DefaultPriority = newDefaultPriority;
              }
          }
      }


      protected virtual void UpdateSelectedPriority(PriorityWorkflowResult _priorityResult, CasePriority _newPriority) {
          _priorityResult.SelectedPriority = this.GetPreferredPriority(_priorityResult.SelectedPriority, _newPriority);
      }

      protected virtual void UpdateDefaultPriority(PriorityWorkflowResult _priorityResult, CasePriority _newPriority) {
          _priorityResult.DefaultPriority = this.GetPreferredPriority(_priorityResult.DefaultPriority, _newPriority);
      }

      /// <summary>
      /// The priority with the lower or equal overdue threshold wins, so a tie goes to the newer
      /// one; a null new priority never replaces the current one.
      /// </summary>
      protected virtual CasePriority GetPreferredPriority(CasePriority _currentPriority, CasePriority _newPriority) {
          CasePriority result = _currentPriority;
          if (_currentPriority == null) {
              result = _newPriority;
          } else if (_newPriority != null && _newPriority.overdueThreshold <= _currentPriority.overdueThreshold) {
              result = _newPriority;
          }
          return result;
      }
   }
}

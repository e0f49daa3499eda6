/*
 * Input settings for one priority run on a case: the case, an optional preselected priority, lists
 * of configuration items and ITIL priorities, the SLA positions already considered, and flags that
 * switch priority sources and keep behaviour on or off.
 */
using System;
using System.Collections.Generic;
using CalsaVel.Domain;

namespace CalsaVel.Support
{
  public class PriorityWorkflowParameters
  {
    /// <summary>
    /// Collections start empty so callers can add to them at once. The defaults keep a selected
    /// priority but not an invalid one, do no fallback for an empty default, and enable all three
    /// priority sources.
    /// </summary>
    public PriorityWorkflowParameters(Case _case)
    {
      Case = _case;

      CaseConfigurationItems = new List<SupportCaseConfigurationItem>();
      ITILPriorities = new List<ITILPriority>();
      SlaPositionsConsidered = new Dictionary<Int64, ServiceLevelAgreementPosition>();

      DoFallbackForEmptyDefaultPriority = false;

      KeepSelectedPriority = true;
      KeepInvalidSelectedPriority = false;

      EnableCategoryPriorities = true;
      EnableSlaPriorities = true;
      EnableITILPriorities = true;
    }

    #region Properties

    public Case Case { get; set; }

    public CasePriority SelectedPriority { get; set; }

    public List<ITILPriority> ITILPriorities { get; set; }

    public List<SupportCaseConfigurationItem> CaseConfigurationItems { get; set; }

    public Dictionary<Int64, ServiceLevelAgreementPosition> SlaPositionsConsidered { get; set; }

    public Boolean DoFallbackForEmptyDefaultPriority { get; set; }

    public Boolean KeepSelectedPriority { get; set; }

    public Boolean KeepInvalidSelectedPriority { get; set; }

    public Boolean SlaPositionUpdate { get; set; }

    public Boolean EnableCategoryPriorities { get; set; }

    public Boolean EnableSlaPriorities { get; set; }

    public Boolean EnableITILPriorities { get; set; }

    #endregion

    #region Method

    /// <summary>
    /// The check is by position Id, so a different instance with the same Id counts as present.
    /// </summary>
    public Boolean Contains(ServiceLevelAgreementPosition _position)
    {
      return SlaPositionsConsidered.ContainsKey(_position.Id);
    }

    #endregion
  }
}

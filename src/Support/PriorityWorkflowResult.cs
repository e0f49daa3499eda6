/*
 * Collects the outcome of a priority run: SLA positions and priority groups keyed by Id, the
 * priorities gathered from those groups, and the chosen selected and default priorities.
 */
using System;
using System.Collections.Generic;
using CalsaVel.Domain;

namespace CalsaVel.Support
{
  public class PriorityWorkflowResult
  {
    public PriorityWorkflowResult()
    {
      SlaPositions = new Dictionary<Int64, ServiceLevelAgreementPosition>();
      PriorityGroups = new Dictionary<Int64, CasePriorityGroup>();
      CasePriorities = new List<CasePriority>();
    }

    #region Properties

    /// <summary>
    /// This has no access modifier, so it is private, and the groups can be reached only through
    /// Add and Contains.
    /// </summary>
    Dictionary<Int64, CasePriorityGroup> PriorityGroups { get; set; }

    public Dictionary<Int64, ServiceLevelAgreementPosition> SlaPositions { get; private set; }

    public List<CasePriority> CasePriorities { get; private set; }

    public CasePriority SelectedPriority { get; set; }

    public CasePriority DefaultPriority { get; set; }

    #endregion

    #region Methods

    /// <summary>
    /// Dictionary.Add throws ArgumentException on a group Id already present, and it does so before
    /// AddRange, so a repeated group leaves CasePriorities unchanged.
    /// </summary>
    public void Add(CasePriorityGroup _casePriorityGroup, List<CasePriority> _casePriorities)
    {
      PriorityGroups.Add(_casePriorityGroup.Id, _casePriorityGroup);
      CasePriorities.AddRange(_casePriorities);
    }

    public void Add(ServiceLevelAgreementPosition _position)
    {
      // Adding the same position Id twice throws ArgumentException.
      SlaPositions.Add(_position.Id, _position);
    }

    public Boolean Contains(CasePriorityGroup _casePriorityGroup)
    {
      return PriorityGroups.ContainsKey(_casePriorityGroup.Id);
    }

    public Boolean Contains(ServiceLevelAgreementPosition _position)
    {
      return SlaPositions.ContainsKey(_position.Id);
    }

    #endregion
  }
}

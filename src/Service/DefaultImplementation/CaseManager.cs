/*
 * Provides the service-level operations on support cases. Most methods pass straight through to
 * the injected case DAO, and the collaborators arrive through write-only setter properties. The
 * class adds its own logic in three places. The first links cases and problems: it checks the
 * relation is valid, writes it through the DAO, records history entries on both sides and updates
 * the messageCustomer flag. The second computes reaction and solution times in minutes, using the
 * working-hour calendar when globalSettings enables it and plain wall-clock time otherwise. The
 * third builds the "my incidents" search filters from the current user's mandator, company and
 * roles.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Web.UI;

using Spring.Dao;
using Spring.Objects;
using Spring.Transaction.Interceptor;

using CalsaVel.Domain;
using CalsaVel.Data;
using CalsaVel.Support;

namespace CalsaVel.Service.DefaultImplementation
{
	/// <summary>
	/// The CaseManager handles the business logic on case objects.
	/// </summary>
	public class CaseManager : ICaseManager
	{
    #region Constructors

    #endregion

    #region Injection

    #region Search

		/// <summary>
		/// Holds whatever Clone() returned for the injected meta search. CreateSearch and the
		/// filter methods read their meta filters from here, so CaseMetaSearch must be set before
		/// any search runs. Setting it to null throws at value.Clone().
		/// </summary>
		private IMetaSearch caseMetaSearch;
    	public CalsaVel.Support.IMetaSearch CaseMetaSearch
    	{ 
			set
			{ 
				caseMetaSearch = value.Clone();
			} 
		}
		
    	/// <summary>
    	/// Creates searches from caseMetaSearch and executes them into DataTables.
    	/// </summary>
    	public Searcher Searcher
    	{
			get;
			set;
    	}
    	#endregion
    	
    /// <summary>
    /// Each collaborator below is injected through a setter-only property and stays null until it
    /// is set; methods that use one fail if it was never injected.
    /// </summary>
    protected IGlobalSettings globalSettings;
    public IGlobalSettings GlobalSettings
    {
      set
      {
        this.globalSettings = value;
      }
    }
      
    protected ICaseDAO caseDAO;
    public ICaseDAO CaseDAO
    {
      set
      {
        this.caseDAO = value;
      }
    }

    protected ICaseHistoryEntryManager caseHistoryEntryManager;
    public ICaseHistoryEntryManager CaseHistoryEntryManager
    {
      set
      {
        this.caseHistoryEntryManager = value;
      }
    }

    protected ICommunicationManager communicationManager;
    public ICommunicationManager CommunicationManager
    {
      set
      {
        this.communicationManager = value;
      }
    }

    protected ISupportLevelManager supportLevelManager;
    public ISupportLevelManager SupportLevelManager
    {
      set
      {
        this.supportLevelManager = value;
      }
    }

    protected ISupportTeamManager supportTeamManager;
    public ISupportTeamManager SupportTeamManager
    {
      set
      {
        this.supportTeamManager = value;
      }
    }

    protected IUserContextManager userContextManager;
    public IUserContextManager UserContextManager
    {
      set
      {
        this.userContextManager = value;
      }
    }

		private IWorkingHourManager workingHourManager;
		public IWorkingHourManager WorkingHourManager
		{
		  set
		  {
			this.workingHourManager = value;
		  }
		}
		
	protected ICaseHistoryEntryDAO caseHistoryEntryDAO;
    public ICaseHistoryEntryDAO CaseHistoryEntryDAO
    {
      set
      {
		this.caseHistoryEntryDAO = value;
      }
    }

		private ISupportCategoryManager supportCategoryManager;
		public ISupportCategoryManager SupportCategoryManager
		{
			set
			{
				this.supportCategoryManager = value;
			}
		}		    
	    
      public ICompanyManager CompanyManager
      {
        get;
        set;
      }

    #endregion
    
    /// <summary>
    /// CaseManager implements the business logic around case objects. 
    /// </summary>
    /// <param name="_id">The id of a Case</param>
    /// <returns>Case object</returns>
    public virtual Case GetCaseById(long _id)
    {
        // Loads straight through the DAO with no extra checks; the sibling Get methods below work
        // the same way.
        return caseDAO.LoadById(_id);
    }

    /// <summary>
    /// CaseManager implements the business logic around case objects. 
    /// </summary>
    /// <param name="_boSupportCaseId">Create Date and Time in following format yyyyMMdd-HHmmssSSS</param>
    /// <returns>Case Object</returns>
    public Case GetCaseByBoId(string _boSupportCaseId)
    {
        return caseDAO.LoadByBoId(_boSupportCaseId);
    }

    public Case GetCaseByPollIdentificationParameter(string _pollIdentificationParameter)
    {
        return caseDAO.LoadByPollIdentificationParameter(_pollIdentificationParameter);
    }

	public Case GetCaseBySecretKey(string _secretKey)
	{
		return caseDAO.LoadBySecretKey(_secretKey);
	}

    public Case CreateCloneCase(Case _originalCase)
    {
        // Builds a new, unsaved Case that copies only the listed fields. Id, dates,
        // customerDelivery, messageCustomer and the stored times keep their defaults, and
        // caseStatus starts at 0 whatever the original's status was.
        return new Case
                   {
                       createdByUser = _originalCase.createdByUser,
                       customer = _originalCase.customer,
                       discriminator = _originalCase.discriminator,
                       entrance = _originalCase.entrance,
                       isPrivate = _originalCase.isPrivate,
                       priority = _originalCase.priority,
                       problemDescription = _originalCase.problemDescription,
                       problemTitle = _originalCase.problemTitle,
                       replyType = _originalCase.replyType,
                       supportCategory = _originalCase.supportCategory,
                       supportLevel = _originalCase.supportLevel,
                       supportLocale = _originalCase.supportLocale,
                       supportTeam = _originalCase.supportTeam,
                       caseStatus = 0 //reset to initial status
                   };
    }

		public int GetNumberOfExistingRelations(Case _case1, Case _case2)
		{
			return this.caseDAO.LoadNumberOfExistingRelations(_case1, _case2);
		}		
		
    public int GetNumberOfAssignedCases(User _assignedUser, bool _countMessageCustomerOnly)
    {
      // Takes the mandator from the user's current role, so a null user or role throws here.
      return caseDAO.LoadNumberOfAssignedIncidents(_assignedUser, _assignedUser.currentRole.mandator , _countMessageCustomerOnly);
    }

    public IList GetAssignedIncidentsOfLoggedOutUsers(List<long> _loggedInUserIds)
    {
      return caseDAO.LoadAssignedCasesOfLoggedOutUsers(_loggedInUserIds);
    }
      
    public IList GetAssociatedIncidentsByProblem(Problem _problem)
    {
      return caseDAO.LoadAssociatedIncidentsByProblem(_problem);
    } 
		
		public DataTable GetOverdueSupportCaseCount(SupportCategory _currentSupportCategory, IList _currentAndSubCategoryIdList, bool _showPrivate, Mandator _mandator)
		{
			return caseDAO.GetOverdueSupportCaseCount(_currentSupportCategory, _currentAndSubCategoryIdList, _showPrivate, _mandator);
		}
		
		public DataTable SearchSupportLevelReactionData(IList _currentAndSubCategoryList, DateTime _startDate, DateTime _endDate, bool _includePrivateCases, string _sortColumn, string _sortDirection, Hashtable _treeBranches, Mandator _mandator)
		{
			return caseDAO.SearchSupportLevelReactionData(_currentAndSubCategoryList, _startDate, _endDate, _includePrivateCases, _sortColumn, _sortDirection, _treeBranches,  _mandator);
		}
	
	#region methods for CaseEscalation
      public virtual IList GetCasesMeetingRequirementsForRepeatedLevel2EscalationMail(bool _considerResponseTime)
      {
		  return caseDAO.LoadCasesMeetingRequirementsForRepeatedLevel2EscalationMail(_considerResponseTime);
      }
	#endregion methods for CaseEscalation

		public IList GetCasesForWebservice(string _companyNumber, string _contactNumber, DateTime _startDate)
		{
			return caseDAO.LoadCasesForWebservice(_companyNumber, _contactNumber, _startDate);
		}		

	public bool IsUserAllowedToAccessCaseCategory(string _categoryId, Page _page)
	{
		bool result;

		// Users in the "Case.AdminMode" role pass without a category check, and a null or empty
		// category id also passes. Any other id goes through long.Parse, so a non-numeric id
		// throws FormatException and an out-of-range one throws OverflowException.
		if (_page.User.IsInRole("Case.AdminMode"))
		{
			result = true;
		}
		else if (!string.IsNullOrEmpty(_categoryId))
		{
			result = supportCategoryManager.IsUserAllowedToAccessSupportCategory(long.Parse(_categoryId), userContextManager.CurrentUser);
		}
		else
		{
			result = true;
		}

		return result;
	}


	#region CaseRelation Methods

	public Case GetCaseByTaskHeader(TaskHeader _taskHeader)
	{
		// A null task header returns null without touching the DAO.
		return _taskHeader == null ? null : this.caseDAO.LoadCaseByTaskHeader(_taskHeader);
	}

	public DataTable GetCaseByTaskHeaderIdList(IList _taskHeaderList)
	{
		return this.caseDAO.LoadCaseByTaskHeaderIdList(_taskHeaderList);
	}
	
	public void AddCaseCaseRelation(Case _case, Case _relatedCase, int _caseRelation)
	{
		// Case-to-case relations require both cases to have the same discriminator; a mismatch
		// throws InvalidCaseRelation before anything is written.
		if (!_case.discriminator.Equals(_relatedCase.discriminator))
		{
			throw new InvalidCaseRelation(_case, _relatedCase);
		}

		// The relation is stored once. The two history entries that follow record it from each
		// side, and the target side uses the reversed relation type from CaseRelation.getReverse.
		this.caseDAO.AddCaseRelation(_case, _relatedCase, _caseRelation);

		// hist entry on source case
		this.caseHistoryEntryManager.CreateCaseHistoryEntryOnCaseRelationAdded(_case, _relatedCase, _caseRelation);
		
		// hist entry on target case
		this.caseHistoryEntryManager.CreateCaseHistoryEntryOnCaseRelationAdded(_relatedCase, _case, CaseRelation.getReverse(_caseRelation));
	}	
	
	[Transaction]
	public void AddProblemIncidentRelation(Problem _problem, Case _relatedCase)
	{
		// Only non-problem cases can be linked to a problem; a related case with discriminator "P"
		// throws before any write. The relation row, both history entries and the flag update all
		// run inside the one transaction.
		if (_relatedCase.discriminator.Equals("P"))
		{
			throw new InvalidCaseRelation(_problem, _relatedCase);
		}

		// the relation type is always the same so that setting the message customer flag is working as expected
		this.caseDAO.AddCaseRelation(_problem, _relatedCase, 0);
		
		// hist entry on problem
		this.caseHistoryEntryManager.CreateProblemHistoryEntryOnRelatedIncident(_problem, _relatedCase);
		
		// hist entry on incident
		this.caseHistoryEntryManager.CreateCaseHistoryEntryOnRelatedProblem(_relatedCase, _problem);

		// set "messageCustomer" flag as long as there is at least one related problem
		SetMessageCustomerFlag(_relatedCase, _problem);
	}
	
	[Transaction]
	public void DeleteProblemIncidentRelation(Problem _problem, Case _relatedCase)
	{
		if (_relatedCase.discriminator.Equals("P"))
		{
			throw new InvalidCaseRelation(_problem, _relatedCase);
		}

				
		// Mirrors AddProblemIncidentRelation: checks the discriminator, deletes the relation, then
		// writes history entries on the problem and on the incident.
		this.caseDAO.DeleteCaseRelation(_problem, _relatedCase);
		
		// hist entry on problem
		this.caseHistoryEntryManager.CreateProblemHistoryEntryOnRelatedIncidentRemoved(_problem, _relatedCase);
		
		// hist entry on case
		this.caseHistoryEntryManager.CreateCaseHistoryEntryOnRelatedProblemRemoved(_relatedCase, _problem);


		SetMessageCustomerFlag(_relatedCase, _problem);
	}
	
	
	[Transaction]
	public void DeleteCaseCaseRelation(Case _case, Case _relatedCase)
	{
		if (!_case.discriminator.Equals(_relatedCase.discriminator))
		{
			throw new InvalidCaseRelation(_case, _relatedCase);
		}
		

		// Uses the same discriminator rule as AddCaseCaseRelation. Both cases get a "relation
		// deleted" history entry, and no relation type is passed.
		this.caseDAO.DeleteCaseRelation(_case, _relatedCase);

		// hist entry on source case
		this.caseHistoryEntryManager.CreateCaseHistoryEntryOnCaseRelationDeleted(_case, _relatedCase);
		
		// hist entry on target case
		this.caseHistoryEntryManager.CreateCaseHistoryEntryOnCaseRelationDeleted(_relatedCase, _case);
	}


	#endregion

	public DataTable GetAllSupportCaseWithNotNullRfC()
	{
		return this.caseDAO.GetAllSupportCaseWithNotNullRfC();
	}
	
	#region methods for messageFlag logic
	
	[Transaction]
	public void SetMessageCustomerFlag(Case _case, Problem _relatedProblem)
	{
		// Requests the flag as true; UpdateMessageCustomerFlag may refuse this for a closed case.
		UpdateMessageCustomerFlag(_case, _relatedProblem, true);
	}	


	[Transaction]
	public void ResetMessageCustomerFlag(Case _case)
	{
		// not using relatedProblem because resetting the flag must not be dependent on related problems
		UpdateMessageCustomerFlag(_case, null, false);
	}
	
	private void UpdateMessageCustomerFlag(Case _case, Problem _relatedProblem, bool _messageCustomer)
	{
		// A caseStatus of 3 counts as closed here. Only requests to set the flag are blocked on a
		// closed case; a reset always goes through.
		bool isCaseClosed = _case.caseStatus.Equals(3);
		if (isCaseClosed && _messageCustomer != false)
		{
			// if the case is closed it might be not allowed to set msgCustomer => don't do it
			log.InfoFormat("Will not set messageCustomer for case ID = {0}, boId = {1} because the case is closed.", _case.Id, _case.boSupportCaseId);
		}
		else
		{
			// The in-memory case and the stored row are both updated before the history entry is
			// written. The type of history entry depends on whether the flag was set or reset.
			_case.messageCustomer = _messageCustomer;
			this.caseDAO.UpdateMessageCustomer(_case, _messageCustomer);

			if (_messageCustomer)
	 			this.caseHistoryEntryManager.CreateCaseHistoryEntryOnCaseMessageCustomerSet(_case, _relatedProblem);
			else
				this.caseHistoryEntryManager.CreateCaseHistoryEntryOnCaseMessageCustomerReset(_case);
		}

		
		// Runs whichever branch was taken, so the related-problems count is refreshed even when a
		// closed case refused the flag.
		this.caseDAO.UpdateRelatedProblemsCount(_case);
	}

	#endregion methods for messageFlag logic

	
  #region methods to Track changes

  public bool CheckCustomerHasChanged(Case _case)
  {
    bool customerHasChanged = false;

    // A case that is not yet persistent never counts as changed.
    if (_case.isPersistent())
    {
		// Compares against a freshly loaded copy of the stored case.
		Case oldCase = GetCaseById(_case.Id);

		// The customer counts as changed if either customer or customerDelivery differs. A null on
		// both sides counts as unchanged, and a null only on the edited case counts as changed.
		// Otherwise the values are compared with Equals.
		if (_case.customer == null && oldCase.customer != null ||
			(_case.customer != null && !_case.customer.Equals(oldCase.customer)) ||
		   (_case.customerDelivery == null && oldCase.customerDelivery != null ||
			(_case.customerDelivery != null && !_case.customerDelivery.Equals(oldCase.customerDelivery))))
      {
        customerHasChanged = true;
      }
    }
    return customerHasChanged;
  }

  #endregion


  #region methods for customer response

	public void SetFirstResponse(Case _case)
	{
		// Writes the response history entry with empty text, then stamps the first response in
		// UTC. The stamp must come before CalculateReactionTime, which picks dateFirstResponse as
		// its end date. Nothing is saved to the database here.
		caseHistoryEntryManager.CreateCaseHistoryEntryOnCaseResponseToCustomer(_case, string.Empty);
		_case.dateFirstResponse = DateTime.UtcNow;
		_case.reactionTime = this.CalculateReactionTime(_case);
	}

  #endregion

 
   #region methods for reaction time
   
   	public int CalculateReactionTime(Case _case)
	{
		int reactionTimeInMinutes = -1;
		// Any positive stored reactionTime is returned unchanged. A value of 0 or below is
		// recomputed.
		if (_case.reactionTime > 0)
		{
			// if reaction time already calculated then return the value
			return _case.reactionTime;
		}
		else if (!_case.dateFirstResponse.Equals(DateTime.MinValue) || !_case.dateMessaged.Equals(DateTime.MinValue) || !_case.dateClosed.Equals(DateTime.MinValue))
		{
			// Records which priority the reaction time was measured against; this happens only
			// when a new value is computed.
			_case.reactionTimePriority = _case.priority;
			
			DateTime dateStart = _case.dateCreated;
			// The end date is chosen in this order: first response, then messaged, then closed.
			// For example, a case created at 09:00 with a first response at 09:45 and a close at
			// 11:00 measures to 09:45.
			DateTime dateEnd = _case.dateClosed;
	 		
	 		if(!_case.dateFirstResponse.Equals(DateTime.MinValue))
	 		{
		 		dateEnd = _case.dateFirstResponse;
	 		}
	 		else if(!_case.dateMessaged.Equals(DateTime.MinValue))
	 		{
		 		dateEnd = _case.dateMessaged;
	 		}
	 		
	 		
			if (this.globalSettings.enableWorkingTimes)
			{
				// With working times enabled, the minutes come from the support category's
				// working-hour group, so the case needs a supportCategory.
				reactionTimeInMinutes = this.workingHourManager.CalculateDateDiff(dateStart, dateEnd, _case.supportCategory.workingHourGroup);
			}
			else
			{
				// Wall-clock minutes, with the fraction cut off. 44 minutes 50 seconds gives 44.
				reactionTimeInMinutes = (int) new TimeSpan(dateEnd.Ticks - dateStart.Ticks).TotalMinutes;
			}
		}

		// Returns -1 when none of the three end dates is set.
		return reactionTimeInMinutes;
    }
    
   #endregion
   
	#region methods for solution time
	public virtual int CalculateSolutionTime(Case _case)
	{
		int solutionTimeInMinutes = -1;

		DateTime dateStart = _case.dateCreated;

		// dateMessaged takes priority over dateClosed as the end date. If neither is set, the
		// result stays -1 and history entries are never read.
		DateTime dateEnd = _case.dateClosed;
		if (!_case.dateMessaged.Equals(DateTime.MinValue))
		{
			dateEnd = _case.dateMessaged;
		}

		if (!dateEnd.Equals(DateTime.MinValue))
		{
			solutionTimeInMinutes = CalculateSolutionTime(_case, dateStart, dateEnd);
		}

		return solutionTimeInMinutes;
	}

  	protected int CalculateSolutionTime(Case _case, DateTime _dateStart, DateTime _dateEnd)
  	{
    	// get status for case
		IList caseStatusAsPauseList = this.caseHistoryEntryManager.GetCaseHistoryEntriesOfTypeCaseStatusChangedByCase(_case);

		int solutionTimeOfCase = 0;

		// With no status changes the whole span from start to end is counted.
		if (caseStatusAsPauseList.Count == 0)
		{
		// no hist entries oftype casestatuschanged ==> no pause

			if (this.globalSettings.enableWorkingTimes)
			{
				solutionTimeOfCase += this.workingHourManager.CalculateDateDiff(_dateStart, _dateEnd, _case.supportCategory.workingHourGroup);
			}
			else
			{
				solutionTimeOfCase += (int) new TimeSpan(_dateEnd.Ticks - _dateStart.Ticks).TotalMinutes;
			}
		}
		else
		{
			bool inCaseStatusAsPause = false;
			DateTime dateIntervalStart = _dateStart;
			DateTime dateIntervalEnd = DateTime.MinValue;

			// Sums only the unpaused stretches. A changeText of "5" starts a pause, and any other
			// value ends one. The loop stops once the interval start passes the end date.
			for (int i = 0; (i < caseStatusAsPauseList.Count) && (dateIntervalStart.Ticks < _dateEnd.Ticks); i++)
			{
				// iterate over each status-ID 
				CaseHistoryEntry he = (CaseHistoryEntry) caseStatusAsPauseList[i];
				// A second "5" while already paused is ignored. A pause that starts at or before
				// the current interval start adds no time for that stretch.
				if (he.changeText.Equals(5.ToString()))
				{
					if (!inCaseStatusAsPause)
					{
						// means the new pause begins here
						inCaseStatusAsPause = true;
						if (dateIntervalStart.Ticks < he.dateCreated.Ticks)
						{
							dateIntervalEnd = he.dateCreated;
						}
					}
				}
				else
				{
					// Leaving a pause restarts counting at the entry's timestamp.
					if (inCaseStatusAsPause)
					{
						// means this is the end of the pause
						dateIntervalStart = he.dateCreated;
					}
					inCaseStatusAsPause = false;
				}

				// The current stretch is closed at the end date when an entry lies at or after it,
				// or when the last entry leaves the case unpaused. If the list ends inside a
				// pause, nothing after the pause start is counted.
				if((he.dateCreated.Ticks >= _dateEnd.Ticks) || (i == caseStatusAsPauseList.Count - 1 && !inCaseStatusAsPause))
				{
					dateIntervalEnd = _dateEnd;
				}

				// Worked example: start 08:00, end 12:00, entries "5" at 09:00 and "2" at 10:00,
				// working times off. The first entry adds 08:00 to 09:00, which is 60 minutes. The
				// second entry restarts at 10:00, and because it is the last entry, adds 10:00 to
				// 12:00, which is 120 minutes. The total is 180.
				if (!dateIntervalEnd.Equals(DateTime.MinValue))
				{
					if (this.globalSettings.enableWorkingTimes)
					{
						solutionTimeOfCase += this.workingHourManager.CalculateDateDiff(dateIntervalStart, dateIntervalEnd, _case.supportCategory.workingHourGroup);
					}
					else
					{
						solutionTimeOfCase += (int) new TimeSpan(dateIntervalEnd.Ticks - dateIntervalStart.Ticks).TotalMinutes;
					}
					
					// The next stretch starts one tick after the previous end so the same instant
					// is not used as both end and start. Resetting the end to MinValue marks that
					// no stretch is open.
					dateIntervalStart = new DateTime(dateIntervalEnd.Ticks + 1);
					dateIntervalEnd = DateTime.MinValue;
				}
			}
		}
    	return solutionTimeOfCase;
  	}

   #endregion

	protected static log4net.ILog log = log4net.LogManager.GetLogger(typeof(CaseManager));

  #region methods for save time tracking total

  public void SetTimeTrackingTotal(Case _supportCase, int _timeTrackingTotal)
  {
    // Changes the in-memory case and the stored row together.
    _supportCase.timeTrackingTotal = _timeTrackingTotal;
	this.caseDAO.UpdateTimeTrackingTotal(_supportCase, _timeTrackingTotal);
  }

  #endregion methods for save time tracking total

	#region search methods
	public ISearch CreateSearch()
	{
		// Requires both CaseMetaSearch and Searcher to be injected.
		ISearch search = this.Searcher.CreateSearch(this.caseMetaSearch);
		
		return search;
	}
	
  	public DataTable PerformMyIncidentsSearch(ISearch _search)
  	{
    	_search.ClearFilters();

		//clear, cause otherwise the filter parameters will be added for each single search 
		//when reusing the search.

		this.AddMyIncidentListDefaultFilters(_search, this.caseMetaSearch);

		//as result as a *DataTable* is expected, hence no 'new Case()' here
      	DataTable result = this.Searcher.Execute(_search);

    	return result;
  	}

	//inject this search policy, so that an alternative can be set in an extended implementation
	public virtual void AddMyIncidentListDefaultFilters(ISearch _search, IMetaSearch _caseMetaSearch)
	{
		// Adds filters in this order: the current user's role mandator, then incidents only ('I'
		// as a char), then either the company-hierarchy filter or the customer filter, and
		// finally, for users without the private role, exclusion of private cases. The method is
		// virtual, so subclasses can replace this policy.
		IMetaFilter mandatorFilter = _caseMetaSearch.MetaFilters["Mandator"];
		FilterParameterCollection mandatorFilterParameters = mandatorFilter.CreateBlankParameters();
		mandatorFilterParameters["MandatorID"].Value = this.userContextManager.CurrentUser.currentRole.mandator.Id;
		_search.AddFilter(mandatorFilter.Name, mandatorFilterParameters);

		IMetaFilter discriminatorFilter = _caseMetaSearch.MetaFilters["CaseDiscriminator"];
		FilterParameterCollection discriminatorFilterParameters = discriminatorFilter.CreateBlankParameters();
		
		//always search for incidents only
		discriminatorFilterParameters["CaseDiscriminator"].Value = Convert.ToChar("I");
		_search.AddFilter(discriminatorFilter.Name, discriminatorFilterParameters);
		
		// The company-hierarchy filter needs both a company on the user and the
		// "Case.Display.MyCompanyHierarchyCaseHistory" role; otherwise the customer filter is
		// used.
		if (this.userContextManager.CurrentUser.company != null && this.userContextManager.CurrentPrincipal.IsInRole("Case.Display.MyCompanyHierarchyCaseHistory"))
		{
			IMetaFilter searchFilter = _caseMetaSearch.MetaFilters["CasesOfMyCompanyHierarchy"];
			FilterParameterCollection filterParameters = searchFilter.CreateBlankParameters();
			filterParameters["CompanyID"].Value = this.userContextManager.CurrentUser.company.Id;

			_search.AddFilter(searchFilter.Name, filterParameters);

		}
		else
		{
			IMetaFilter searchFilter = _caseMetaSearch.MetaFilters["CustomerFilter"];
			FilterParameterCollection filterParameters = searchFilter.CreateBlankParameters();
			// Matches on the current user's Id as the customer and turns on the customer,
			// business-associate and customer-delivery options.
			filterParameters["CustomerID"].Value = this.userContextManager.CurrentUser.Id;
			filterParameters["IncludeCustomerCases"].Value = true;
			filterParameters["IncludeBusinessAssociateCases"].Value = true;
			filterParameters["IncludeCustomerDeliveryCases"].Value = true;
			
			// For a user without a company, IncludeCompanyCases and CompanyID keep the values
			// CreateBlankParameters gave them.
			if (this.userContextManager.CurrentUser.company != null)
			{
				// this check is needed in order to avoid null reference
				filterParameters["IncludeCompanyCases"].Value = this.userContextManager.CurrentPrincipal.IsInRole("Case.Display.MyCompanyCaseHistory");
				filterParameters["CompanyID"].Value = this.userContextManager.CurrentUser.company.Id;
			}

			_search.AddFilter(searchFilter.Name, filterParameters);
		}

		// Users who hold "Case.Display.Private" get no private filter at all, so private cases
		// stay in their results.
		if (!this.userContextManager.CurrentPrincipal.IsInRole("Case.Display.Private"))
		{
			IMetaFilter privateFilter = _caseMetaSearch.MetaFilters["IncludePrivateCases"];

			FilterParameterCollection privateFilterParameters = privateFilter.CreateBlankParameters();
			privateFilterParameters["IncludePrivateCases"].Value = false;

			_search.AddFilter(privateFilter.Name, privateFilterParameters);
		}
	}
	  

  	public bool CheckIfCurrentUserCanAccessCaseCauseOfMyIncidentRules(Case _case)
  	{
    	// workaround: run a my-incident-search and check if the case is returned
    	ISearch search = this.CreateSearch();

		//add filter to search , pass 'filter object' direct from the metaSearch object
		IMetaFilter caseFilter = this.caseMetaSearch.MetaFilters["Case"];
		// Limits the search to this one case id. The normal my-incident filters are then layered
		// on top, so any returned row means the case falls within the user's own incident list.
		FilterParameterCollection caseFilterParameters = caseFilter.CreateBlankParameters();
		caseFilterParameters["CaseID"].Value = _case.Id;
		search.AddFilter(caseFilter.Name, caseFilterParameters);
		
		//NOTE: just check for assignment here, cause we search for single case only .. 
		this.AddMyIncidentListDefaultFilters(search, this.caseMetaSearch);
    	DataTable resultTable = this.Searcher.Execute(search);
    	
    	// A null table or zero rows gives false.
    	if (resultTable != null && resultTable.Rows.Count > 0)
    	{
      		return true;
    	}
    	else
    	{
      		return false;
    	}
  	}
  	

	public DataTable SearchDuplicateSupportCases(User _currentSessionUser, IList _supportTeamsOfSessionUser, bool _includePrivateCases, Case _duplicateCase, string _caseDiscriminator, string _sortColumn, string _sortOrder)
	{
		// Passes _duplicateCase, the support teams, the private flag, the discriminator and the
		// sort settings. Every other DAO parameter gets a fixed value, and
		// globalSettings.selectTopNumber is passed as the last argument.
		return this.caseDAO.SearchSupportCasesWithFilters(_currentSessionUser, _supportTeamsOfSessionUser, _duplicateCase, null, null, null, false, false, false, false, false, _includePrivateCases, false, false, false, true, -1, 0, string.Empty, _caseDiscriminator, string.Empty, string.Empty, string.Empty, false, false, false, false, null, _sortColumn, _sortOrder, this.globalSettings.selectTopNumber);
	}
	
	public DataTable SearchCasesForCaseExportService(DateTime _lastExportDateTime, String _applicationURLForSecretKeyColumn)
	{
		return this.caseDAO.SearchCasesForCaseExportService(_lastExportDateTime, _applicationURLForSecretKeyColumn);
	}
	#endregion

	#region statistics raw data export methods

	public DataTable GetRawDataExportSupportLevel(SupportCategory _currentSupportCategory, IList _currentAndSubCategoryIdList,
	                                              DateTime _startDate, DateTime _endDate, string _sortColumn, string _sortOrder, bool _prepareForGUI, Mandator _mandator)
	{
		return this.caseDAO.GetRawDataExportSupportLevel(_currentSupportCategory, _currentAndSubCategoryIdList, _startDate, _endDate, _sortColumn, _sortOrder, _prepareForGUI, _mandator);
	}
	
	public DataTable GetRawDataExportIncidents(SupportCategory _currentSupportCategory, IList _currentAndSubCategoryIdList, bool _showPrivate, 
														DateTime _startDate, DateTime _endDate, string _sortColumn, string _sortOrder, Hashtable _treeBranches, bool _prepareForGUI, 
														Mandator _mandator, bool _includeTimeTrackingTotal)
	{
		return this.caseDAO.GetRawDataExport(_currentSupportCategory, _currentAndSubCategoryIdList, _showPrivate, _startDate, _endDate, _sortColumn, _sortOrder, _treeBranches, _prepareForGUI, _mandator, _includeTimeTrackingTotal);
	}
	
	public DataTable GetRawDataExportCaseWithSolution(SupportCategory _currentSupportCategory, IList _currentAndSubCategoryIdList, bool _showPrivate, 
														DateTime _startDate, DateTime _endDate, string _sortColumn, string _sortOrder, Hashtable _treeBranches, bool _prepareForGUI, 
														Mandator _mandator)
	{
		return this.caseDAO.GetRawDataExportCaseWithSolution(_currentSupportCategory, _currentAndSubCategoryIdList, _showPrivate, _startDate, _endDate, _sortColumn, _sortOrder, _treeBranches, _prepareForGUI, _mandator);
	}

		
	public DataTable GetRawDataExportCasesWithReactionTime(IList _currentAndSubCategoryList, bool _icludePrivateCases, long _tbPriorityId, DateTime _startDate, DateTime _endDate, string _sortColumn, string _sortDirection, Hashtable _treeBranches, Mandator _mandator)
	{
		return this.caseDAO.GetRawDataExportCasesWithReactionTime(_currentAndSubCategoryList, _icludePrivateCases, _tbPriorityId, _startDate, _endDate, _sortColumn, _sortDirection, _treeBranches, _mandator);
	}

	public DataTable GetRawDataExportCasesWithSolutionTime(IList _currentAndSubCategoryList, bool _includePrivateCases, long _tbPriorityId, DateTime _startDate, DateTime _endDate, string _sortColumn, string _sortDirection, Hashtable _treeBranches, Mandator _mandator)
	{
		return this.caseDAO.GetRawDataExportCasesWithSolutionTime(_currentAndSubCategoryList, _includePrivateCases, _tbPriorityId, _startDate, _endDate, _sortColumn, _sortDirection, _treeBranches, _mandator);
	}	
	
		
	public DataTable GetRawDataExportAggregatedCasesWithReactionTime(IList _currentAndSubCategoryList, bool _includePrivateCases, long _tbPriorityId, DateTime _startDate, DateTime _endDate, int _scale, Mandator _mandator)
	{
		return this.caseDAO.GetRawDataExportAggregatedCasesWithReactionTime(_currentAndSubCategoryList, _includePrivateCases, _tbPriorityId, _startDate, _endDate, _scale, _mandator);
	}

	public DataTable GetRawDataExportAggregatedCasesWithSolutionTime(IList _currentAndSubCategoryList, bool _includePrivateCases, long _tbPriorityId, DateTime _startDate, DateTime _endDate, int _scale, Mandator _mandator)
	{
		return this.caseDAO.GetRawDataExportAggregatedCasesWithSolutionTime(_currentAndSubCategoryList, _includePrivateCases, _tbPriorityId, _startDate, _endDate, _scale, _mandator);
	}	
	#endregion


	

	public void GetFirstLevelSolutionRate(IList _currentAndSubCategoryList, Mandator _mandator, DateTime _startDate, DateTime _endDate, ref double _dblSolutionQuote, ref int _iFirstLevelClosed, ref int _iClosedComplete)
	{
		// Fills both counts through the virtual GetLevelSolutionCount before the rate is derived.
		this.GetLevelSolutionCount(_currentAndSubCategoryList, _mandator , _startDate, _endDate, ref _iFirstLevelClosed, ref _iClosedComplete);
		
		// When no case was closed at first level, _dblSolutionQuote keeps whatever the caller
		// passed in. Because the first-level count is the total minus some rows, a positive count
		// means the total is positive and the division is safe.
		if (_iFirstLevelClosed > 0)
		{
			// A percentage rounded to two decimals: 30 of 40 gives 75, and 1 of 3 gives 33.33.
			_dblSolutionQuote = Math.Round((((double) _iFirstLevelClosed * 100) / ((double) _iClosedComplete)), 2);
		}
	}
	
	protected virtual void GetLevelSolutionCount(IList _currentAndSubCategoryList, Mandator _mandator, DateTime _startDate, DateTime _endDate, ref int _iFirstLevelClosed, ref int _iClosedComplete)
	{
		// The first-level count is all closed cases minus the rows the history DAO returns. For
		// example, 40 closed with 10 rows returned gives 30.
		_iClosedComplete = this.caseDAO.GetCountOfClosedCases(_currentAndSubCategoryList, _mandator, _startDate, _endDate);
		DataTable firstLevelClosed = this.caseHistoryEntryDAO.GetFirstLevelSolutionRate(_currentAndSubCategoryList, _startDate, _endDate, _mandator);
		_iFirstLevelClosed = _iClosedComplete - firstLevelClosed.Rows.Count;
	}
	
	
	
	#region first level solution time statistic methods

	public DataTable GetFirstLevelSolutionRateData(IList _currentAndSubCategoryList, DateTime _startDate, DateTime _endDate, Hashtable _treeBranches)
	{
		// The mandator always comes from the current user's role, not from the caller.
		Mandator userMandator = this.userContextManager.CurrentUser.currentRole.mandator;

		return this.caseDAO.GetFirstLevelSolutionRateData(_currentAndSubCategoryList, userMandator, _startDate, _endDate, _treeBranches);
	}
	#endregion


	#region methods for CaseEscalation
	
      [Transaction]
      public void UpdateCasesMeetingRequirementsForRepeatedLevel2EscalationMail(bool _considerResponseTime)
      {
		  
		  // Each escalation level has a virtual Get that reads the qualifying cases and an Update
		  // that changes them in bulk through the DAO inside a transaction.
		  this.caseDAO.UpdateCasesMeetingRequirementsForRepeatedLevel2EscalationMail(_considerResponseTime);
      }
      
      public virtual IList GetCasesMeetingRequirementsForLevel1Escalation(bool _considerResponseTime, bool _considerWorkingTimes)
      {
		  return caseDAO.LoadCasesMeetingRequirementsForLevel1Escalation(_considerResponseTime, _considerWorkingTimes);
      }
	  
      [Transaction]
      public void UpdateCasesMeetingRequirementsForLevel1Escalation(bool _considerResponseTime, bool _considerWorkingTimes)
      {
          caseDAO.UpdateCasesMeetingRequirementsForLevel1Escalation(_considerResponseTime, _considerWorkingTimes);
      }
		
      public virtual IList GetCasesMeetingRequirementsForLevel2Escalation(bool _considerResponseTime, bool _considerWorkingTimes)
      {
		  return caseDAO.LoadCasesMeetingRequirementsForLevel2Escalation(_considerResponseTime, _considerWorkingTimes);
      }

      [Transaction]
      public void UpdateCasesMeetingRequirementsForLevel2Escalation(bool _considerResponseTime, bool _considerWorkingTimes)
      {
          caseDAO.UpdateCasesMeetingRequirementsForLevel2Escalation(_considerResponseTime, _considerWorkingTimes);
      }



      public virtual IList GetCasesMeetingRequirementsForOverdueEscalation(bool _considerResponseTime, bool _considerWorkingTimes)
      {
		  return caseDAO.LoadCasesMeetingRequirementsForOverdueEscalation(_considerResponseTime, _considerWorkingTimes);
      }
	  
      public virtual IList GetCasesMeetingRequirementsForReopeningOnHold()
      {
		  return caseDAO.LoadCasesMeetingRequirementsForReopeningOnHold();
      }

      [Transaction]
      public void UpdateCasesMeetingRequirementsForOverdueEscalation(bool _considerResponseTime, bool _considerWorkingTimes)
      {
        caseDAO.UpdateCasesMeetingRequirementsForOverdueEscalation(_considerResponseTime, _considerWorkingTimes);
      }


	#endregion methods for CaseEscalation
	
	public IList GetIncidentsMeetingRequirementsForSurvey(long _caseClosedMailDelayMinutes)
	{
		// The mail delay in minutes is passed to the DAO unchanged.
		return this.caseDAO.LoadIncidentsMeetingRequirementsForSurvey(_caseClosedMailDelayMinutes);
	}

		
	}
}

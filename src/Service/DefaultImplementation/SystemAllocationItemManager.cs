/*
 * Exposes system allocation items to the service layer by forwarding each call to an injected DAO,
 * which must be set through the write-only property before any method runs. Lookups by id, by
 * configuration item and date, and by configuration items and a date range pass straight through,
 * as do saving and deleting; only the task lookup handles a DAO exception.
 */
using System;
using System.Collections;
using CalsaVel.Domain;
using CalsaVel.Data;

namespace CalsaVel.Service.DefaultImplementation
{
	public class SystemAllocationItemManager : ISystemAllocationItemManager
	{
		private ISystemAllocationItemDAO systemAllocationItemDAO;

		public ISystemAllocationItemDAO SystemAllocationItemDAO
		{
			set
			{
				systemAllocationItemDAO = value;
			}
		}

		#region ISystemAllocationItemManager Members

		public SystemAllocationItem GetSystemAllocationItemById(long _Id)
		{
			return systemAllocationItemDAO.LoadById(_Id);
		}

		public IList GetSystemAllocationItemsByConfigurationItemsAndDates(IList _configurationItems, DateTime _dateStart, DateTime _dateEnd)
		{
			return systemAllocationItemDAO.GetSystemAllocationItemsByConfigurationItemsAndDates(_configurationItems, _dateStart, _dateEnd);
		}

		public SystemAllocationItem GetSystemAllocationItemByConfigurationItemAndDate(ConfigurationItem _configurationItem, DateTime _date)
		{
			return systemAllocationItemDAO.LoadByConfigurationItemAndDate(_configurationItem, _date);
		}

		/// <summary>
		/// Turns the DAO's EmptyResultDataAccessException into a null return, so callers test for
		/// null when no item belongs to the task; other exceptions still propagate.
		/// </summary>
		public SystemAllocationItem GetSystemAllocationItemByTaskId(long taskId)
		{
			try
			{
				return systemAllocationItemDAO.LoadByTaskId(taskId);
			}
			catch(Spring.Dao.EmptyResultDataAccessException)
			{
				return null;
			}
		}
		
		public void SaveSystemAllocationItem(SystemAllocationItem _systemAllocationItem)
		{
			systemAllocationItemDAO.Save(_systemAllocationItem);
		}
		
		public void DeleteSystemAllocationItem(SystemAllocationItem _systemAllocationItem)
		{
			systemAllocationItemDAO.Delete(_systemAllocationItem);
		}

		#endregion
	}
}

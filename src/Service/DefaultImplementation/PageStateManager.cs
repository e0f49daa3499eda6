/*
 * Persists ASP.NET page state through an injected DAO instead of keeping it in the page. Save
 * serializes a Pair with a LosFormatter into a string row stored under a key and session id.
 * LoadPageState reads and deserializes that row, and RestorePageState does the same and then
 * removes it. The delete methods clear rows by key, by session or by age.
 */
using System;
using System.IO;
using System.Web.UI;
using log4net;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Service.DefaultImplementation
{
	/// <summary>
	/// The PageState object manager class.
	/// <seealso cref="CalsaVel.Data.DefaultImplementation.PageStateDAO"/>
	/// </summary>
	public class PageStateManager : IPageStateManager
	{
		protected static ILog log = LogManager.GetLogger(typeof(PageStateManager));

		private LosFormatter losFormatter;

		private LosFormatter LosFormatter
		{
			get
			{
				// The formatter is created on first use and reused by every later save and load on
				// this instance.
				if (this.losFormatter == null)
				{
					this.losFormatter = new LosFormatter();
				}
				return this.losFormatter;
			}
		}

		/// <summary>
		/// PageStateDAO object resolved with Spring.
		/// <seealso cref="CalsaVel.Data.IPageStateDAO"/>
		/// </summary>
		public IPageStateDAO PageStateDAO { get; set; }

		/// <summary cref="CalsaVel.Service.IPageStateManager.Save">
		/// <see cref="CalsaVel.Service.IPageStateManager.Save" />
		/// </summary>
		public void Save(String _sessionId, String _key, Pair _pageStatePair, IStateFormatter _formatter)
		{
			// A null pair stores nothing and raises no error.
			if (_pageStatePair != null)
			{
				PageState tmp_pageState = new PageState();
				tmp_pageState.Key = _key;
				tmp_pageState.SessionId = _sessionId;
				tmp_pageState.DateCreated = DateTime.UtcNow;

				TextWriter tmp_writer = new StringWriter();
				this.LosFormatter.Serialize(tmp_writer, _pageStatePair);
				tmp_pageState.Value = tmp_writer.ToString();

				this.PageStateDAO.Save(tmp_pageState);
			}
		}

		/// <summary cref="CalsaVel.Service.IPageStateManager.RestorePageState">
		/// <see cref="CalsaVel.Service.IPageStateManager.RestorePageState" />
		/// </summary>
		public Pair RestorePageState(String _key, IStateFormatter _formatter)
		{
			Pair tmp_pagePair = LoadPageState(_key, _formatter);
			// The row is deleted after loading, so a key can be restored only once. The delete is
			// attempted even when no row was found and null is returned.
			this.Delete(_key);
			return tmp_pagePair;
		}

		/// <summary cref="CalsaVel.Service.IPageStateManager.LoadPageState">
		/// <see cref="CalsaVel.Service.IPageStateManager.LoadPageState" />
		/// </summary>
		public Pair LoadPageState(String _key, IStateFormatter _formatter)
		{
			Pair tmp_pagePair;

			try
			{
				PageState tmp_pageState = this.PageStateDAO.LoadByPageStateKey(_key);
				tmp_pagePair = (Pair)this.LosFormatter.Deserialize(tmp_pageState.Value);
			}
			catch (Spring.Dao.EmptyResultDataAccessException ex)
			{
				log.Debug(ex);
				tmp_pagePair = null;
			}

			return tmp_pagePair;
		}

		/// <summary cref="CalsaVel.Service.IPageStateManager.Delete">
		/// <see cref="CalsaVel.Service.IPageStateManager.Delete" />
		/// </summary>
		public bool Delete(String _key)
		{
			return this.PageStateDAO.DeletePageState(_key);
		}

		/// <summary cref="CalsaVel.Service.IPageStateManager.DeleteAllOfSession">
		/// <see cref="CalsaVel.Service.IPageStateManager.DeleteAllOfSession" />
		/// </summary>
		public int DeleteAllOfSession(String _sessionId)
		{
			return this.PageStateDAO.DeleteAllPageStatesOfSession(_sessionId);
		}

		/// <summary cref="CalsaVel.Service.IPageStateManager.CleanupOldPageStateData">
		/// <see cref="CalsaVel.Service.IPageStateManager.CleanupOldPageStateData" />
		/// </summary>
		public int CleanupOldPageStateData(int _pageStateExpirationPeriod)
		{
			// The period is in hours: with 24, the cutoff handed to the DAO is 24 hours before the
			// current UTC time.
			DateTime tmp_dateToCheck = DateTime.UtcNow.AddHours(_pageStateExpirationPeriod * -1);
			return this.PageStateDAO.DeleteOlderPageStates(tmp_dateToCheck);
		}
	}
}

using System;
using CalsaVel.Domain;

namespace CalsaVel.Data {

	/// <summary>
	/// List of methods for stored page states
	/// </summary>
	public interface IPageStateDAO {
		/// <summary>
		/// Stores a page state under its key.
		/// </summary>
		void Save(PageState _pageState);

		PageState LoadByPageStateKey(string _key);

		/// <summary>
		/// Returns whether a page state with this key existed and was removed.
		/// </summary>
		bool DeletePageState(string _key);

		/// <summary>
		/// Returns how many page states were removed for the session.
		/// </summary>
		int DeleteAllPageStatesOfSession(string _sessionId);

		/// <summary>
		/// Removes page states older than the date and returns how many were removed.
		/// </summary>
		int DeleteOlderPageStates(DateTime _date);
	}
}

using System.Data;
using CalsaVel.Domain;

namespace CalsaVel.Data {

	/// <summary>
	/// List of methods for Note Object Query
	/// </summary>
	public interface INoteDAO {
		/// <summary>
		/// Loads one note by its database id.
		/// </summary>
		Note LoadById(long _id);

		void Save(Note _note);

		DataTable LoadNotesByUser(User _user);

		void Delete(Note _note);

		/// <summary>
		/// Returns how many notes the user owns.
		/// </summary>
		int GetNumberOfUserNotes(User _user);
	}
}

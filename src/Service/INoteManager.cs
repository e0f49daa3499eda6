using System;
using System.Data;

using CalsaVel.Domain;

namespace CalsaVel.Service
{
    /// <summary>
    /// Contract for managing user notes; delete only flags a note as deleted.
    /// </summary>
    public interface INoteManager
    {
        Note LoadById(long _id);

        void Save(Note _note);

        DataTable LoadNotesByUser(User _user);

        /// <summary>
        /// Flags the note as deleted. Does not remove it from the database.
        /// </summary>
        void Delete(Note _note);

        /// <summary>
        /// Returns how many notes the user has.
        /// </summary>
        int GetNumberOfUserNotes(User _user);
    }
}

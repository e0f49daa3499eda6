using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Service.DefaultImplementation
{
    /// <summary>
    /// Implementation of <see cref="INoteManager"/>
    /// </summary>
    public class NoteManager: INoteManager
    {

        #region properties

        /// <summary>
        /// <see cref="INoteDAO"/> reference
        /// </summary>
        public INoteDAO NoteDAO { set { this.noteDAO = value; } }

        #endregion
        #region methods

        // IOC

        private INoteDAO noteDAO;

        /// <summary>
        /// Loads <see cref="Domain.Note"/> BO by primary id 
        /// </summary>
        /// <param name="_id"><see cref="Domain.Note.Id"/></param>
        /// <returns><see cref="Note"/>. Null if note does not exist for given id</returns>
        public Note LoadById(long _id)
        {
            // Every method only forwards to the DAO. NoteDAO has a setter only and must be
            // injected before any call, or noteDAO is null and each call throws
            // NullReferenceException.
            return noteDAO.LoadById(_id);
        }

        /// <summary>
        /// Save or update <see cref="Note"/>. 
        /// </summary>
        /// <param name="_note"></param>
        public void Save(Note _note)
        {
            // Whether this inserts or updates is up to the DAO; this manager adds no checks of its
            // own.
            noteDAO.Save(_note);
        }

        /// <summary>
        /// Load datatable of user notes
        /// </summary>
        /// <param name="_user">The user</param>
        /// <returns>the DataTable</returns>
        public DataTable LoadNotesByUser(User _user)
        {
            // The shape of the returned DataTable is set by the DAO query; this method does not
            // change it.
            return noteDAO.LoadNotesByUser(_user);
        }

        /// <summary>
        /// Deletes a note
        /// </summary>
        /// <param name="_note">The <see cref="Note"/> to delete</param>
        public void Delete(Note _note)
        {
            noteDAO.Delete(_note);
        }

        /// <summary>
        /// Gets the number of notes for a given user
        /// </summary>
        /// <param name="_user">The user</param>
        /// <returns>The number of notes</returns>
        public int GetNumberOfUserNotes(User _user) { return noteDAO.GetNumberOfUserNotes(_user); }
        #endregion
    }
}

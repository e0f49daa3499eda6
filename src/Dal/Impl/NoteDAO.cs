using System;
using System.Data;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Dal.Impl
{
    public class NoteDAO : AbstractDAO, INoteDAO
    {
        public Note LoadById(long _id)
        {
            return LoadById<Note>(_id);
        }

        public void Save(Note _note)
        {
            SaveObject(_note);
        }

        /// <summary>
        /// The columns of tbNote, newest first.
        /// </summary>
        public DataTable LoadNotesByUser(User _user)
        {
            return Query("SELECT * FROM tbNote WHERE tbUser_ID = @p0 ORDER BY dateCreated DESC, tbNote_ID DESC", _user);
        }

        public void Delete(Note _note)
        {
            DeleteObject(_note);
        }

        public int GetNumberOfUserNotes(User _user)
        {
            return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM tbNote WHERE tbUser_ID = @p0", _user));
        }
    }
}

/*
 * Passes loads and saves of AttachmentHeader straight to an injected IAttachmentHeaderDAO and adds
 * no logic of its own. The DAO is set through a write-only property and must be assigned before
 * Load or Save is called, since both dereference it.
 */
using CalsaVel.Domain;
using CalsaVel.Data;

namespace CalsaVel.Service.DefaultImplementation
{
    public class AttachmentHeaderManager : IAttachmentHeaderManager
    {
        #region attributes

        private IAttachmentHeaderDAO _attachmentHeaderDAO;

        #endregion attributes

        #region properties

        public IAttachmentHeaderDAO AttachmentHeaderDAO
        {
            set { _attachmentHeaderDAO = value; }
        }

        #endregion properties

        #region public methods

        /// <summary>
        /// loads the AttachmentHeader
        /// </summary>
        public AttachmentHeader Load(long _attachmentHeaderId)
        {
            return _attachmentHeaderDAO.Load(_attachmentHeaderId);
        }

        /// <summary>
        /// saves the AttachmentHeader
        /// </summary>
        public void Save(AttachmentHeader _attachmentHeader)
        {
            _attachmentHeaderDAO.Save(_attachmentHeader);
        }
        #endregion public methods
    }
}

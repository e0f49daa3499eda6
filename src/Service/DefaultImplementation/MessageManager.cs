using System.Collections;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Service.DefaultImplementation
{
	/// <summary>
	/// Summary description for MessageManager.
	/// </summary>
	public class MessageManager : IMessageManager
	{
		private IMessageDAO messageDAO;
        
		/// <summary>
		/// MessageDAO object resolved with Spring.
		/// <seealso cref="CalsaVel.Data.IMessageDAO"/>
		/// </summary>
		public IMessageDAO MessageDAO
		{
			set { this.messageDAO = value; }
		}

		/// <summary cref="IMessageManager.LoadById(long)">
		/// <see cref="IMessageManager.LoadById(long)"/>
		/// </summary>
		public Message LoadById(long _id)
		{
			// Every call passes straight through to the DAO, with no extra checks or caching in
			// this class.
			return this.messageDAO.LoadById(_id);
		}

		/// <summary cref="CalsaVel.Service.IMessageManager.Save ">
		/// <see cref="CalsaVel.Service.IMessageManager.Save" />
		/// </summary>
		public void Save(Message _message)
		{
			this.messageDAO.Save(_message);
		}

		/// <summary>
		/// <see cref="IMessageManager.GetMessagesByCase"/>
		/// </summary>
		public IList GetMessagesByCase(Case _case)
		{
			return this.messageDAO.LoadMessagesByCase(_case);
		}
	}
}

using System.Collections;
using CalsaVel.Domain;

namespace CalsaVel.Data {

	/// <summary>
	/// List of methods for Message Object Query
	/// </summary>
	public interface IMessageDAO {
		/// <summary>
		/// Loads one message by its database id.
		/// </summary>
		Message LoadById(long _id);

		void Save(Message _message);

		/// <summary>
		/// Returns all messages stored for the given case.
		/// </summary>
		IList LoadMessagesByCase(Case _case);
	}
}

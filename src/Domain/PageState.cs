 using System;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{

/// <summary>
/// Store the page state for one session.
/// </summary>
	[Serializable]
    [PersistentClass("tbPageState", "tbPageState_ID")]
	public class PageState : Persistent
	{
		/// <summary>
		/// The key of the page state.
		/// </summary>
        [PersistentProperty("pageStateKey")]
        public String Key{ get; set; }
        
        /// <summary>
		/// The value of the page state.
		/// </summary>
        [PersistentProperty("value")]
        public String Value { get; set; }

        /// <summary>
		/// The session ID of the page state.
		/// </summary>
        [PersistentProperty("sessionId")]
        public String SessionId { get; set; }

        /// <summary>
		/// The date when the page state has been created.
		/// </summary>
        [PersistentProperty("dateCreated")]
        public DateTime DateCreated { get; set; }
	}
}

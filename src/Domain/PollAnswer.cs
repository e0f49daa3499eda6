using System;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	/// <summary>
	/// PollAnswer entity for client side satisfaction poll.
	/// 
	/// The PollAnswer entity holds one answer option for a question
	/// (identified by its number) of a Poll.
	/// 
	/// </summary>
	[Serializable, PersistentClass("tbPollAnswer", "tbPollAnswer_ID")]
    public class PollAnswer : Persistent
    {
		/// <summary>
		/// Defaults to 1, the first question slot of the Poll; the shown code does not check that
		/// the value stays within 1 to 10.
		/// </summary>
		private int _questionNo = 1;


		[PersistentProperty("questionNo")]
		public int questionNo
		{
			get { return _questionNo; }
			set { _questionNo = value; }
		}

		private string _text = string.Empty;

		[PersistentProperty("text")]
		public string text
		{
			get { return _text; }
			set { _text = value; }
		}

		private string _value = string.Empty;

		/// <summary>
		/// The property is named Value while the backing field is _value, so the setter's "value"
		/// keyword is distinct from the field.
		/// </summary>
		[PersistentProperty("value")]
		public string Value
		{
			get { return _value; }
			set { _value = value; }
		}

		/// <summary>
		/// Auto-property, so it starts at 0, unlike questionNo which starts at 1.
		/// </summary>
		[PersistentProperty("sortOrder")]
        public int SortOrder
        {
            get;
            set;
        }


		/// <summary>
		/// Self-reference through tbParentPollAnswer_ID, in the same way Poll links to its parent
		/// poll.
		/// </summary>
		[PersistentProperty("tbParentPollAnswer_ID", Type = PersistentProperty.FK)]
		public virtual PollAnswer parentPollAnswer
		{
			get { return _parentPollAnswer; }
			set { _parentPollAnswer = value; }
		}
		private PollAnswer _parentPollAnswer;

		[PersistentProperty("tbPoll_ID", Type = PersistentProperty.FK)]
		public virtual Poll poll
		{
			get	{ return _poll; }
			set	{ _poll = value; }
		}
		private Poll _poll;
    }
}

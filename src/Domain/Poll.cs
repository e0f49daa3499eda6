/*
 * Maps one satisfaction poll row in tbPoll: a name, intro text, an active flag, ten fixed question
 * texts plus a comment prompt, and foreign keys to a parent poll, a locale and a Mandator. The
 * questions are separate columns rather than a list, so a poll holds at most ten questions plus
 * the comment. Adding a question therefore needs a new field, property and column. PollAnswer rows
 * point back to a poll and carry the number of the question their option belongs to.
 */
using System;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	/// <summary>
	/// Poll entity for client side satisfaction poll.
	/// 
	/// The Poll entity contains the questions that a customer should answer.
	/// 
	/// </summary>
	[Serializable, PersistentClass("tbPoll", "tbPoll_ID")]
    public class Poll : Persistent
    {
		/// <summary>
		/// The question backing fields are declared together here, while the other backing fields
		/// sit after their properties. All texts start empty, not null.
		/// </summary>
		private string _question01 = string.Empty;
        private string _question02 = string.Empty;
        private string _question03 = string.Empty;
        private string _question04 = string.Empty;
        private string _question05 = string.Empty;
        private string _question06 = string.Empty;
        private string _question07 = string.Empty;
        private string _question08 = string.Empty;
        private string _question09 = string.Empty;
        private string _question10 = string.Empty;
        private string _questionComment = string.Empty;
        
        [PersistentProperty("name")]
        public string name
        {
            get { return _name; }
			set { _name = value; }
		}
		private string _name = string.Empty;


		[PersistentProperty("pollText")]
		public string pollText
		{
			get { return _pollText; }
			set { _pollText = value; }
		}
		private string _pollText = string.Empty;


		[PersistentProperty("isActive")]
		public bool isActive
		{
			get { return _isActive; }
			set { _isActive = value; }
		}
		/// <summary>
		/// New polls start inactive.
		/// </summary>
		private bool _isActive = false;


		[PersistentProperty("question01")]
		public string question01
		{
			get { return _question01; }
			set { _question01 = value; }
		}

		[PersistentProperty("question02")]
		public string question02
		{
			get { return _question02; }
			set { _question02 = value; }
		}

		[PersistentProperty("question03")]
		public string question03
		{
			get { return _question03; }
			set { _question03 = value; }
		}

		[PersistentProperty("question04")]
		public string question04
		{
			get { return _question04; }
			set { _question04 = value; }
		}

		[PersistentProperty("question05")]
		public string question05
		{
			get { return _question05; }
			set { _question05 = value; }
		}

		[PersistentProperty("question06")]
		public string question06
		{
			get { return _question06; }
			set { _question06 = value; }
		}

		[PersistentProperty("question07")]
		public string question07
		{
			get { return _question07; }
			set { _question07 = value; }
		}

		[PersistentProperty("question08")]
		public string question08
		{
			get { return _question08; }
			set { _question08 = value; }
		}

		[PersistentProperty("question09")]
		public string question09
		{
			get { return _question09; }
			set { _question09 = value; }
		}

		[PersistentProperty("question10")]
		public string question10
		{
			get { return _question10; }
			set { _question10 = value; }
		}

		[PersistentProperty("questionComment")]
		public string questionComment
		{
			get { return _questionComment; }
			set { _questionComment = value; }
		}

		/// <summary>
		/// References another Poll through tbParentPoll_ID. The reference starts null, so a poll
		/// without a parent has no value here.
		/// </summary>
		[PersistentProperty("tbParentPoll_ID", Type = PersistentProperty.FK)]
		public virtual Poll parentPoll
		{
			get { return _parentPoll; }
			set { _parentPoll = value; }
		}
		private Poll _parentPoll;

		[PersistentProperty("tbLocale_ID", Type = PersistentProperty.FK)]
		public virtual Locale locale
		{
			get	{ return _locale; }
			set	{ _locale = value; }
		}
		private Locale _locale;

		/// <summary>
		/// The property shares its name with the Mandator type and maps the tbMandator_ID column.
		/// </summary>
		[PersistentProperty("tbMandator_ID", Type = PersistentProperty.FK)]
		public virtual Mandator Mandator
		{
			get	{ return _mandator; }
			set	{ _mandator = value; }
		}
		private Mandator _mandator;


    }
}

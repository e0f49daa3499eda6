/*
 * Stores one completed poll for a support case: a reference to the poll, up to ten chosen answers
 * in fixed numbered slots, a free comment and the creation date. Every reference starts null and
 * is kept in its own foreign-key column, so an unanswered slot is simply a null reference. The
 * class only holds these values; matching slots to the poll's questions is not done here.
 */
using System;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
    /// <summary>
    /// CasePoll.
    /// </summary>
    [Serializable]
    [PersistentClass("tbCasePoll", "tbCasePoll_ID")]
    public class CasePoll : Persistent
    {
        /// <summary>
        /// The poll reference and the answer slots are set independently of one another.
        /// </summary>
        private Poll _poll;
        /// <summary>
        /// Getter/Setter
        /// </summary>
        [PersistentProperty("tbPoll_ID", Type = PersistentProperty.FK)]
        public virtual Poll poll
        {
            get { return _poll; }
            set { _poll = value; }
        }

        /// <summary>
        /// Foreign-key reference to the case this poll belongs to; it starts null.
        /// </summary>
        private Case _supportCase;
        /// <summary>
        /// Getter/Setter
        /// </summary>
        [PersistentProperty("tbSupportCase_ID", Type = PersistentProperty.FK)]
        public virtual Case supportCase
        {
            get { return _supportCase; }
            set { _supportCase = value; }
        }

        /// <summary>
        /// Free text that starts as an empty string rather than null.
        /// </summary>
        private string _comment = string.Empty;
        /// <summary>
        /// Getter/Setter
        /// </summary>
        [PersistentProperty("comment")]
        public string comment
        {
            get { return _comment; }
            set { _comment = value; }
        }
        
        /// <summary>
        /// Slots answer01 to answer10 map one to one onto columns tbPollAnswer01_ID to
        /// tbPollAnswer10_ID. There is no collection, so an eleventh answer would need a new
        /// property and column, and code that reads every answer must visit each slot by name.
        /// </summary>
        private PollAnswer _answer01;
        /// <summary>
        /// Getter/Setter
        /// </summary>
        [PersistentProperty("tbPollAnswer01_ID", Type = PersistentProperty.FK)]
        public virtual PollAnswer answer01
        {
            get { return _answer01; }
            set { _answer01 = value; }
        }
        
        private PollAnswer _answer02;
        /// <summary>
        /// Getter/Setter
        /// </summary>
        [PersistentProperty("tbPollAnswer02_ID", Type = PersistentProperty.FK)]
        public virtual PollAnswer answer02
        {
            get { return _answer02; }
            set { _answer02 = value; }
        }
        
        /// <summary>
        /// Slots are independent: answer03 may hold a value while answer02 stays null, so readers
        /// should not stop at the first empty slot.
        /// </summary>
        private PollAnswer _answer03;
        /// <summary>
        /// Getter/Setter
        /// </summary>
        [PersistentProperty("tbPollAnswer03_ID", Type = PersistentProperty.FK)]
        public virtual PollAnswer answer03
        {
            get { return _answer03; }
            set { _answer03 = value; }
        }
        
        private PollAnswer _answer04;
        /// <summary>
        /// Getter/Setter
        /// </summary>
        [PersistentProperty("tbPollAnswer04_ID", Type = PersistentProperty.FK)]
        public virtual PollAnswer answer04
        {
            get { return _answer04; }
            set { _answer04 = value; }
        }
        
        /// <summary>
        /// The remaining slots work like the first ones: plain getters and setters with no check on
        /// the stored answer.
        /// </summary>
        private PollAnswer _answer05;
        /// <summary>
        /// Getter/Setter
        /// </summary>
        [PersistentProperty("tbPollAnswer05_ID", Type = PersistentProperty.FK)]
        public virtual PollAnswer answer05
        {
            get { return _answer05; }
            set { _answer05 = value; }
        }
        
        private PollAnswer _answer06;
        /// <summary>
        /// Getter/Setter
        /// </summary>
        [PersistentProperty("tbPollAnswer06_ID", Type = PersistentProperty.FK)]
        public virtual PollAnswer answer06
        {
            get { return _answer06; }
            set { _answer06 = value; }
        }
        
        private PollAnswer _answer07;
        /// <summary>
        /// Getter/Setter
        /// </summary>
        [PersistentProperty("tbPollAnswer07_ID", Type = PersistentProperty.FK)]
        public virtual PollAnswer answer07
        {
            get { return _answer07; }
            set { _answer07 = value; }
        }
        
        private PollAnswer _answer08;
        /// <summary>
        /// Getter/Setter
        /// </summary>
        [PersistentProperty("tbPollAnswer08_ID", Type = PersistentProperty.FK)]
        public virtual PollAnswer answer08
        {
            get { return _answer08; }
            set { _answer08 = value; }
        }
        
        private PollAnswer _answer09;
        /// <summary>
        /// Getter/Setter
        /// </summary>
        [PersistentProperty("tbPollAnswer09_ID", Type = PersistentProperty.FK)]
        public virtual PollAnswer answer09
        {
            get { return _answer09; }
            set { _answer09 = value; }
        }
        
        private PollAnswer _answer10;
        /// <summary>
        /// Getter/Setter
        /// </summary>
        [PersistentProperty("tbPollAnswer10_ID", Type = PersistentProperty.FK)]
        public virtual PollAnswer answer10
        {
            get { return _answer10; }
            set { _answer10 = value; }
        }

        /// <summary>
        /// Stays DateTime.MinValue until a caller assigns it, so MinValue marks a date that was
        /// never set.
        /// </summary>
        private DateTime _dateCreated = DateTime.MinValue;
        /// <summary>
        /// Getter/Setter
        /// </summary>
        [PersistentProperty("dateCreated")]
        public DateTime dateCreated
        {
            get { return _dateCreated; }
            set { _dateCreated = value; }
        }
    }
}

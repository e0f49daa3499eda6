/*
 * Persisted ITIL priority record holding an identifier, a discriminator text, an integer weight
 * and its Mandator, all as plain field wrappers.
 */
using System;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
    [Serializable]
    [PersistentClass("tbITILPriority", "tbITILPriority_ID")]
    public class ITILPriority : Persistent
    {
		/// <summary>
		/// The three constants are the strings "1", "2" and "3". They compare as text, and C# does
		/// not treat them as equal to the ints 1, 2 and 3.
		/// </summary>
		public const String ITILPriority1 = "1";
		public const String ITILPriority2 = "2";
		public const String ITILPriority3 = "3";

        #region Properties
        [PersistentProperty("boITILPriorityId")]
        public string boITILPriorityId
        {
            set { _boITILPriorityId = value; }
            get { return _boITILPriorityId; }
        }

        [PersistentProperty("discriminator")]
        public string discriminator
        {
            set { _discriminator = value; }
            get { return _discriminator; }
        }

        /// <summary>
        /// Defaults to 0. The setter accepts any int, including negatives.
        /// </summary>
        [PersistentProperty("weight")]
        public int weight
        {
            set { _weight = value; }
            get { return _weight; }
        }
		#endregion
		#region Association properties
		[PersistentProperty("tbMandator_ID", Type = PersistentProperty.FK)]
		virtual public Mandator mandator
		{
			set { _mandator = value; }
			get { return _mandator; }
		}
		#endregion
		#region Member variables
        private string _boITILPriorityId = string.Empty;
		private string _discriminator = string.Empty;
		private int _weight = 0;
		private Mandator _mandator;
		#endregion
	}
}

/*
 * Extends Case with fields used only by Problem rows: benchmark text and comment, a web-service
 * send flag, an external action log, an external status and ticket ids, two extra titles and a
 * malfunction flag. It maps to the same tbSupportCase table and key column as Case. Its
 * constructor sets the discriminator to "P", so saved rows can be told apart from plain cases.
 */
using System;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	/// <summary>
	/// A Problem is a Case stored in the same support case table,
	/// distinguished by its discriminator.
	/// </summary>
	[Serializable, PersistentClass("tbSupportCase", "tbSupportCase_ID")]
	public class Problem : Case
	{
		public const string DISCRIMINATOR_PROBLEM = "P";

		/// <summary>
		/// The base class field initializer sets the discriminator to "I" before this body runs.
		/// The assignment must therefore stay in the constructor, or new Problems would be saved
		/// with the incident code.
		/// </summary>
		public Problem()
		{
			discriminator = DISCRIMINATOR_PROBLEM;
		}

		private string benchmark = string.Empty;

		[PersistentProperty("benchmark")]
		public string Benchmark
		{
			get	{ return benchmark; }
			set	{ benchmark = value; }
		}
		private string benchmarkComment = string.Empty;

		[PersistentProperty("benchmarkComment")]
		public string BenchmarkComment
		{
			get	{ return benchmarkComment; }
			set	{ benchmarkComment = value; }
		}

		/// <summary>
		/// This flag and the string and bool columns below start as false or empty, never null, on
		/// a new Problem.
		/// </summary>
		private bool sendOverWebService = false;

		[PersistentProperty("sendOverWebService")]
		public bool SendOverWebService
		{
			get	{ return sendOverWebService; }
			set	{ sendOverWebService = value; }
		}

		private string externalActionLog = string.Empty;

		[PersistentProperty("externalActionLog")]
		public string ExternalActionLog
		{
			get	{ return externalActionLog; }
			set	{ externalActionLog = value; }
		}
		private string externalLastStatus = string.Empty;

		[PersistentProperty("externalLastStatus")]
		public string ExternalLastStatus
		{
			get	{ return externalLastStatus; }
			set	{ externalLastStatus = value; }
		}
		private string externalTicketId = string.Empty;

		[PersistentProperty("externalTicketId")]
		public string ExternalTicketId
		{
			get	{ return externalTicketId; }
			set	{ externalTicketId = value; }
		}
		private string externalTicketId2 = string.Empty;

		[PersistentProperty("externalTicketId2")]
		public string ExternalTicketId2
		{
			get	{ return externalTicketId2; }
			set	{ externalTicketId2 = value; }
		}
		private string problemTitle2 = string.Empty;

		[PersistentProperty("problemTitle2")]
		public string ProblemTitle2
		{
			get	{ return problemTitle2; }
			set	{ problemTitle2 = value; }
		}
		private string problemTitle3 = string.Empty;

		[PersistentProperty("problemTitle3")]
		public string ProblemTitle3
		{
			get	{ return problemTitle3; }
			set	{ problemTitle3 = value; }
		}
		private bool malfunction = false;

		[PersistentProperty("malfunction")]
		public bool Malfunction
		{
			get	{ return malfunction; }
			set	{ malfunction = value; }
		}
	}
}

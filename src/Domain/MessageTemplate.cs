using System;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	/// <summary>
	/// Domain object of MessageTemplate. It maps the same table as EmailTemplate; its subject and
	/// body are Descriptions keyed by the translation ids below.
	/// </summary>
	[Serializable]
	[PersistentClass("tbEmailTemplate", "tbEmailTemplate_ID")]
	public class MessageTemplate : Persistent
	{
		#region Persistent Properties

		/// <summary>
		/// The template name, e.g. "incident.close".
		/// </summary>
		[PersistentProperty("boEmailTemplateId")]
		public string boMessageTemplateId { get; set; } = string.Empty;

		/// <summary>
		/// Internal templates are copied to every new mandator.
		/// </summary>
		[PersistentProperty("isInternal")]
		public bool isInternal { get; set; }

		[PersistentProperty("tbMandator_ID", Type = PersistentProperty.FK)]
		public virtual Mandator mandator { get; set; }
		#endregion

		#region Properties

		/// <summary>
		/// The boDescriptionId of the subject.
		/// </summary>
		public string boTranslationIdSubject
		{
			get { return CreateSubjectTranslationBoId(boMessageTemplateId); }
		}

		/// <summary>
		/// The boDescriptionId of the body.
		/// </summary>
		public string boTranslationIdBody
		{
			get { return CreateBodyTranslationBoId(boMessageTemplateId); }
		}
		#endregion

		#region Methods

		public static string CreateSubjectTranslationBoId(string _boTemplateId)
		{
			return _boTemplateId + ".Subject";
		}

		public static string CreateBodyTranslationBoId(string _boTemplateId)
		{
			return _boTemplateId + ".Body";
		}
		#endregion
	}
}

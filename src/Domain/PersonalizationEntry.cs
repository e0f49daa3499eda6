/*
 * Persists a personalization entry in tbPersonalizationEntry that ties a User, a Role and a
 * Mandator together through three foreign keys. Each reference starts null, and the class does not
 * require any of them to be set.
 */
using System;
using System.Xml.Serialization;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	[Serializable]
	[PersistentClass( "tbPersonalizationEntry", "tbPersonalizationEntry_ID" )]
	public class PersonalizationEntry : Persistent
	{
		User   user = null;
		Role   role = null;
		Mandator mandator = null;

		[PersistentProperty("tbUser_ID", Type=PersistentProperty.FK)]
		public virtual User User
		{
			get {return this.user;}
			set {this.user=value;}
		}
		[PersistentProperty("tbRole_ID", Type=PersistentProperty.FK)]
		public virtual Role Role
		{
			get {return this.role;}
			set {this.role=value;}
		}
		[PersistentProperty("tbMandator_ID", Type=PersistentProperty.FK)]
		public virtual Mandator Mandator
		{
			get {return this.mandator;}
			set {this.mandator=value;}
		}
	}
}

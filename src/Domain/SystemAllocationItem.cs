/*
 * Maps a dated, described allocation entry for a ConfigurationItem in tbSystemAllocationItem, with
 * a visibility flag and an in-memory task list.
 */
using System;
using System.Xml.Serialization;
using CalsaVel.Domain.PersistenceSupport;

namespace CalsaVel.Domain
{
	[Serializable]
	[PersistentClass( "tbSystemAllocationItem", "tbSystemAllocationItem_ID" )]
	public class SystemAllocationItem : Persistent
	{
		private string _description = string.Empty;
		/// <summary>
		/// Defaults to the local time at construction, not to DateTime.MinValue as the other domain
		/// dates do.
		/// </summary>
		private DateTime _dateItem = DateTime.Now;
		private bool _visibility;

		private ConfigurationItem _configurationItem;
		/// <summary>
		/// Has no PersistentProperty attribute and starts null, so a caller must assign a list
		/// before adding to it.
		/// </summary>
		private System.Collections.ArrayList _tasks;

		[PersistentProperty("description")]
		public string description
		{
			get {return _description;}
			set {_description = value;}
		}
		[PersistentProperty("dateItem")]
		public DateTime dateItem
		{
			get {return _dateItem;}
			set {_dateItem = value;}
		}
		[PersistentProperty("visibility")]
		public bool visibility
		{
			get {return _visibility; }
			set {_visibility = value; }
		}
		[PersistentProperty("tbConfigurationItem_ID", Type=PersistentProperty.FK)]
		public virtual ConfigurationItem configurationItem
		{
			get {return _configurationItem; }
			set {_configurationItem = value; }
		}
		public System.Collections.ArrayList tasks
		{
			get {return _tasks; }
			set {_tasks = value; }
		}
	}
}

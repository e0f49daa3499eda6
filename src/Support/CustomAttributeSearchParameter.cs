using System;

namespace CalsaVel.Support
{
    /// <summary>	
	/// A transient parameter object that contains the needed information to find custom attributes.
	/// </summary>
	[Serializable]
	public class CustomAttributeSearchParameter
	{
       
		private string _objectPath = string.Empty;
		private string _customAttributeBoId = string.Empty;
		private long _customAttributeHeaderId = 0;
		

		/// <summary>
		/// Gets or sets the name of the object that holds the custom attribute header
		/// and of the additional properties.
		/// </summary>
		public string objectPath
		{
			get{return this._objectPath;}
			set{this._objectPath = value;}
		}

		/// <summary>
		/// Gets or sets the bo-id of the custom attribute that holds the searched value.
		/// </summary>
		public string customAttributeBoId
		{
			get{return this._customAttributeBoId;}
			set{this._customAttributeBoId = value;}
		}
		
		/// <summary>
		/// Gets or sets the id of the CustomAttributeHeader.
		/// </summary>
		public long customAttributeHeaderId
		{
			get{return this._customAttributeHeaderId;}
			set{this._customAttributeHeaderId = value;}
		}
        


	}
}

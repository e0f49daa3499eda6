/*
 * Resolves ATTRIBUTE: placeholders by building a nested Hashtable of custom-attribute values and
 * passing it to TemplateManager.ParsePlaceholders as the data object. Each tag is split into an
 * object path and an attribute template id, and the CustomAttributeHeader id is read from the
 * object that the path reaches. All tags that have both ids are loaded through the injected
 * manager in one query. Each value is stored under the tag's own path, ending in "attribute" plus
 * the id, so the same path finds it again while the placeholders are parsed. Tags that lack either
 * id get a null entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Text.RegularExpressions;

using CalsaVel.Domain;
using CalsaVel.Domain.PersistenceSupport;
using CalsaVel.Service;

namespace CalsaVel.Support
{
	[Serializable]
	public class TemplateProcessorCustomAttributes : ITemplateProcessor
	{
		public const string ATTRIBUTE_TAG = "ATTRIBUTE:";
		
		protected const string ATTRIBUTE_PROPERTY = "attribute";

		private ICustomAttributeManager customAttributeManager;

		
		public ICustomAttributeManager CustomAttributeManager
		{
			set { this.customAttributeManager = value; }
		}
        

		public string ParseTemplate(string _text, object _dataObject, TemplateManager _templateManager)
		{
			string text = _text;
			

			if(text.Contains(ATTRIBUTE_TAG))
			{
				Hashtable customAttributeData = PrepareCustomAttributeData(text, _dataObject);
				
				text = _templateManager.ParsePlaceholders(text, ATTRIBUTE_TAG, customAttributeData);
			}

			return text;
		} // EOF ParseTemplate


		private Hashtable PrepareCustomAttributeData(string _text, object _dataObject)
		{
			// Only literal bracket tags are matched here; tags still written as %5B...%5D are
			// decoded later inside ParsePlaceholders and have no entry in this table.
			MatchCollection matches = TemplateManager.GetMatchesCollection( ATTRIBUTE_TAG, _text );

			List<CustomAttributeSearchParameter> customAttributeSearchParamsWithHeaderId = new List<CustomAttributeSearchParameter>();
			List<CustomAttributeSearchParameter> customAttributeSearchParamsWithoutHeaderId = new List<CustomAttributeSearchParameter>();

			for (int i = 0; i < matches.Count; i++)
			{
				CustomAttributeSearchParameter parameter = new CustomAttributeSearchParameter();
				Match currentMatch = matches[i];

				SetObjectPathAndBoId(parameter, currentMatch);

				// If the object path cannot be resolved on the data object, GetObjectValue throws
				// a TemplateParseException here, and this class does not catch it.
				parameter.customAttributeHeaderId = ParseCustomAttributeHeaderId( _dataObject, parameter.objectPath );

				
				// Both ids are needed for the query; an empty template id or a header id of 0 puts
				// the tag on the list that receives null values instead.
				if (!string.IsNullOrEmpty(parameter.customAttributeBoId) &&	parameter.customAttributeHeaderId != 0)
				{
					customAttributeSearchParamsWithHeaderId.Add(parameter);
				}
				else
				{
					customAttributeSearchParamsWithoutHeaderId.Add(parameter);
				}

			} // EOF for
			
			// load the custom attribute data with search header id
			Hashtable customAttributeData = new Hashtable(0, StringComparer.OrdinalIgnoreCase);

			// The root table ignores key case, but nested tables made in
			// AddValueToCustomAttributeDataTree use the default comparison; lookups still work
			// because GetObjectValue falls back to a case-insensitive key search.
			if (customAttributeSearchParamsWithHeaderId.Count > 0)
			{
				// Every complete tag is loaded with a single
				// SearchCustomAttributeValuesBySearchParams call.
				LoadCustomAttributeData(customAttributeSearchParamsWithHeaderId, customAttributeData);
			}

			// handle the custom attribute data without a header id (means that a context-variable is not set or that header id couldn't be located in bound object)
			foreach (CustomAttributeSearchParameter missingValueAttr in customAttributeSearchParamsWithoutHeaderId)
			{
				string missingValueAttrProperty = ATTRIBUTE_PROPERTY + missingValueAttr.customAttributeBoId;
				string missingValueAttrCombinedPath = GetCombinedPath(missingValueAttr.objectPath, missingValueAttrProperty);

				// Storing null gives the placeholder a key to resolve, so it yields a null value
				// instead of failing with a missing key.
				AddValueToCustomAttributeDataTree( null, missingValueAttrCombinedPath, customAttributeData);
			}
			// end load

			// finished
			return customAttributeData;
		} // EOM PrepareCustomAttributeData()
		
		
		private void LoadCustomAttributeData(List<CustomAttributeSearchParameter> _customAttributeSearchParamsCollection, Hashtable _attributeData) 
		{
			DataTable attributeSearchResult = customAttributeManager
				.SearchCustomAttributeValuesBySearchParams(_customAttributeSearchParamsCollection);
			
			foreach (CustomAttributeSearchParameter currentParameter in _customAttributeSearchParamsCollection)
			{
				// Single quotes are doubled because the id is placed inside a quoted literal in
				// the DataTable.Select filter expression.
				string boId = currentParameter.customAttributeBoId == null ? null : currentParameter.customAttributeBoId.Replace("'", "''");
				// Each tag filters the one shared result in memory, matching both its template id
				// and its header id.
				DataRow[] attributeRow = attributeSearchResult.Select("boCustomAttributeTemplateId = '" + boId + "' AND tbCustomAttributeHeader_ID = " + currentParameter.customAttributeHeaderId);

				ParseDataRowAndAddToCustomAttributeDataTree( attributeRow, currentParameter, _attributeData );
			}
		}
		
		
		protected virtual void ParseDataRowAndAddToCustomAttributeDataTree(DataRow[] _rowCollection, CustomAttributeSearchParameter _currentParameter, Hashtable _attributeData)
		{
			string currentAttrProperty = ATTRIBUTE_PROPERTY + _currentParameter.customAttributeBoId;
			string currentAttrCombinedPath = GetCombinedPath(_currentParameter.objectPath, currentAttrProperty);
			
			// Exactly one row stores its value and no rows store an empty string; with several
			// rows nothing is stored, so that path later fails to resolve. The method is virtual,
			// so a subclass can change this handling.
			if (_rowCollection.Length == 1)
			{
				// ToString turns a DBNull value into an empty string.
				string value = _rowCollection[0]["value"].ToString();
				AddValueToCustomAttributeDataTree(value, currentAttrCombinedPath, _attributeData);
			}
			else if (_rowCollection.Length == 0)
			{
				string missingValueAttrVal = string.Empty;
				AddValueToCustomAttributeDataTree(missingValueAttrVal, currentAttrCombinedPath, _attributeData);
			}
		}

		protected string GetCombinedPath(string _attributeRootID, string _property)
		{
			string objectPath;

			// Example: root "Owner" with property "attribute12" gives "Owner.attribute12"; a null
			// or empty root gives just "attribute12".
			if (!string.IsNullOrEmpty(_attributeRootID))
			{
				objectPath = _attributeRootID + "." + _property;
			}
			else
			{
				objectPath = _property;
			}
			return objectPath;
		}

		protected void AddValueToCustomAttributeDataTree(object _value, string _attributeRootID, Hashtable _customAttributeData)
		{
			// Every segment except the last becomes a nested table; for "Owner.attribute12" this
			// sets table["Owner"]["attribute12"] to the value and reuses an existing "Owner"
			// table.
			string[] attributeIDs = _attributeRootID.Split('.');

			Hashtable currentSubTree = _customAttributeData;

			for (int i = 0; i < attributeIDs.Length - 1; i++)
			{
				String subAttr = attributeIDs[i];
				Hashtable subAttrSubTree = currentSubTree[subAttr] as Hashtable;

				// A segment that is missing, or that holds something other than a Hashtable, is
				// replaced by a new empty table.
				if (subAttrSubTree == null)
				{
					subAttrSubTree = new Hashtable();
					currentSubTree[subAttr] = subAttrSubTree;
				}

				currentSubTree = subAttrSubTree;
			}

			String lastAttr = attributeIDs[attributeIDs.Length - 1];
			currentSubTree[lastAttr] = _value;
		}
		
		
		private long ParseCustomAttributeHeaderId( object _dataObject, string _objectPath )
		{
			object currentFieldValue = _dataObject;

			// With no object path, the header is looked for on the data object itself.
			if (!string.IsNullOrEmpty(_objectPath))
			{
				// fetch actual attribute root object for custom attributes
				currentFieldValue = TemplateManager.GetObjectValue(_dataObject, _objectPath);
				// end fetch actual attribute object
			}

			long resultId = 0;

			if (currentFieldValue != null)
			{
				Type objType = currentFieldValue.GetType();

				// Scans the persistent properties in order and stops at the first whose setter
				// takes a CustomAttributeHeader; if that header is null, the scan also stops and 0
				// is returned.
				foreach (PersistentProperty ppAttribute in PersistentProperty.getPersistenPropertyAttributes(objType))
				{
					PropertyInfo attributeRootObjectPropertyInfo = objType.GetProperty(ppAttribute.TransientName);
					// Each scanned property must exist under its TransientName and have a public
					// setter, because the type is read from the setter's parameter.
					Type typeOfProperty = attributeRootObjectPropertyInfo.GetSetMethod().GetParameters()[0].ParameterType;
					var val = attributeRootObjectPropertyInfo.GetValue(currentFieldValue, null);

					if (typeOfProperty.Equals(typeof(CustomAttributeHeader)))
					{
						CustomAttributeHeader customAttributeHeade = val as CustomAttributeHeader;
						if (customAttributeHeade == null)
						{
							break;
						}
						
						resultId = customAttributeHeade.Id;
						break;
					}
				}
			}
			return resultId;
		} // EOM  ParseCustomAttributeHeader



		private void SetObjectPathAndBoId(CustomAttributeSearchParameter _parameter, Match _currentMatch)
		{
			// Example: "Owner.attribute12" gives object path "Owner" and template id "12"; a bare
			// "attribute12" leaves the path unset; a last part not starting with "attribute"
			// leaves the template id unset.
			string searchString = _currentMatch.Groups[1].Value;

			string[] pathParts = searchString.Split('.');
			string attributePart = pathParts[pathParts.Length - 1];

			if (pathParts.Length > 1)
			{
				string attributeRootID = searchString.Replace("." + attributePart, string.Empty);
				_parameter.objectPath = attributeRootID;
			}

			if (attributePart.StartsWith(ATTRIBUTE_PROPERTY))
			{
				string attributeBoID = attributePart.Replace(ATTRIBUTE_PROPERTY, string.Empty);
				_parameter.customAttributeBoId = attributeBoID;
			}
		}
	} // EOF
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Web;
using System.Security.Principal;
using System.Data;

using CalsaVel.Domain;
using log4net;

namespace CalsaVel.Support
{
	[Serializable]
	public class TemplateManager
	{
		/// <summary>
		/// IgnoreCase lets a placeholder such as "owner.user.firstname" find a property named
		/// "Owner".
		/// </summary>
		private const BindingFlags PropertyBindingFlags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty | BindingFlags.IgnoreCase;

		public const string DATA_TAG = "DATA:";
		public const string DEFAULT_NOTHING_FOUND_PLACEHOLDER = "[?]";
		
		protected static ILog log = LogManager.GetLogger(typeof(TemplateManager));

		
		private IList preProcessors = new ArrayList();
		public IList PreProcessors
		{
			set { this.preProcessors = value; }
		}

		private IList postProcessors = new ArrayList();
		public IList PostProcessors
		{
			set { this.postProcessors = value; }
		}
		
		private IList valueFormatProcessors = new ArrayList();
		public IList ValueFormatProcessors
		{
			set { this.valueFormatProcessors = value; }
		}


		[DefaultValue(false)]
		public bool MaintainDataTagsAfterParsingError { get; set; }

		/// <summary>
		/// Text written in place of a tag whose path cannot be resolved; set to "[?]" by the
		/// constructor.
		/// </summary>
		public string NothingFoundPlaceholder { get; set; }
		
		
		
		public TemplateManager()
		{
			this.NothingFoundPlaceholder = DEFAULT_NOTHING_FOUND_PLACEHOLDER;
		}


		public string ParseTemplate(string _text, object _dataObject)
		{
			string text = _text;

			// pre processors
			foreach (ITemplateProcessor templateProcessor in this.preProcessors)
			{
				// Each processor receives the output of the one before it, so list order decides
				// which tags get replaced first.
				text = templateProcessor.ParseTemplate(text, _dataObject, this);
			}
			// end pre processors

			// generic data
			if (text.Contains(DATA_TAG))
			{
				text = ParsePlaceholders(text, DATA_TAG, _dataObject );
			}
			// end generic data
			
			// post processors
			foreach (ITemplateProcessor templateProcessor in this.postProcessors)
			{
				text = templateProcessor.ParseTemplate(text, _dataObject, this);
			}
			// end post processors

			return text;
		} // end ParseTemplate
		
		
		/// <summary>
		/// Syntax of a key-tag that should be replaced by a value of the AbstractMetaValueParser-Class: [KEY-%5B_placeholderPrefix.field.subfield%5D]
		/// </summary>
		/// <param name="_placeholderPrefix">tag prefix. I.e.: "CS:"</param>
		/// <param name="_dataObject"></param>
		/// <param name="_text"></param>
		public string ParsePlaceholders(string _text, string _placeholderPrefix,  object _dataObject )
		{
			return ParsePlaceholders( _text, _placeholderPrefix, this.NothingFoundPlaceholder , _dataObject);
		}


		/// <summary>
		/// Tags may come URL-encoded as %5B...%5D; they are first turned into [ ] so one pattern
		/// handles both forms.
		/// </summary>
		public string ParsePlaceholders(string _text, string _placeholderPrefix, string _nothingFoundPlaceholder, object _dataObject)
		{
			string text = _text;

			// get parse tags first
			Regex placeHolderRegex = new Regex(@"\%5B" + _placeholderPrefix + @"(.*?)\%5D",RegexOptions.IgnoreCase); // regex expression for desired text.
			MatchCollection placeHolderMatches = placeHolderRegex.Matches(text);
						
			for (int i = 0; i < placeHolderMatches.Count; i++)
			{
				Match match = placeHolderMatches[i];
				string matchVal = match.Value.Replace("%5B", "[").Replace("%5b", "[").Replace("%5D", "]").Replace("%5d", "]");
				text = text.Replace(match.Value,matchVal);
			}

			// then parse placeholders
			if( _dataObject != null )
			{
				MatchCollection matches = GetMatchesCollection( _placeholderPrefix, text );

				for (int i = 0; i < matches.Count; i++)
				{
					Match currentMatch = matches[i];
					string currentValueFormatString = currentMatch.Result("$1");

					string currentValue;

					try
					{
						currentValue = ParseObjectValue( _dataObject, currentValueFormatString );
					}
					catch (TemplateParseException e)
					{
						log.Error(e.Message, e);

						// Keeping the tag lets a later pass with another data object fill it in;
						// otherwise the placeholder text replaces it.
						if (!MaintainDataTagsAfterParsingError)
						{
							currentValue = _nothingFoundPlaceholder;
						}
						else
						{
							currentValue = currentMatch.Result("$0");
							log.Debug("Maintain Data-Tag, in spite of parsing error, cause property 'MaintainDataTagsAfterParsingError' is set to true. I.E. to parse it again later with an other data object.");
						}
					}
					
					// Replace swaps every copy of the same tag at once, so repeated tags all get
					// the value of the first match.
					text = text.Replace(currentMatch.Value, currentValue);
				} // END FOR
			}

			return text;
		} //EOF ParsePlaceholders

		/// <summary>
		/// Returns a list of matches for every placeholder we're looking for e.g. [DATA:anyDataTemplate.AnyMetaString]
		/// </summary>
		/// <param name="_placeholderPrefix"></param>
		/// <param name="_text"></param>
		/// <returns></returns>
		public static MatchCollection GetMatchesCollection(string _placeholderPrefix, string _text)
		{
			// The captured path may not contain '[' and may not end with ']', which keeps a match
			// inside one bracket pair.
			Regex placeHolderRegex = new Regex(@"\[" + _placeholderPrefix + @"([^[]*?[^]])\]",RegexOptions.IgnoreCase); // regex expression for desired text.

			MatchCollection matches = placeHolderRegex.Matches(_text);
			return matches;
		}


		/// <summary>
		/// Parses the passed MetaValueFormatString by using the passed DataObject.
		/// Allowed <c>_metaValueFormatString</c> syntax are following: 
		/// 		Following syntax is allowed: Cases.firstName, Cases.ConfigurationItem.Name, Cases.Owner.U.firstName, ...
		/// 
		/// Attention: The GUI allow front-end users to pass this <c>_metaValueFormatString</c> syntax as tags within texts which be printed.
		/// Because of this fact: The hole code-logic and available attributes of the <c>DataObjects</c> must not be extended.
		/// In other words: One can't obsolete formerly defined front-end-user tags within texts by extending this class.
		/// </summary>
		/// <param name="_metaValueFormatString">The _format string will be evaluated like: dataObject._format ==> Example: _format = "Owner.User.firstName" will be parsed like dataObject.Owner.User.firstName</param>
		/// <returns></returns>
		public string ParseObjectValue(object _dataObject, string _metaValueFormatString)
		{
			object currentFieldValue = GetObjectValue(_dataObject, _metaValueFormatString);
			
			// value formatting
			foreach (ITemplateValueFormatProcessor valueFormatProcessor in this.valueFormatProcessors)
			{
				currentFieldValue = valueFormatProcessor.ParseObjectValue(currentFieldValue);
			}
			// end value formatting
			
			return Convert.ToString(currentFieldValue);
		}


		/// <summary>
		/// Walks a dotted path such as "Owner.User.firstName" one step at a time over dictionaries,
		/// DataRowViews and public properties.
		/// </summary>
		public static object GetObjectValue(object _dataObject, string _metaValueFormatString)
		{
			object currentFieldValue = _dataObject;
			string NotParseableMetaValueString = string.Empty;

			try
			{
				foreach (string MetaPropertyString in _metaValueFormatString.Split('.'))
				{
					NotParseableMetaValueString = MetaPropertyString;

					if (currentFieldValue is IDictionary)
					{
						IDictionary dataDictionary = currentFieldValue as IDictionary;
						
						if (dataDictionary.Contains(NotParseableMetaValueString))
						{
							currentFieldValue = dataDictionary[NotParseableMetaValueString];
						}
						else
						{
							Dictionary<string, string> lowerCaseDictionary = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

							foreach (string key in dataDictionary.Keys)
							{
								lowerCaseDictionary.Add(key, key);
							}

							if (lowerCaseDictionary.ContainsKey(NotParseableMetaValueString))
							{
							    currentFieldValue = dataDictionary[lowerCaseDictionary[NotParseableMetaValueString]];
							}
							else
							{
								throw new KeyNotFoundException(String.Format("Key {0} not found.", NotParseableMetaValueString));
							}
						}
					}
					else if (currentFieldValue is DataRowView)
					{
						DataRowView dv = (DataRowView)currentFieldValue;
						currentFieldValue = dv[NotParseableMetaValueString];
					}
					else
					{
						// An unknown property name returns null, and the call on the next line
						// then throws, which reports the path as not parseable.
						PropertyInfo propertyInfo = currentFieldValue.GetType().GetProperty(NotParseableMetaValueString, PropertyBindingFlags);
						currentFieldValue = propertyInfo.GetValue(currentFieldValue, null );
					}

					// Stops at the first null step, so "A.B.C" with a null B returns null instead
					// of failing.
					if (currentFieldValue == null)
					{
						break;
					}
				}
			}
			catch (Exception e)
			{
				string errorMssg = String.Format("MetaValueFormatString '{0}' cannot be parsed! Current MetaString that caused error: '{1}'.", _metaValueFormatString, NotParseableMetaValueString);

				errorMssg += " DataObject: " + currentFieldValue;

				if(currentFieldValue != null)
				{
					errorMssg += " of type: "  + currentFieldValue.GetType();
				}

				throw new TemplateParseException(errorMssg, e);
			}

			return currentFieldValue;
		}


	} // EOC

} // EOnamespace

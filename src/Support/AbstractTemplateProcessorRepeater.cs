/*
 * Expands repeater blocks in template text. Each [REPEATER:path]body[/REPEATER] block whose path
 * ends in the subclass's alias is replaced by the body, parsed once for each item that
 * LoadRepeaterDataSource returns, with the results joined together. If a TemplateParseException
 * occurs, it is logged and the block becomes TemplateManager's NothingFoundPlaceholder; other
 * exceptions propagate.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections;

using log4net;


namespace CalsaVel.Support
{
	[Serializable]
	public abstract class AbstractTemplateProcessorRepeater
	{
		protected static readonly ILog log = LogManager.GetLogger(typeof(AbstractTemplateProcessorRepeater));
		
		protected abstract string RepeaterCollectionAlias
		{
			get;
		}

		protected abstract ICollection LoadRepeaterDataSource(string _dataSourceMetaField, object _dataObject);


		public string ParseTemplate(string _text, object _dataObject, TemplateManager _templateManager)
		{
			string _retVal = _text;

			MatchCollection _matches = GetMatchesCollection(_text);

			for (int _cntMatches = 0; _cntMatches < _matches.Count; _cntMatches++)
			{
				Match _match = _matches[_cntMatches];

				string _metaLocationToCollection = _match.Result("$1");
				string _repeatText = _match.Result("$2");

				string allInnerRepeaterParsingsForDataObject = String.Empty;
				
				try
				{
					// the inner repeater scope has to be loaded  in a colection
					ICollection _innerDataCollection = LoadRepeaterDataSource(_metaLocationToCollection,_dataObject);

					foreach(object _innerDataObject in _innerDataCollection)
					{
						allInnerRepeaterParsingsForDataObject += _templateManager.ParseTemplate(_repeatText, _innerDataObject);
					}

				}
				catch(TemplateParseException _ex)
				{
					log.Error(_ex.Message, _ex);
					allInnerRepeaterParsingsForDataObject = _templateManager.NothingFoundPlaceholder;
				}

				_retVal = _retVal.Replace(_match.Value,allInnerRepeaterParsingsForDataObject);
			}

			return _retVal;
		}
	

		protected MatchCollection GetMatchesCollection(string _text)
		{
			
			// Group 1 is the path, which contains no '[' and ends with the alias; group 2 is the
			// body with its surrounding whitespace trimmed. Singleline lets a body span lines, and
			// the lazy match ends each block at the first [/REPEATER].
			Regex _swapCharRegex = new Regex("\\[REPEATER:([^[]*" + RepeaterCollectionAlias + ")]\\s*(.*?)\\s*\\[\\/REPEATER]" , RegexOptions.Singleline);
				
			MatchCollection _matches = _swapCharRegex.Matches(_text);

			return _matches;
		}

		protected object GetRootObject(string _dataSourceMetaField, object _dataObject)
		{
			object _rootObject;

			// For the alias "Tasks", the path "Tasks" uses _dataObject itself, while "Case.Tasks"
			// becomes "Case" and is resolved through GetObjectValue.
			if (_dataSourceMetaField.Equals(RepeaterCollectionAlias))
			{
				_rootObject = _dataObject;
			}
			else
			{
				string _metaFieldToRootObject = _dataSourceMetaField.Replace("." + RepeaterCollectionAlias, string.Empty);	
				_rootObject = TemplateManager.GetObjectValue(_dataObject, _metaFieldToRootObject);
			}

			return _rootObject;
		}

	}
}

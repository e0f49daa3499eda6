/*
 * Renders text templates with repeated sections. The constructor strips line breaks, then cuts
 * each [REPEAT VALUE="prop"]…[/REPEAT] block and then each [REPEATNEXT …] block out into a child
 * Template bound to that property name. It leaves a [REPEATDATA:subtemplateN] or
 * [REPEATNEXTDATA:subtemplateN] marker in the block's place, and nested blocks are handled because
 * each child runs the same constructor. getParsedTemplate fills placeholders through the shared
 * TemplateManager, then renders each child once per item of its collection and puts the joined
 * output where its marker stands.
 */
using System;
using System.Web.UI;
using System.Text.RegularExpressions;
using System.Collections;

namespace CalsaVel.Support
{
	public class Template
	{
        TemplateManager templateManager;

		public  Template(string _source, string _templateName, TemplateManager _templateManager) 
			: this(_source, _templateName, string.Empty, _templateManager)
		{
		}

		string templateSource = string.Empty;
		string templateName = string.Empty;
		string collectionPropertyName = string.Empty;
		IList subTemplates = new ArrayList();

		public Template(string _source, string _templateName, string _collectionPropertyName, TemplateManager _templateManager) 
		{
			// Line breaks are removed first because . in the patterns does not match a newline, so
			// blocks spanning lines would otherwise not be found.
			templateSource = _source.Replace("\r", string.Empty).Replace("\n", string.Empty);
			templateName = _templateName;
			collectionPropertyName = _collectionPropertyName;
            templateManager = _templateManager;

			string regex = "\\[REPEAT VALUE=\"(.*)\"\\](.*)\\[/REPEAT\\]";
			Regex rg = new Regex(regex, RegexOptions.IgnoreCase);
			MatchCollection ms = rg.Matches(templateSource);
			for (int i = 0; i < ms.Count; i++)
			{
				Match m = ms[i];					
				string templateText = m.Groups[0].Value;
                string collPropertyName = m.Groups[1].Value;
                string subTemplateText = m.Groups[2].Value;
				
                string tempName = "subtemplate" + i;
				subTemplates.Add(new Template(subTemplateText, tempName, collPropertyName, templateManager));
				// E.g. <ul>[REPEAT VALUE="Items"]<li>x</li>[/REPEAT]</ul> becomes
				// <ul>[REPEATDATA:subtemplate0]</ul>, with a child template bound to Items.
				templateSource = templateSource.Replace(templateText, "[REPEATDATA:" + tempName + "]");
            }

            if (templateSource.Contains("[REPEATNEXT"))
            {
                regex = "\\[REPEATNEXT VALUE=\"(.*)\"\\](.*)\\[/REPEATNEXT\\]";
                rg = new Regex(regex, RegexOptions.IgnoreCase);
                ms = rg.Matches(templateSource);
                for (int i = 0; i < ms.Count; i++)
                {
                    Match m = ms[i];
                    string templateText = m.Groups[0].Value;
                    string collPropertyName = m.Groups[1].Value;
                    string subTemplateText = m.Groups[2].Value;

                    string tempName = "subtemplate" + i;
                    subTemplates.Add(new Template(subTemplateText, tempName, collPropertyName, templateManager));
                    templateSource = templateSource.Replace(templateText, "[REPEATNEXTDATA:" + tempName + "]");
                }
            }
		}

        public string getParsedTemplate(object _dataObject)
        {
            string result = templateManager.ParsePlaceholders(templateSource, ("DATA:"), string.Empty, _dataObject);

			for (int i = 0; i < subTemplates.Count; i++)
			{
				Template s = subTemplates[i] as Template;
                // The property value is read from the data object and must be an IList; each item
                // is rendered by the child and the results are concatenated in order.
                IList ll = TemplateManager.GetObjectValue(_dataObject, s.collectionPropertyName) as IList;

				string subTemplateData = string.Empty;

                for (int j = 0; j < ll.Count; j++)
                {
					subTemplateData += s.getParsedTemplate(ll[j]);
				}

                // The REPEATDATA form is used while any such marker is left in the result;
                // otherwise the REPEATNEXTDATA form is used.
                if (result.Contains("[REPEATDATA:"))
                {
                    result = result.Replace("[REPEATDATA:" + s.templateName + "]", subTemplateData);
                }
                else
                {
                    result = result.Replace("[REPEATNEXTDATA:" + s.templateName + "]", subTemplateData);
                }
 			}

			return result;
		}
    }
}

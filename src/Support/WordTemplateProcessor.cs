using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using log4net;

namespace CalsaVel.Support
{
  /// <summary>
  /// Turns a Word XML template into a document whose content controls hold [PREFIX:name]
  /// placeholders, then fills them via TemplateManager.
  /// </summary>
  public class WordTemplateProcessor
  {
    private string templateFileName = string.Empty;
    public TemplateManager TemplateManager { private get; set; }
    protected static ILog log = LogManager.GetLogger(typeof(WordTemplateProcessor));

    public string ParseWordTemplate (FileInfo _template, object _dataObject, string _ownerClass)
    {
      // The key lookup ignores case, so [CONFIG:OwnerClass] in the custom properties still finds
      // "ownerClass".
      Dictionary<string, string> configData = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
      configData.Add("ownerClass", _ownerClass);
      templateFileName = _template.Name;
      // Load loadedXml as XML document		
      log.Debug("Try to parse wordTemplate from path " + _template.FullName);
      XmlDocument loadedXml = new XmlDocument();
      // No resolver is set, so external entities and DTDs in the template are not fetched while
      // loading.
      loadedXml.XmlResolver = null;
      try
      {
        loadedXml.Load(_template.FullName);
      }
      catch(Exception ex)
      {
        log.ErrorFormat("Could not load wordTemplate {0} as xml, Reason: {1}", _template.FullName, ex);
        throw new TemplateParseException("Could not load word template '" + _template.FullName + "' as xml.", ex);
      }

      //parse the xml to get fields
      bool customPropertiesNodeExisting = false;
      // The walk rewrites sdt nodes in place and records whether a custom.xml part was already
      // present.
      ParseXml(loadedXml.DocumentElement, ref customPropertiesNodeExisting);

      //there is a custom properties node existing => otherwise add a new one
      if(!customPropertiesNodeExisting)
      {
        // Without an existing custom.xml part, a new one with pid 2 to 4 is appended to the
        // package root.
        AddCustomPropertiesRegion(loadedXml.DocumentElement);
      }

      // Repeater markers were written as XML comments so the document stayed loadable; unwrapping
      // them only happens on the final string.
      string stringXmlFile = loadedXml.InnerXml;


      //the generated xml has tags which should be removed
      stringXmlFile = stringXmlFile.Replace("<!--[", "[").Replace("]-->", "]");
      //parse the config values
      stringXmlFile = TemplateManager.ParsePlaceholders(stringXmlFile, "CONFIG:", configData);
      //parse data values
      stringXmlFile = TemplateManager.ParseTemplate(stringXmlFile, _dataObject);
      return stringXmlFile;
    }

    private void ParseXml(XmlNode _xmlNode)
    {
      bool dummy = false;
      ParseXml(_xmlNode, ref dummy);
    }

    /// <summary>
    /// Recurses into every child after handling it, including the freshly rewritten content.
    /// </summary>
    private void ParseXml(XmlNode _xmlNode, ref bool _customPropertiesNodeExisting)
    {
      for (int i = 0; i < _xmlNode.ChildNodes.Count; i++)
      {
        XmlNode xmlNode = _xmlNode.ChildNodes[i];
        int siblingsAfter = _xmlNode.ChildNodes.Count - i - 1;
        if (xmlNode.LocalName.Equals("sdt"))
        {
          // An sdt without a w:alias element yields an empty name and is not rewritten.
          string currentPlaceholder = GetAliasNameOfPlaceholder(xmlNode);

          //Field + CaseSolution Placeholder
          if (currentPlaceholder.Equals("Field"))
          {
            EditXmlForFields(xmlNode, "DATA:");
          }
          else if (currentPlaceholder.Equals("CaseSolution"))
          {
            EditXmlForFields(xmlNode, "CASESOLUTION:");
          }
            //CustomAttribute Placeholder
          else if (currentPlaceholder.Equals("CustomAttribute"))
          {
            EditXmlForFields(xmlNode, "ATTRIBUTE:");
          }
            //Repeater Placeholder
          else if (currentPlaceholder.Equals("Repeater"))
          {
            EditXmlForRepeater(xmlNode);
            i = _xmlNode.ChildNodes.Count - siblingsAfter - 1;
          }
        }
        else if(xmlNode.LocalName.Equals("part") && xmlNode.Attributes["name", xmlNode.NamespaceURI] != null)
        {
          if (xmlNode.Attributes["name", xmlNode.NamespaceURI].Value.Equals("/_rels/.rels")) 
          {
            // Assumes part/xmlData/Relationships nesting; the first grandchild is taken as the
            // relationships list.
            AddCustomPropertiesRelation(xmlNode.FirstChild.FirstChild);
          }
          else if (xmlNode.Attributes["name", xmlNode.NamespaceURI].Value.Equals("/docProps/custom.xml")) 
          {
            _customPropertiesNodeExisting = true;
            AddCustomProperties(xmlNode.FirstChild.FirstChild);
          }
        }

        // After a repeater rewrite the children of the parent are replaced, so this recursion
        // still walks the detached old node.
        ParseXml(xmlNode, ref _customPropertiesNodeExisting);
      }
    }
      
    ///<summary>
    ///Edit tags for either fields or attributes.
    ///We do that by replacing the whole xml content
    ///with a placeholder value like [DATA:Subject].
    ///Parsing later (at runtime when replacing word template
    ///values with data object values) will then replay
    ///those placeholders with their correct values.
    ///</summary>
    ///<param name="_currentNode">The current 'sdt' node.</param>
    ///<param name="_prefix">Prefix to distingish between 'Field' and 'CustomAttribute'.</param>
    private void EditXmlForFields(XmlNode _currentNode, string _prefix)
    {
      // The field name is read before the content is cleared, because it comes from the same text
      // runs.
      string fieldName = GetFieldNameFromTextTags(_currentNode);
      log.Debug("Found field with field or attribute with name: " + fieldName);

      //Create a namespace manager to allow using xpath queries
      var namespaceManager = new XmlNamespaceManager(_currentNode.OwnerDocument.NameTable);
      namespaceManager.AddNamespace("w", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");

      //Look for a 'sdtContent' node that is a child of the current 'sdt' node.
      XmlNode contentNode = _currentNode.SelectSingleNode("descendant::w:sdtContent[1]", namespaceManager);
      //Reassign curent node pointer if needed.
      if (contentNode.FirstChild != null && contentNode.FirstChild.Name.Equals("w:p"))
        contentNode = contentNode.FirstChild;

      //Delete existing xml within that node.
      contentNode.InnerXml = string.Empty;

      //Create a new inner element named 'w:r'
      XmlNode innerElementRun = _currentNode.OwnerDocument.CreateNode(XmlNodeType.Element, _currentNode.Prefix, "r", _currentNode.NamespaceURI);

      //Create a new inner element named 'w:t' inside of 'w:r'
      XmlNode innerElementText = innerElementRun.OwnerDocument.CreateNode(XmlNodeType.Element, _currentNode.Prefix, "t", innerElementRun.NamespaceURI);
      // For example field name Subject with prefix DATA: yields [DATA:Subject].
      innerElementText.InnerText = string.Format("[{0}{1}]", _prefix, fieldName);

      //Append inner element
      innerElementRun.AppendChild(innerElementText);
      contentNode.AppendChild(innerElementRun);
    }

    ///<summary>
    ///Edit tags for repeaters.
    ///</summary>
    ///<param name="_currentNode">The current 'sdt' node.</param>
    private void EditXmlForRepeater(XmlNode _currentNode)
    {
      string listName = GetRepeaterListName(_currentNode);

      string elementsToRepeat = string.Empty;
      log.Debug("Found repeater tag with list to repeat: " + listName);

      //The parent node whose content gets the repeater tags
      XmlNode cutElement = _currentNode.ParentNode;

      //Delete all childnodes of current element that are not 'p' (paragraph) nodes
      foreach (XmlNode childNode in _currentNode)
      {
        // Removing while iterating the same child list can skip the following sibling.
        if (!childNode.LocalName.Equals("p"))
        {
          _currentNode.RemoveChild(childNode);
        }
      }

      //Create a namespace manager to allow using xpath queries
      var namespaceManager = new XmlNamespaceManager(_currentNode.OwnerDocument.NameTable);
      namespaceManager.AddNamespace("w", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");

      XmlNodeList contentNodes = _currentNode.SelectNodes("descendant::w:sdtContent[1]", namespaceManager);
      if (contentNodes != null)
      {
        foreach (XmlNode contentNode in contentNodes)
        {
          //Parse the contentNode for placeholders inside of the content area
          ParseXml(contentNode);
          // Inner placeholders are rewritten first, so the repeated block already holds [DATA:...]
          // tags.
          elementsToRepeat += contentNode.InnerXml;
        }
      }

      //Replace content of contentNode with startTag + content + endTag
      string fullRepeaterNodeWithContentPart = _currentNode.OuterXml;
      // Example: list Items gives <!--[REPEATER:Items]-->...<!--[/REPEATER]-->, later unwrapped to
      // bracket tags.
      string replacement = string.Format("<!--[REPEATER:{0}]-->{1}<!--[/REPEATER]-->", listName, elementsToRepeat);

      // Replacement is by string match on the outer XML; identical sibling markup would also be
      // replaced.
      cutElement.InnerXml = cutElement.InnerXml.Replace(fullRepeaterNodeWithContentPart, replacement);
    }

    private void AddCustomPropertiesRelation(XmlNode _node)
    {
      bool customPropertiesUriExisting = false;
      foreach(XmlNode childNode in _node)
      {
        // Every relationship child must have a Target attribute, otherwise this throws.
        if(childNode.Attributes ["Target"].Value.Equals("docProps/custom.xml")) customPropertiesUriExisting = true;
      }

      if(!customPropertiesUriExisting)
      {
        // The relationship id is fixed; it must not clash with an existing id in the template.
        _node.InnerXml = _node.InnerXml + 
              "<Relationship Id=\"rId4\" Type=\""
              + "http://schemas.openxmlformats.org/officeDocument/2006/relationships/custom-properties\" "
              + "Target=\"docProps/custom.xml\" />";
      }
    }

    /// <example>
    /// 	<pkg:part pkg:name="/docProps/custom.xml" pkg:contentType="application/vnd.openxmlformats-officedocument.custom-properties+xml" pkg:padding="256">
    /// 		<pkg:xmlData>
    /// 			<Properties xmlns="http://schemas.openxmlformats.org/officeDocument/2006/custom-properties" xmlns:vt="http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes">
    /// 				<property fmtid="{D5CDD505-2E9C-101B-9397-08002B2CF9AE}" pid="2" name="CalsaVelUrl">
    /// 					<vt:lpwstr>[@@applicationURL]</vt:lpwstr>
    /// 				</property>
    /// 				<property fmtid="{D5CDD505-2E9C-101B-9397-08002B2CF9AE}" pid="3" name="CalsaVelOwnerClass">
    /// 					<vt:lpwstr>[CONFIG:OwnerClass]</vt:lpwstr>
    /// 				</property>
    /// 				<property fmtid="{D5CDD505-2E9C-101B-9397-08002B2CF9AE}" pid="4" name="CalsaVelObjectId">
    /// 					<vt:lpwstr>[DATA:Id]</vt:lpwstr>
    /// 				</property>
    /// 			</Properties>
    /// 		</pkg:xmlData>
    /// 	</pkg:part>
    /// 
    /// </example>
    private void AddCustomPropertiesRegion(XmlNode _xmlNode)
    {
      string customPropertiesXmlContent = this.GetCustomPropertiesXml(2);
      string customProperties = 
        "<pkg:part pkg:name=\"/docProps/custom.xml\" pkg:contentType=\"application/vnd.openxmlformats-officedocument.custom-properties+xml\" pkg:padding=\"256\">" + 
        "<pkg:xmlData><Properties xmlns=\"http://schemas.openxmlformats.org/officeDocument/2006/custom-properties\" " + 
        "xmlns:vt=\"http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes\">" + customPropertiesXmlContent + "</Properties></pkg:xmlData>" + 
        "</pkg:part>";

      _xmlNode.InnerXml = _xmlNode.InnerXml + customProperties;
    }

    private void AddCustomProperties(XmlNode _xmlNode)
    {
      // Starting at 1 makes new pids begin at 2 or above; with existing pids 2 and 5, the new ones
      // are 6, 7 and 8.
      int maxPid = 1;
      foreach(XmlNode childNode in _xmlNode)
      {
        XmlAttribute attribute = childNode.Attributes["pid"];
        if(attribute != null)
        {
          // A non-numeric pid throws FormatException and aborts parsing.
          int pid = Convert.ToInt32(attribute.Value);

          maxPid = (pid > maxPid) ? pid : maxPid;
        }
      }

      _xmlNode.InnerXml = _xmlNode.InnerXml + this.GetCustomPropertiesXml(maxPid + 1);
    }

    private string GetCustomPropertiesXml(int _startPid)
    {
      // Doubled braces keep the fmtid literal inside string.Format; three consecutive pids are
      // used from _startPid.
      return string.Format("<property fmtid=\"{{D5CDD505-2E9C-101B-9397-08002B2CF9AE}}\" pid=\"{0}\" " + 
        "name=\"CalsaVelUrl\"><vt:lpwstr>[@@applicationURL]</vt:lpwstr></property>", _startPid)
        + string.Format("<property fmtid=\"{{D5CDD505-2E9C-101B-9397-08002B2CF9AE}}\" pid=\"{0}\" " + 
        "name=\"CalsaVelOwnerClass\"><vt:lpwstr>[CONFIG:OwnerClass]</vt:lpwstr></property>", (_startPid + 1))
        + string.Format("<property fmtid=\"{{D5CDD505-2E9C-101B-9397-08002B2CF9AE}}\" pid=\"{0}\" " + 
        "name=\"CalsaVelObjectId\"><vt:lpwstr>[DATA:Id]</vt:lpwstr></property>", (_startPid + 2));
    }

    /// <summary>
    /// Tries to extract a field name from the most inner 'w:t' tags
    /// and concatenates them both.
    /// </summary>
    private string GetFieldNameFromTextTags(XmlNode _node)
    {
      string fieldName = string.Empty;

      foreach (XmlNode childNode in _node.ChildNodes)
      {
        if (childNode.LocalName.Equals("t"))
        {
          fieldName += childNode.InnerText;
        }
        // Names split over several w:t runs are joined in document order, for example "Sub" and
        // "ject" into Subject.
        fieldName += GetFieldNameFromTextTags(childNode);
      }
      //To create a placeholder tag, there should be no blank between e.g.:
      //w:proofErr but in the mean time; the splitting should stay, e.g.:
      //Field:Subject|Reference instead of FieldSubject|Reference
      return fieldName.Replace(" ", string.Empty);
    }

    private string GetAliasNameOfPlaceholder(XmlNode _currentNode)
    {
      //Create a namespace manager to allow using xpath queries
      var namespaceManager = new XmlNamespaceManager(_currentNode.OwnerDocument.NameTable);
      namespaceManager.AddNamespace("w", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");

      //Look for 'alias' node as a descendant of _currentNode.
      XmlNode aliasNode = _currentNode.SelectSingleNode("descendant::w:alias[1]", namespaceManager);
      if (aliasNode == null) return string.Empty;
      string currentPlaceholder = aliasNode.Attributes["val", aliasNode.NamespaceURI].Value;

      return currentPlaceholder;
    }

    ///<summary>
    ///Reads the list name from the tag attribute of the corresponding 'sdt' node.
    ///</summary>
    ///<param name="_currentNode">The current 'sdt' node.</param>
    private string GetRepeaterListName(XmlNode _currentNode)
    {
      //Create a namespace manager to allow using xpath queries
      var namespaceManager = new XmlNamespaceManager(_currentNode.OwnerDocument.NameTable);
      namespaceManager.AddNamespace("w", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");

      //Look for 'tag' node as a descendant of _currentNode.
      XmlNode tagNode = _currentNode.SelectSingleNode("descendant::w:tag[1]", namespaceManager);
      // A repeater without w:tag cannot name its list, so parsing stops here.
      if (tagNode == null)
      {
        string msg = string.Format("The node  \"w:tag\" was not found in word template: {0}", templateFileName);
        log.ErrorFormat(msg);
        throw new TemplateParseException(msg);
      }

      string listName = tagNode.Attributes["val", tagNode.NamespaceURI].Value;

      return listName;
    }
  }
}

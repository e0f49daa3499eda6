/*
 * Turns template text plus a data object into a result string.
 */
namespace CalsaVel.Support
{
    public interface ITemplateProcessor
    {
		string ParseTemplate(string _text, object _dataObject, TemplateManager _templateManager);
    }
}

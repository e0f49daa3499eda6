using System;
using System.Web;

namespace CalsaVel.Support
{
    /// <summary>
    /// <see cref="CalsaVel.Support.ITemplateValueFormatProcessor"/>
    /// </summary>
    [Serializable]
    public class TemplateValueFormatProcessorURL: ITemplateValueFormatProcessor
    {
        /// <summary>
        /// <see cref="CalsaVel.Support.ITemplateValueFormatProcessor.ParseObjectValue(object)"/>
        /// </summary>
        /// <param name="_value">Value to be formated.</param>
        public Object ParseObjectValue(Object _value)
        {
            // Convert.ToString turns null into an empty string, so a null value gives an empty
            // encoded string. Spaces are encoded as "+".
            var value = HttpUtility.UrlEncode(Convert.ToString(_value));

            return value;
        }
    }
}

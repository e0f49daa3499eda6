using System;

namespace CalsaVel.Support
{
    /// <summary>
    /// Template processor implementation to parse email template replacing '@@' with global settings of the current system
    /// version.
    /// </summary>
    [Serializable]
    public class TemplateProcessorGlobalSettings : ITemplateProcessor
    {
        /// <summary>
        /// Marker that ParsePlaceholders looks for to find the placeholders this processor fills.
        /// </summary>
        private const String GLOBALSETTINGS_TAG = "@@";

        // Global settings to place instead of the tag
        private IGlobalSettings globalSettings;

        /// <summary>
        /// Sets the global settings to replace tags with.
        /// </summary>
        /// <param name="globalSettings">Global settings to replace the tags with.</param>
        public IGlobalSettings GlobalSettings
        {
            // Write-only; it must be set before ParseTemplate meets the tag, or null is passed on
            // as the data source.
            set
            {
                this.globalSettings = value;
            }
        }

        /// <summary>
        /// <see cref="CalsaVel.Support.ITemplateProcessor.ParseTemplate(string, object, CalsaVel.Support.TemplateManager)"/>
        /// </summary>
        public string ParseTemplate(String _text, Object _dataObject, TemplateManager _templateManager)
        {
            // Prepare result
            String result = _text;

            // Do the work
            if (result.Contains(TemplateProcessorGlobalSettings.GLOBALSETTINGS_TAG))
            {
                // Only runs the placeholder pass when the "@@" tag occurs, so text without it
                // comes back unchanged. The global settings set through GlobalSettings are the
                // data object for that pass, not the _dataObject argument.
                result = _templateManager.ParsePlaceholders(result, TemplateProcessorGlobalSettings.GLOBALSETTINGS_TAG, globalSettings);
            }

            return result;
        }
    }
}

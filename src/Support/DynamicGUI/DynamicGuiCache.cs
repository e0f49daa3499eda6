/*
 * Caches parsed GUI configurations keyed by their DynamicGUIConfiguration record, and chooses the
 * one that applies to a GUI type and mandator. Remove deletes an entry by configuration Id instead
 * of by key instance. GetAppropriateParsedConfiguration filters the keys by type name and
 * mandator, then sorts the matches so that the most specific one comes first. Both methods log the
 * cache's hash code, so log lines from separate cache instances can be told apart.
 */
using System;
using System.Collections.Generic;
using CalsaVel.Support.Xml;
using log4net;
using CalsaVel.Domain;
using System.Linq;

namespace CalsaVel.Support.DynamicGUI
{
    public class DynamicGuiCache : Dictionary<DynamicGUIConfiguration, DynamicConfigurationBaseObject>
    {
        private readonly ILog dynamicGuiLog = LogManager.GetLogger("DynamicGui");
        /// <summary>
        /// Removes the Dynamic Gui Configuration from the DynamicGuiCache.
        /// </summary>
        /// <param name="_dynamicGuiConfigurationId">The Dynamic Gui Configuration Id to delete.</param>
        /// <returns>True if Dynamic Gui Configuration was removed.</returns>
        public virtual bool Remove(long _dynamicGuiConfigurationId)
        {
            bool removeSucceeded = false;
            dynamicGuiLog.DebugFormat("Try to remove dynamicGuiConfiguration with ID: {0} from DynamicGuiCache with hash {1}", _dynamicGuiConfigurationId, GetHashCode().ToString());
            // The dictionary is keyed by the configuration object, so the Id lookup is a linear
            // scan over Keys; if several keys share an Id, only the first is removed.
            var guiConfig = Keys.Where(_config => _config.Id == _dynamicGuiConfigurationId).FirstOrDefault();
            if (guiConfig != null)
            {
                dynamicGuiLog.InfoFormat("Remove dynamicGuiConfiguration with ID: {0} from DynamicGuiCache", _dynamicGuiConfigurationId);
                base.Remove(guiConfig);
                removeSucceeded = true;
            }
            else
            {
                dynamicGuiLog.DebugFormat("Could not find dynamicGuiConfiguration with ID: {0} to remove it from DynamicGuiCache", _dynamicGuiConfigurationId);
            }

            // Only at debug level, lists every key left after the removal with its Id, name, type,
            // internal flag and mandator Id.
            if (dynamicGuiLog.IsDebugEnabled)
            {
                dynamicGuiLog.DebugFormat("Loaded {0} configurations from database", Keys.Count);
                foreach (DynamicGUIConfiguration guiConfiguration in Keys)
                {
                    dynamicGuiLog.DebugFormat("Gui configurations in DynamicGuiCache:{0} ID:{1},  Name:{2},  GUIType:{3},  internal:{4},  mandator:{5}", Environment.NewLine, guiConfiguration.Id, guiConfiguration.Name, guiConfiguration.DynamicGUIType.Name, guiConfiguration.Internal, ((guiConfiguration.Mandator != null) ? guiConfiguration.Mandator.Id.ToString() : "null"));
                }
            }

            return removeSucceeded;
        }

        public DynamicConfigurationBaseObject GetAppropriateParsedConfiguration(string _guiType, Mandator _mandator)
        {
            dynamicGuiLog.DebugFormat("Current Hash of the DynamicGuiCache: {0}", GetHashCode().ToString());
            // A null mandator is rejected up front because the filter below reads _mandator.Id.
            if (_mandator == null)
            {
                dynamicGuiLog.WarnFormat("Try to GetAppropriateParsedConfiguration with _guiType: {0} but mandator was NULL", _guiType);
                throw new ArgumentException("The _mandator parameter mustn't be null.");
            }

            // Keeps keys whose type name matches _guiType exactly and that are global (no
            // Mandator) or belong to this mandator. The sort puts Internal false before true, then
            // sorts Mandator descending; the default comparer ranks null lowest, so global entries
            // come after mandator-specific ones. Example for mandator 7: A (not internal, no
            // mandator), B (not internal, mandator 7) and C (internal, mandator 7) sort as B, A,
            // C, and B is returned.
            var appropirateConfigurations =
                from configuration in Keys
                where configuration.DynamicGUIType.Name.Equals(_guiType)
                  && (configuration.Mandator == null || configuration.Mandator.Id == _mandator.Id)
                orderby configuration.Internal, configuration.Mandator descending
                select configuration;
            // The query is deferred, so each First() below runs the filter and sort again; with
            // debug on, that happens three times.
            if (dynamicGuiLog.IsDebugEnabled)
            {
                // First throws InvalidOperationException when nothing matches, so with debug on an
                // unknown type or mandator fails here instead of at the return.
                DynamicGUIConfiguration debugConfig = appropirateConfigurations.First();
                // The as-cast yields null for an edit configuration, and that skips the display
                // dump below.
                DynamicDisplayConfiguration debugDisplayConfig = this[appropirateConfigurations.First()] as DynamicDisplayConfiguration;
                if (debugConfig != null)
                {
                    dynamicGuiLog.DebugFormat("The following GUI configuration was found for _guiType: {0} and _mandatorId: {1}{7} ID:{2},  Name:{3},  GUIType{4},  internal:{5},  mandator:{6}",
                        _guiType,
                        _mandator.Id,
                        debugConfig.Id,
                        debugConfig.Name,
                        debugConfig.DynamicGUIType.Name,
                        debugConfig.Internal,
                        debugConfig.Mandator != null ? debugConfig.Mandator.Id.ToString() : "null",
                        Environment.NewLine);
                }
                if (debugDisplayConfig != null)
                {
                    dynamicGuiLog.DebugFormat("The following display configuration was found for _guiType: {0} and _mandatorId: {1} {4}Display: {4}{2} {4}Tooltip: {4}{3}",
                        _guiType,
                        _mandator.Id,
                        debugDisplayConfig.Display != null ? debugDisplayConfig.Display.Content : "null",
                        debugDisplayConfig.Tooltip != null ? debugDisplayConfig.Tooltip.Content : "null",
                        Environment.NewLine);
                }
            }
            // Returns the parsed object stored under the best match; InvalidOperationException is
            // thrown if no configuration matches.
            return this[appropirateConfigurations.First()];
        }
    }
}

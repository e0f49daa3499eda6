/*
 * Serves dynamic GUI configurations. Stored XML configurations are loaded through the DAO, parsed
 * by the ConfigurationXMLHandler and kept in a DynamicGuiCache that sits in a static field, so
 * every instance of the manager shares it. The cache is built lazily on first read from the
 * configurations of all mandators. It is rebuilt in full after a save or a custom-configuration
 * delete, and trimmed by id after a single delete. Lookups by GUI type go through the cache with
 * the current user's mandator; if that throws, they reparse the one internal configuration.
 * Listing methods filter by the current user's mandator and sort only when a sort expression is
 * given.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Support;
using CalsaVel.Support.DynamicGUI;
using CalsaVel.Support.Xml;
using CalsaVel.Support.Xml.Support;
using log4net;

namespace CalsaVel.Service.DefaultImplementation
{
    public class DynamicGUIConfigurationManager : IDynamicGUIConfigurationManager
    {
        /// <summary>
        /// Every error in this class is written twice: once to this class logger and once to the
        /// shared "DynamicGui" logger below, which also gets the cache-building debug trace.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger( typeof( DynamicGUIConfigurationManager ) );
        readonly ILog dynamicGuiLog = LogManager.GetLogger( "DynamicGui" );

        //************************
        //* PUBLIC
        //************************

        private static DynamicGuiCache dynamicGuiCache;

        /// <summary>
        /// A read builds the cache on first access. The setter replaces the one static cache seen
        /// by all instances, and RebuildDynamicGuiConfigurationCache publishes a fresh cache
        /// through it. Setting null makes the next read rebuild from the database.
        /// </summary>
        public DynamicGuiCache DynamicGuiCache
        {
            get
            {
                if ( dynamicGuiCache == null )
                {
                    dynamicGuiCache = CreateCacheForAllDynamicGuiConfigurations( );
                }

                return dynamicGuiCache;
            }

            set
            {
                dynamicGuiCache = value;
            }
        }

        /// <summary>
        /// The DAO, user context and XML handler are injected through these setters and have
        /// private getters. They must be set before any method runs, because every public method
        /// reads at least one of them.
        /// </summary>
        public IDynamicGUIConfigurationDAO DynamicGUIConfigurationDAO
        {
            private get;
            set;
        }

        public IUserContextManager UserContextManager
        {
            private get;
            set;
        }

        public ConfigurationXMLHandler ConfigurationXMLHandler
        {
            private get;
            set;
        }

        public IDynamicGUITypeManager DynamicGuiTypeManager
        {
            get;
            set;
        }

        public DynamicGUIConfiguration GetDynamicGuiConfigurationById( long _id )
        {
            return DynamicGUIConfigurationDAO.LoadDynamicGuiConfigurationById( _id );
        }

        /// <summary>
        /// Uses "as", so when the parsed object for the type is not a T, the result is null rather
        /// than an exception.
        /// </summary>
        public T GetParsedConfigurationByGuiType<T>( string _guiType ) where T : DynamicConfigurationBaseObject
        {
            return GetParsedConfigurationByGuiType( _guiType ) as T;
        }

        public IList<DynamicGUIConfiguration> GetAllDynamicGuiConfigurations( string _sortExpression,
                                                                              System.Web.UI.WebControls.
                                                                                  SortDirection _sortDirection )
        {
            // The mandator of the current user's role limits which rows the DAO returns.
            Mandator mandatorToFilter = UserContextManager.CurrentUser.currentRole.mandator;

            IList<DynamicGUIConfiguration> dynamicGUIConfigurations =
                DynamicGUIConfigurationDAO.LoadAllDynamicGuiConfigurations( mandatorToFilter );

            // Sort the sorted list if sortexpression is set
            if ( !String.IsNullOrEmpty( _sortExpression ) )
            {
                // With an empty or null sort expression this step is skipped and the DAO's own
                // order is returned; the sort direction is then ignored.
                dynamicGUIConfigurations = GenericsCollectionSorter<DynamicGUIConfiguration>.GetSortedList( dynamicGUIConfigurations,
                                                                                                _sortDirection,
                                                                                                _sortExpression );
            }

            return dynamicGUIConfigurations;
        }

        public IList<DynamicGUIConfiguration> GetDynamicGuiConfigurationForSchema( string _schema,
                                                                                   string _expression,
                                                                                   System.Web.UI.WebControls.
                                                                                       SortDirection _direction )
        {
            // Same filter-then-optionally-sort pattern as GetAllDynamicGuiConfigurations, but
            // restricted to one schema.
            Mandator mandatorToFilter = UserContextManager.CurrentUser.currentRole.mandator;
            IList<DynamicGUIConfiguration> dynamicGUIConfigurations = DynamicGUIConfigurationDAO.LoadDynamicGuiConfigurationsForSchema( _schema, mandatorToFilter );

            // Sort the sorted list if sortexpression is set
            if ( !String.IsNullOrEmpty( _expression ) )
            {
                dynamicGUIConfigurations = GenericsCollectionSorter<DynamicGUIConfiguration>.GetSortedList( dynamicGUIConfigurations,
                                                                                                _direction,
                                                                                                _expression );
            }

            return dynamicGUIConfigurations;
        }

        public IList<DynamicGUIConfiguration> GetAllDynamicConfigurationForGuiType( DynamicGUIType _type,
                                                                                    string _expression,
                                                                                    System.Web.UI.WebControls.SortDirection
                                                                                        _direction )
        {
            // Same pattern again, restricted to one GUI type.
            Mandator mandatorToFilter = UserContextManager.CurrentUser.currentRole.mandator;

            IList<DynamicGUIConfiguration> dynamicGUIConfigurations =
                DynamicGUIConfigurationDAO.LoadAllDynamicGuiConfigurationsForGuiType( _type, mandatorToFilter );

            // Sort the sorted list if sortexpression is set
            if ( !String.IsNullOrEmpty( _expression ) )
            {
                dynamicGUIConfigurations = GenericsCollectionSorter<DynamicGUIConfiguration>.GetSortedList( dynamicGUIConfigurations,
                                                                                                _direction,
                                                                                                _expression );
            }

            return dynamicGUIConfigurations;
        }

        public string CheckXmlConfiguration( Stream _stream, XmlDocument _document )
        {
            // Hands both the stream and the document to the handler and returns its string result
            // unchanged.
            return ConfigurationXMLHandler.GetParsedDynamicConfiguration( _stream, _document );
        }

        public void SaveDynamicGuiConfiguration( XmlDocument _document, string _guiType, string _name,
                                                 string _description, bool _mandator )
        {
            // The document is serialized into this string writer to become the stored XML. Both
            // writers are closed in the finally block even when parsing or saving throws.
            StringWriter stringWriter = new StringWriter( );
            XmlTextWriter xmlWriter = new XmlTextWriter( stringWriter );

            // Parse the Dynamic GUI configuration and save it to DB
            try
            {
                _document.WriteTo( xmlWriter );

                // New configurations are always marked non-internal, so
                // DeleteDynamicGuiConfiguration accepts them later.
                DynamicGUIConfiguration dynamicGuiConfiguration = new DynamicGUIConfiguration( )
                {
                    XmlConfiguration = stringWriter.ToString( ),
                    Name = _name,
                    Description = _description,
                    DynamicGUIType = DynamicGuiTypeManager.GetGuiTypeByType( _guiType ),
                    Internal = false
                };

                // When _mandator is false, the Mandator property is not assigned here.
                if ( _mandator )
                {
                    dynamicGuiConfiguration.Mandator = UserContextManager.CurrentUser.currentRole.mandator;
                }

                // The configuration is parsed before it is persisted. A null parse result means
                // nothing is saved and the cache is left as it was; an exception from parsing
                // propagates after the writers are closed.
                DynamicConfigurationBaseObject dynamicGuiObject = ConfigurationXMLHandler.GetParsedDynamicConfiguration( dynamicGuiConfiguration );
                if ( dynamicGuiObject != null )
                {
                    // After a successful save, the whole cache is rebuilt from the database, so
                    // the new configuration is visible to lookups.
                    DynamicGUIConfigurationDAO.SaveGuiConfiguration( dynamicGuiConfiguration );
                    // Rebuild Cache
                    RebuildDynamicGuiConfigurationCache( );
                }
            }
            finally
            {
                xmlWriter.Close( );
                stringWriter.Close( );
            }
        }

        public void DeleteDynamicGuiConfiguration( long _configurationId )
        {
            // The configuration is loaded first so that internal ones can be refused; in that case
            // the ArgumentException is thrown before anything is deleted.
            DynamicGUIConfiguration dynamicGuiConfiguration = DynamicGUIConfigurationDAO.LoadDynamicGuiConfigurationById(_configurationId);
            if (dynamicGuiConfiguration.Internal)
            {
                throw new ArgumentException("Internal Configurations may not be deleted!");
            }

            // After the database delete, only this id is removed from the cache rather than
            // rebuilding it.
            DynamicGUIConfigurationDAO.DeleteDynamicGuiConfigurationById(_configurationId);

            //Remove Configuration from DynamicGuiCache
            DynamicGuiCache.Remove(_configurationId);
        }

        /// <summary>
        /// A new cache is built completely and then assigned. Readers keep using the old cache
        /// until the assignment happens.
        /// </summary>
        public virtual void RebuildDynamicGuiConfigurationCache()
        {
            DynamicGuiCache = this.CreateCacheForAllDynamicGuiConfigurations();
        }

        public bool CheckIfCustomDynamicGuiConfigurationExists( string _guiType, bool _mandatorSpecific )
        {
            Mandator mandator = null;

            // Without the mandator-specific flag, a null mandator is passed to the DAO.
            if ( _mandatorSpecific )
            {
                mandator = UserContextManager.CurrentUser.currentRole.mandator;
            }
            return DynamicGUIConfigurationDAO.CheckIfCustomDynamicGuiConfigurationExists( _guiType, mandator );
        }

        public void DeleteCustomDynamicGuiConfiguration( string _guiType, bool _mandatorSpecific )
        {
            Mandator mandator = null;

            if (_mandatorSpecific)
            {
                mandator = UserContextManager.CurrentUser.currentRole.mandator;
            }
            // The cache is rebuilt afterwards, because the DAO call is keyed by GUI type and
            // mandator rather than by a single id.
            DynamicGUIConfigurationDAO.DeleteCustomDynamicGuiConfiguration( _guiType, mandator );
            // Rebuild Cache
            RebuildDynamicGuiConfigurationCache( );
        }

        //************************
        //* PRIVATE
        //************************

        private DynamicConfigurationBaseObject GetParsedConfigurationByGuiType( string _guiType )
        {
            //// Here a reparse of the xml is possible if an exception occurs while parsing the saved configuration. probably caused when an old configuration is loaded.
            try
            {
                // Any exception from the cache lookup leads to the fallback below. The fallback
                // result is not stored in the cache, so each failing lookup parses the internal
                // configuration again.
                return DynamicGuiCache.GetAppropriateParsedConfiguration( _guiType,
                                                                          UserContextManager.CurrentUser.currentRole.mandator );
            }
            catch ( Exception e )
            {
                log.Error( "Error occurred while loading and parsing GUI Configuration for type: '" + _guiType +
                           "'. Retrying once more with the internal (core) configuration...", e );
                dynamicGuiLog.Error( "Error occurred while loading and parsing GUI Configuration for type: '" + _guiType +
                           "'. Retrying once more with the internal (core) configuration...", e );

                // If no single internal configuration exists, this call throws. The exception is
                // not caught here and reaches the caller.
                DynamicGUIConfiguration dynamicConfiguration = GetInternalDynamicGuiConfigurationForGuiType( _guiType );
                return ConfigurationXMLHandler.GetParsedDynamicConfiguration( dynamicConfiguration );
            }
        }

        private DynamicGUIConfiguration GetInternalDynamicGuiConfigurationForGuiType( string _type )
        {
            IList<DynamicGUIConfiguration> guiConfiguration =
                DynamicGUIConfigurationDAO.LoadDynamicGuiConfigurationForGuiType( _type, null, true );

            // Exactly one match is required. A null list, an empty list or two or more matches all
            // log an error and throw.
            if ( guiConfiguration != null && guiConfiguration.Count == 1 )
            {
                return guiConfiguration[ 0 ];
            }

            log.Error( "No internal (core) configuration for GUI type: '" + _type + "' found." );
            dynamicGuiLog.Error( "No internal (core) configuration for GUI type: '" + _type + "' found." );
            throw new Exception( "No internal (core) configuration for GUI type: '" + _type + "' found." );
        }

        private DynamicGuiCache CreateCacheForAllDynamicGuiConfigurations()
        {
            dynamicGuiLog.Debug("Create DynamicGuiCache");
            // A fresh cache is filled and returned. The caller decides whether to publish it
            // through the DynamicGuiCache setter.
            DynamicGuiCache guiConfigurationCache = new DynamicGuiCache();

            // Loads configurations of every mandator, not only the current user's. A configuration
            // that fails to parse is logged and left out of the cache.
            IList<DynamicGUIConfiguration> guiConfigurationList = DynamicGUIConfigurationDAO.LoadAllDynamicGuiConfigurations();
            dynamicGuiLog.DebugFormat("Loaded {0} configurations from database", guiConfigurationList.Count);
            DynamicConfigurationBaseObject dynamicGuiObject;

            foreach (DynamicGUIConfiguration guiConfiguration in guiConfigurationList)
            {
                // Get the Parsed XML Configuration Form Type
                try
                {
                    // Each configuration is parsed on its own, so one bad XML drops only that
                    // entry and the loop continues.
                    dynamicGuiObject = ConfigurationXMLHandler.GetParsedDynamicConfiguration(guiConfiguration);
                }
                catch (Exception e)
                {
                    log.Error("Error occurred while parsing GUI Configuration with ID: '" + guiConfiguration.Id + "'. It is not added to the DynamicGuiCache.", e);
                    dynamicGuiLog.Error("Error occurred while parsing GUI Configuration with ID: '" + guiConfiguration.Id + "'. It is not added to the DynamicGuiCache.", e);
                    continue;
                }

                // Add the Created Dynamic Control for Type to the Cache
                guiConfigurationCache.Add(guiConfiguration, dynamicGuiObject);
                // The guard skips building the debug message, including the read of
                // DynamicGUIType.Name, when debug logging is off.
                if (dynamicGuiLog.IsDebugEnabled)
                {
                    dynamicGuiLog.DebugFormat(
                    "Add following configuration to DynamicGuiCache:{0} ID:{1},  Name:{2},  GUIType:{3},  internal:{4},  mandator:{5}",
                    Environment.NewLine,
                    guiConfiguration.Id,
                    guiConfiguration.Name,
                    guiConfiguration.DynamicGUIType.Name,
                    guiConfiguration.Internal,
                    (guiConfiguration.Mandator != null) ? guiConfiguration.Mandator.Id.ToString() : "null");
                }
            }
            // The cache's hash code is logged so that separate cache instances can be told apart
            // across rebuilds in the log.
            dynamicGuiLog.DebugFormat("The hash for the new created DynamicGuiCache: {0}", guiConfigurationCache.GetHashCode().ToString());
            return guiConfigurationCache;
        }
    }
}

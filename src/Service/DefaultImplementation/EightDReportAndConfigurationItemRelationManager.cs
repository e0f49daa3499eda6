/*
 * Links 8D reports to configuration items through the DAO and records a history entry for each
 * single link added or removed. The two bulk-add methods fetch the configuration items of a
 * problem or a case and pass every item through the single add, so each item gets its own insert
 * and its own history entry. DeleteAll removes the links without writing any history. Dependencies
 * arrive through setter-only properties and are stored in the private fields at the end of the
 * class.
 */
using System.Collections;
using CalsaVel.Data;
using CalsaVel.Domain;

namespace CalsaVel.Service.DefaultImplementation
{
    public class EightDReportAndConfigurationItemRelationManager : IEightDReportAndConfigurationItemRelationManager
    {
        #region Properties

        /// <summary>
        /// These properties have setters only and are meant for injection. The matching private
        /// field stays null until the setter is called.
        /// </summary>
        public IEightDReportAndConfigurationItemRelationDAO EightDReportAndConfigurationItemRelationDAO
        {
            set
            {
                this.eightDReportAndConfigurationItemRelationDAO = value;
            }
        }

        public IConfigurationItemManager ConfigurationItemManager
        {
            set
            {
                this.configurationItemManager = value;
            }
        }

        public IEightDReportHistoryEntryManager EightDReportHistoryEntryManager
        {
            set
            {
                this.eightDReportHistoryEntryManager = value;
            }
        }

        #endregion Properties

        #region Methods

        public void DeleteAllConfigurationItemsRelationsByEightDReport( EightDReport _report )
        {
            // Unlike the single delete below, this removal writes no history entry.
            eightDReportAndConfigurationItemRelationDAO
                .DeleteAllConfigurationItemsRelationsByEightDReport( _report );
        }

        public void DeleteEightDReportAndConfigurationItemRelation( 
            EightDReport _report, ConfigurationItem _configurationItem )
        {
            // The DAO change comes first and the history entry second, so if the DAO throws, no
            // history is recorded.
            eightDReportAndConfigurationItemRelationDAO
                .DeleteEightDReportAndConfigurationItemRelation( _report, _configurationItem );

            eightDReportHistoryEntryManager.CreateEightDReportHistoryEntryOnConfigurationItemRemoved( _report, _configurationItem );
        }

        public void AddEightDReportAndConfigurationItemRelation( 
            EightDReport _report, ConfigurationItem _configurationItem )
        {
            eightDReportAndConfigurationItemRelationDAO
                .InsertEightDReportAndConfigurationItemRelation( _report, _configurationItem );

            eightDReportHistoryEntryManager.CreateEightDReportHistoryEntryOnConfigurationItemAdded( _report, _configurationItem );
        }

        public void AddEightDReportAndConfigurationItemsRelationsFromProblem( 
            EightDReport _report, Problem _problem )
        {
            // The Problem is passed to GetConfigurationItemsOfCase, the same call the Case
            // overload uses.
            IList configurationItemList =
                configurationItemManager.GetConfigurationItemsOfCase( _problem );
            // A null list from the item manager means no relations are added; an empty list has
            // the same effect.
            if ( configurationItemList != null )
            {
                foreach ( ConfigurationItem configurationItem in configurationItemList )
                {
                    // Each item goes through the single add, so a problem with three items
                    // produces three inserts and three history entries.
                    AddEightDReportAndConfigurationItemRelation( 
                        _report, configurationItem );
                }
            }
        }

        public void AddEightDReportAndConfigurationItemsRelationsFromCase( 
            EightDReport _report, Case _case )
        {
            // Mirrors the Problem overload for a Case.
            IList configurationItemList =
                configurationItemManager.GetConfigurationItemsOfCase( _case );
            if ( configurationItemList != null )
            {
                foreach ( ConfigurationItem configurationItem in configurationItemList )
                {
                    AddEightDReportAndConfigurationItemRelation( 
                        _report, configurationItem );
                }
            }
        }

        #endregion Methods

        #region Private members

        private IEightDReportAndConfigurationItemRelationDAO eightDReportAndConfigurationItemRelationDAO;

        private IConfigurationItemManager configurationItemManager;

        private IEightDReportHistoryEntryManager eightDReportHistoryEntryManager;

        #endregion Private members
    }
}

/*
 * Gathers the element and attribute names of the service request schema as constants, so every use
 * of a name shares one spelling.
 */
using System;

namespace CalsaVel.Support.XmlConfiguration.Schema
{
    /// <summary>
    /// Contains all node names that exist in SapServiceRequestSchema.xsd
    /// </summary>
    public class SapServiceRequestSchemaElementNames
    {
        public const string ROOTNODE = "ServiceRequest";

        public const string SERVICE_PLANT_ID = "ServicePlantID";
        public const string SERVICE_WORK_CENTRE_ID = "ServiceWorkCentreID";
        public const string SERVICE_WORK_CENTRE_PLANT_ID = "ServiceWorkCentrePlantID";
        public const string SERVICE_PLANNING_PLANT_ID = "ServicePlanningPlantID";
        public const string SERIAL_ID = "SerialID";

        public const string MATERIAL_INTERNAL_ID = "MaterialInternalID";

        public const string BUYER_DOCUMENT_NODE = "BuyerDocument";
        public const string BUYER_DOCUMENT_ID = "BuyerDocumentID";
        public const string BUYER_DOCUMENT_ID_DATE = "BuyerDocumentIDDate";

        public const string SALES_AND_SERVICE_BUSINESS_AREA_NODE = "SalesAndServiceBusinessArea";
        public const string SALES_ORGANISATION_ID = "SalesOrganisationID";
        public const string DISTRIBUTION_CHANNEL_CODE = "DistributionChannelCode";
        public const string DIVISION_CODE = "DivisionCode";

        /// <summary>
        /// Same text as the XmlClass name on the TypeCode class, but the two are separate constants
        /// and can drift apart.
        /// </summary>
        public const string TYPE_CODE = "TypeCode";
        public const string DESCRIPTION = "Description";
        /// <summary>
        /// Constants ending in _ATTRIBUTE hold attribute names, not element names.
        /// </summary>
        public const string DESCRIPTION_LANGUAGECODE_ATTRIBUTE = "languageCode";

        public const string TEXT_COLLECTION_NODE = "TextCollection";
        public const string TEXT_COLLECTION_ACTIONCODE_ATTRIBUTE = "actionCode";

        public const string TEXT_NODE = "Text";
        /// <summary>
        /// Same value as TEXT_COLLECTION_ACTIONCODE_ATTRIBUTE but kept separate, so changing one
        /// leaves the other as it is.
        /// </summary>
        public const string TEXT_ACTIONCODE_ATTRIBUTE = "actionCode";

        public const string CONTENT_TEXT = "ContentText";
        /// <summary>
        /// languageCode is also defined for Description; the two constants are independent.
        /// </summary>
        public const string CONTENT_TEXT_LANGUAGECODE_ATTRIBUTE = "languageCode";

        public const string PARTY_COLLECTION_NODE = "PartyCollection";
        public const string PARTY_NODE = "Party";
        public const string PARTY_ROLE_CODE = "PartyRoleCode";
        /// <summary>
        /// Used for party identifiers; MATERIAL_INTERNAL_ID is a distinct name.
        /// </summary>
        public const string INTERNAL_ID = "InternalID";
    }
}

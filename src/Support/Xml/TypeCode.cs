/*
 * Maps a TypeCode XML element to its id, name, channel and division codes, plus four string
 * arrays.
 */
using System;
using CalsaVel.Support.Xml.Support;

namespace CalsaVel.Support.Xml
{
    [Serializable]
    [XmlClass("TypeCode")]
    public class TypeCode
    {
        [XmlProperty("TypeCodeId")]
        public string TypeCodeId { get; set; }

        [XmlProperty("TypeCodeName")]
        public string TypeCodeName { get; set; }

        [XmlProperty("DistributionChannelCode")]
        public string DistributionChannelCode { get; set; }

        [XmlProperty("DivisionCode")]
        public string DivisionCode { get; set; }

        /// <summary>
        /// For these array collections, each child node's trimmed inner text becomes one entry, so
        /// an element with three children yields three strings.
        /// </summary>
        [XmlProperty("ServicePlants", XmlProperty.COLLECTION)]
        public string[] ServicePlants { get; set; }

        [XmlProperty("ServiceWorkCentres", XmlProperty.COLLECTION)]
        public string[] ServiceWorkCentres { get; set; }

        [XmlProperty("ServiceWorkCentrePlants", XmlProperty.COLLECTION)]
        public string[] ServiceWorkCentrePlants { get; set; }

        [XmlProperty("ServicePlanningPlants", XmlProperty.COLLECTION)]
        public string[] ServicePlanningPlants { get; set; }
    }
}

/*
 * Maps a SalesOrganisation XML element to an organisation id and a list of TypeCode entries for
 * GenericXmlParser.
 */
using System;
using System.Collections.Generic;
using CalsaVel.Support.Xml.Support;

namespace CalsaVel.Support.Xml
{
    [Serializable]
    [XmlClass("SalesOrganisation")]
    public class SapValueList
    {
        [XmlProperty("SalesOrganisationId")]
        public string SalesOrganisation { get; set; }

        [XmlProperty("TypeCodes", XmlProperty.COLLECTION)]
        public List<TypeCode> TypeCodes { get; set; }
    }
}

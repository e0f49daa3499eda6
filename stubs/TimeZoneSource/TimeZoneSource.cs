// Stands in for the third-party TimeZoneSource library (namespace TimeZoneSourceCode) that
// src/Support/TimeZoneManager.cs uses. Own small code with only the members callers use: it reads
// the time zones by Microsoft Time Zone Index code from the XML data file TimeZoneSource.xml
// and converts with System.TimeZoneInfo.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace TimeZoneSourceCode
{
    /// <summary>
    /// A time zone code (Key) and its display name (Value).
    /// </summary>
    public class KeyValuePair
    {
        public KeyValuePair(int _key, string _value)
        {
            Key = _key;
            Value = _value;
        }

        public int Key { get; private set; }
        public string Value { get; private set; }
    }

    /// <summary>
    /// One time zone of the data file.
    /// </summary>
    public class TimeZoneInformation
    {
        public TimeZoneInformation(string _name, TimeZoneInfo _zone)
        {
            TimeZone_Name = _name;
            Zone = _zone;
        }

        public string TimeZone_Name { get; private set; }
        public TimeZoneInfo Zone { get; private set; }
    }

    /// <summary>
    /// Time zones read from an XML file of TimeZone elements with the attributes Index (Microsoft
    /// Time Zone Index code), Id (Windows time zone id), IanaId (used where the system does not
    /// know the Windows id, as on Mono) and Name (display name).
    /// </summary>
    public class TimeZoneSource
    {
        private readonly Dictionary<int, TimeZoneInformation> zones = new Dictionary<int, TimeZoneInformation>();

        public TimeZoneSource(string xmlFilePath)
        {
            // The caller joins the path with '\'; other systems get their own separator.
            XmlDocument document = new XmlDocument();
            document.Load(xmlFilePath.Replace('\\', Path.DirectorySeparatorChar));
            foreach (XmlElement element in document.DocumentElement.SelectNodes("TimeZone"))
            {
                zones.Add(int.Parse(element.GetAttribute("Index")),
                    new TimeZoneInformation(element.GetAttribute("Name"), FindZone(element.GetAttribute("Id"), element.GetAttribute("IanaId"))));
            }
        }

        private static TimeZoneInfo FindZone(string _windowsId, string _ianaId)
        {
            try
            {
                return TimeZoneInfo.FindSystemTimeZoneById(_windowsId);
            }
            catch (TimeZoneNotFoundException)
            {
                return TimeZoneInfo.FindSystemTimeZoneById(_ianaId);
            }
        }

        /// <summary>
        /// Codes and display names in the order of the file.
        /// </summary>
        public KeyValuePair[] GetTimeZoneList()
        {
            List<KeyValuePair> result = new List<KeyValuePair>();
            foreach (KeyValuePair<int, TimeZoneInformation> zone in zones)
            {
                result.Add(new KeyValuePair(zone.Key, zone.Value.TimeZone_Name));
            }
            return result.ToArray();
        }

        /// <summary>
        /// An unknown code throws KeyNotFoundException.
        /// </summary>
        public TimeZoneInformation GetTimeZoneInfo(int code)
        {
            return zones[code];
        }

        public DateTime ConvertUtcToLocal(int code, DateTime utc)
        {
            return TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utc, DateTimeKind.Utc), zones[code].Zone);
        }

        /// <summary>
        /// The value is read as wall time of the zone, whatever its Kind.
        /// </summary>
        public DateTime ConvertLocalToUtc(int code, DateTime local)
        {
            return TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(local, DateTimeKind.Unspecified), zones[code].Zone);
        }
    }
}

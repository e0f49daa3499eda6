/*
 * Serializable row holding a business id and a name. GetFullName joins them, e.g. "CI-7" and
 * "Server" give "[CI-7] Server"; a null part shows as empty.
 */
using System;

namespace CalsaVel.Support
{
    [Serializable]
    public class ConfigurationItemServiceReportViewSimple
    {
        private string boId;
        private string name;
        
        public string BoId
        {
            get { return boId; }
            set { boId = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string GetFullName()
        {
            return "[" + boId + "] " + name;
        }
    }
}

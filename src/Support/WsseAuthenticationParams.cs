/*
 * Reads a WS-Security header string into user name, password digest, nonce and created values by
 * splitting it on commas and matching each key="value" piece with a regular expression. Keys that
 * are absent leave their property as an empty string.
 */
using System;
using System.Text.RegularExpressions;

namespace CalsaVel.Support
{
    /// <summary>
    /// Dto for ws-security data parsed.
    /// </summary>
    public class WsseAuthenticationParams
    {
        #region Public Properties
        public string UserName
        {
            get;
            set;
        }

        public string PasswordDigest
        {
            get;
            set;
        }

        public string Nonce
        {
            get;
            set;
        }

        public string Created
        {
            get;
            set;
        }
        #endregion
        public WsseAuthenticationParams(string _wsseHeaderString)
        {
            this.Created = string.Empty;
            this.Nonce = string.Empty;
            this.PasswordDigest = string.Empty;
            // These defaults keep every property non-null; a null header string throws at Split.
            this.UserName = string.Empty;

            // get substring with key and value from header string
            string[] wsseArgs = _wsseHeaderString.Split(new char[] { ',' });
            foreach (string s in wsseArgs)
            {
                // regex for xml attibute and its value e.g. Nonce="eWbP3zAHyEq+C2SKZSXFZw==" 
                Regex r = new Regex("(.*)[=][\"](.*)[\"]");
                // If a piece does not match, both groups are empty, and an empty key matches no
                // case below.
                Match m = r.Match(s);
                if (m.Groups.Count.Equals(3))
                {
                    // Example: ' UsernameToken Username="bob"' gives the key 'usernametoken
                    // username', so the prefix is part of the key. Values keep their case.
                    var attribute = m.Groups[1].Value.ToLower().Trim();
                    switch (attribute)
                    {
                        case "usernametoken username":
                            this.UserName = m.Groups[2].Value.Trim();
                            break;
                        case "passworddigest":
                            this.PasswordDigest = m.Groups[2].Value.Trim();
                            break;
                        case "nonce":
                            this.Nonce = m.Groups[2].Value.Trim();
                            break;
                        case "created":
                            this.Created = m.Groups[2].Value.Trim();
                            break;
                    }
                }
            }
        }
    }
}

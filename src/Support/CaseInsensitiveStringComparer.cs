/*
 * Compares strings ordinally, ignoring case; null sorts before any string.
 */
using System;
using System.Collections.Generic;

namespace CalsaVel.Support
{
    class CaseInsensitiveStringComparer : IComparer<string>
    {
        public int Compare(string _x, string _y)
        {
            return string.Compare(_x, _y, StringComparison.OrdinalIgnoreCase);
        }
    }
}

/*
 * A serializable MergeDictionary that only forwards one or two dictionaries to the base
 * constructors and adds nothing else.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace CalsaVel.Support
{
    [Serializable]
    public class ResultDictionary: MergeDictionary
    {
        public ResultDictionary(IDictionary _dictionary1) : base(_dictionary1) { }
        public ResultDictionary(IDictionary _dictionary1, IDictionary _dictionary2) : base(_dictionary1, _dictionary2) { }
    }
}

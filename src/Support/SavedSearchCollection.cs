/*
 * Dictionary of ISearch objects under string keys. The SerializationInfo constructor lets
 * Dictionary's ISerializable-based deserialization rebuild instances of this subclass.
 */
using System;
using System.Collections.Generic;

namespace CalsaVel.Support
{
    [Serializable]
    public class SavedSearchCollection : Dictionary<string, ISearch>
    {
        public SavedSearchCollection(System.Runtime.Serialization.SerializationInfo _serializationInfo, System.Runtime.Serialization.StreamingContext _streamingContext)
            : base(_serializationInfo, _streamingContext) { }

        public SavedSearchCollection() { }
    }
}

using System;
using System.Collections.Generic;

/// <summary>
/// Generic dictionary base for inspector-serializable dictionaries; subclass it with concrete key
/// and value types (as AtlasSerializableDictionary does) so Unity can serialize it.
/// </summary>
[Serializable]
public class SerializableDictionari<TKey, TValue> : Dictionary<TKey, TValue>
{
}

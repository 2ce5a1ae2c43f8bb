/// <summary>
/// Dictionary extension util class
/// </summary>
public static class DictionaryExtensions {
    /// <summary>
    /// Looks up Key once with TryGetValue. Only on a miss is Allocator invoked, and its result is
    /// stored under Key before being returned, so later calls return that same stored value.
    /// </summary>
    public static TValue GetOrCreate<TKey, TValue>(this System.Collections.Generic.Dictionary<TKey, TValue> This, TKey Key, System.Func<TValue> Allocator ) {
        TValue item;
        if ( !This.TryGetValue(Key, out item) ) {
            TValue newItem = Allocator();
            This[Key] = newItem;
            return newItem;
        }
        return item;
    }

    /// <summary>
    /// Delegates to the Allocator overload, so a new TValue is constructed only when Key is absent.
    /// </summary>
    public static TValue GetOrCreate<TKey, TValue>(this System.Collections.Generic.Dictionary<TKey, TValue> This, TKey Key) where TValue : new() {
        return This.GetOrCreate(Key, delegate() { return new TValue(); });
    }

    /// <summary>
    /// Read-only lookup: unlike GetOrCreate, a miss returns DefaultValue without adding it to the
    /// dictionary.
    /// </summary>
    public static TValue GetOrDefault<TKey, TValue>(this System.Collections.Generic.Dictionary<TKey, TValue> This, TKey Key, TValue DefaultValue) {
        TValue item;
        if ( This.TryGetValue(Key, out item) ) {
            return item;
        }
        return DefaultValue;
    }
}

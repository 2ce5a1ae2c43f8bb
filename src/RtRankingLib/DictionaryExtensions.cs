/*
 * Extension methods for Dictionary that look up a key and, on a miss, either store a freshly built
 * value or return a caller-supplied default, each with a single TryGetValue before any write.
 */
using System;
using System.Collections.Generic;

namespace RtRankingLib {
    public static class DictionaryExtensions {
        public static TValue GetOrCreate<TKey, TValue>(this Dictionary < TKey, TValue > This, TKey Key, Func< TValue > Allocator) {
            TValue tmpValue;
            if (This.TryGetValue(Key, out tmpValue))
                return tmpValue;
            else {
                // The allocator runs only on a miss, so no value is built for keys already
                // present; whatever it returns is stored and returned.
                var newValue = Allocator();
                This[Key] = newValue;
                return newValue;
            }
        }

        public static TValue GetOrCreate<TKey, TValue>(this Dictionary<TKey, TValue> This, TKey Key) where TValue : new() {
            return This.GetOrCreate(Key, () => new TValue());
        }

        /// <summary>
        /// Unlike GetOrCreate, a miss leaves the dictionary unchanged.
        /// </summary>
        public static TValue GetOrDefault<TKey, TValue>(this Dictionary<TKey, TValue> This, TKey Key, TValue DefaultValue) {
            TValue tmpValue;
            if (This.TryGetValue(Key, out tmpValue))
                return tmpValue;
            else
                return DefaultValue;
        }
    }
}

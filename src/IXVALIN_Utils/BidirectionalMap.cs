using System;
using System.Collections;
using System.Collections.Generic;

namespace IXVALIN.Utils
{
    /// <summary>
    /// Exposes methods and properties to view and manipulate a pair of Dictionaries that map from Key to Value and from Value to Key.
    /// </summary>
    public class BidirectionalMap<TKey, TValue> : IDictionary<TKey, TValue>
    {
        /// <summary>
        /// Invariant: both dictionaries hold the same pairs in opposite directions, so every key
        /// and every value is unique.
        /// </summary>
        private readonly IDictionary<TKey, TValue> _byKey = new Dictionary<TKey, TValue>();
        private readonly IDictionary<TValue, TKey> _byValue = new Dictionary<TValue, TKey>();

        #region IDictionary<TKey,TValue> Members


        public void Add(TKey key, TValue value)
        {
            // Both checks run before either Add, so a duplicate leaves both dictionaries
            // unchanged.
            if (_byKey.ContainsKey(key))
                throw new ArgumentException("Duplicate key.");
            if (_byValue.ContainsKey(value))
                throw new ArgumentException("Duplicate value.");

            _byKey.Add(key, value);
            _byValue.Add(value, key);
        }

        public bool Remove(TKey key)
        {
            TValue value;
            if (!_byKey.TryGetValue(key, out value))
                return false;

            _byKey.Remove(key);
            // The reverse entry is removed using the value found for the key, keeping both
            // directions in step.
            _byValue.Remove(value);

            return true;
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            value = default(TValue);

            if (!_byKey.ContainsKey(key))
                return false;

            // Do not use trygetvalue incase its changed on another thread.
            value = _byKey[key];

            return true;
        }

        /// <summary>
        /// Get / Set a Value by its Key. Set will replace a value if it already exists.
        /// </summary>
        public TValue this[TKey key]
        {
            // A missing key throws KeyNotFoundException here, whereas GetByKey throws
            // ArgumentException.
            get { return _byKey[key]; }
            set
            {
                if (_byKey.ContainsKey(key))
                {
                    // Giving this key a value already owned by another key would break the
                    // one-to-one mapping. Reassigning a key its own current value is allowed.
                    if (_byValue.TryGetValue(value, out var owner) && !EqualityComparer<TKey>.Default.Equals(owner, key))
                        throw new ArgumentException("Duplicate value.");

                    // The old reverse entry must go first, e.g. changing key 1 from "a" to "b"
                    // leaves only "b" -> 1 in the reverse map.
                    _byValue.Remove(_byKey[key]);
                    _byKey[key] = value;
                    _byValue.Add(value, key);
                }
                else
                {
                    // For a new key, Add rejects a value already used by another key.
                    Add(key, value);
                }
            }
        }

        public ICollection<TKey> Keys
        {
            get { return _byKey.Keys; }
        }

        public ICollection<TValue> Values
        {
            // Taken from the forward map, so values line up with Keys in enumeration order.
            get { return _byKey.Values; }
        }
        #endregion

        #region ICollection<KeyValuePair<TKey,TValue>> Members

        public void Add(KeyValuePair<TKey, TValue> item)
        {
            Add(item.Key, item.Value);
        }


        public void Clear()
        {
            _byKey.Clear();
            _byValue.Clear();
        }

        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            if (_byKey.ContainsKey(item.Key))
                return _byKey[item.Key].Equals(item.Value);

            else return false;
        }

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            // Not thread safe if collection is modified while being copied to another array. 
            _byKey.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return _byKey.Count; }
        }

        /// <summary>
        /// Never assigned, so always false.
        /// </summary>
        public bool IsReadOnly { get; }

        public bool Remove(KeyValuePair<TKey, TValue> item)
        {
            if (!_byKey.ContainsKey(item.Key)) return false;
            if (!Contains(item)) return false;

            // Removes both directions; the pair must match exactly, not just the key.
            RemoveByKey(item.Key);

            return true;

        }
        #endregion

        #region IEnumerable<KeyValuePair<TKey,TValue>> Members

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            // Enumerates forward pairs only.
            return _byKey.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region IDictionary<TKey,TValue> Members

        /// <summary>
        /// Check if a Value exists by its Key
        /// </summary>
        public bool ContainsKey(TKey key)
        {
            return _byKey.ContainsKey(key);
        }

        #endregion

        #region Property and methods for use with Value as the key


        /// <summary>
        /// Check if the value exists in our Dictionary
        /// </summary>
        public bool ContainsValue(TValue value)
        {
            return _byValue.ContainsKey(value);
        }

        /// <summary>
        /// Get a Value by its Key
        /// </summary>
        public TValue GetByKey(TKey key)
        {
            if (!_byKey.TryGetValue(key, out var value))
            {
                throw new ArgumentException($"Unknown key {key}", nameof(key));
            }

            return value;
        }

        /// <summary>
        /// Get a Key by its Value
        /// </summary>
        public TKey GetByValue(TValue value)
        {
            if (_byValue.TryGetValue(value, out var key))
                return key;
            // Unlike GetByKey, the message is only the parameter name.
            throw new ArgumentException(nameof(value));
        }

        /// <summary>
        /// Remove an item from the dictionary by its Key.
        /// </summary>
        public void RemoveByKey(TKey key)
        {
            // An unknown key is silently ignored, unlike RemoveByValue, which throws.
            Remove(key);
        }

        /// <summary>
        /// Remove an item from the dictionary by its Value.
        /// </summary>
        public void RemoveByValue(TValue value)
        {
            if (!_byValue.TryGetValue(value, out var key))
            {
                throw new ArgumentException($"Unknown value {value}", nameof(value));
            }

            // Both directions are removed, mirroring Remove(key).
            _byValue.Remove(value);
            _byKey.Remove(key);
        }
        #endregion
    }
}

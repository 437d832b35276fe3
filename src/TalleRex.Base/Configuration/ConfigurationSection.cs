/*
 * Provides the pieces for typed configuration: an attribute that carries a section's name, path
 * and group, an empty base element, and an abstract element collection that also works as a
 * dictionary and as a typed sequence. The collection stores every element through the base
 * collection's add, get and remove calls. Each dictionary key is whatever the subclass's
 * GetElementKey returns for an element, so keys that callers pass in are used for lookup and
 * removal but never for storage.
 */
using System;
using System.Configuration;
using System.Linq;
using TalleRex.Base.Extensions;

namespace TalleRex.Base.Configuration
{
    public class ConfigurationSectionAttribute : Attribute
    {
        public ConfigurationSectionAttribute()
        {

        }
        /// <summary>
        /// Chains to the parameterless constructor and sets only Name, so Path and Group stay null
        /// until they are assigned.
        /// </summary>
        public ConfigurationSectionAttribute(string name) : this()
        {
            Name = name;
        }

        public string Path { get; set; }
        public string Name { get; set; }
        public string Group { get; set; }
    }

    public class ConfigElement : ConfigurationElement
    {
        public ConfigElement()
        {

        }
    }

    /// <summary>
    /// Subclasses supply GetElementKey, and its result must cast to TKey; otherwise Keys,
    /// Contains(T) and pair enumeration throw InvalidCastException.
    /// </summary>
    public abstract class Collection<TKey, T> : ConfigurationElementCollection, System.Collections.Generic.IDictionary<TKey, T>, System.Collections.Generic.IEnumerable<T> where T : ConfigurationElement, new() where TKey : class
    {
        /// <summary>
        /// The key argument is ignored and the element is filed under GetElementKey(value), so
        /// Add("a", x) stores x under x's own key even when that is not "a".
        /// </summary>
        public void Add(TKey key, T value)
        {
            BaseAdd(value);
        }
        public bool ContainsKey(TKey key)
        {
            // A missing key and a key the base lookup rejects both give false instead of an
            // exception.
            try
            {
                return BaseGet(key) != null;
            }
            catch
            {
                return false;
            }
        }
        public System.Collections.Generic.ICollection<TKey> Keys
        {
            get { return ((System.Collections.Generic.IEnumerable<T>)this).Select(c => (TKey)GetElementKey(c)).ToList(); }
        }
        public bool Remove(TKey key)
        {
            // Presence is recorded before removing, so the result reports whether anything was
            // there, because BaseRemove itself returns nothing.
            var ret = ContainsKey(key);

            BaseRemove(key);

            return ret;
        }
        public bool TryGetValue(TKey key, out T value)
        {
            try
            {
                value = (T)BaseGet(key);
                return value != null;
            }
            catch
            {
                value = default(T);
                return false;
            }
        }
        public System.Collections.Generic.ICollection<T> Values
        {
            get { return new System.Collections.Generic.List<T>(this); }
        }
        public T this[TKey key]
        {
            get { return (T)BaseGet(key); }
            set
            {
                // Replacing means remove and then add. Because Add files the value under its own
                // element key, this[k] = v with a v whose key is not k removes k's entry and
                // stores v under a different key.
                if (ContainsKey(key))
                {
                    Remove(key);
                }

                Add(key, value);
            }
        }

        public void Add(System.Collections.Generic.KeyValuePair<TKey, T> item)
        {
            Add(item.Key, item.Value);
        }

        public bool Contains(System.Collections.Generic.KeyValuePair<TKey, T> item)
        {
            // Only the value is looked up and the pair's key plays no part, so a pair with a wrong
            // key still matches a stored element.
            return BaseIndexOf(item.Value) >= 0;
        }

        public void CopyTo(System.Collections.Generic.KeyValuePair<TKey, T>[] array, int arrayIndex)
        {
            foreach (var item in (System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<TKey, T>>)this)
            {
                // Stops quietly once the array is full instead of throwing, so a short array
                // receives a truncated copy.
                if (arrayIndex >= array.Length)
                    return;

                array[arrayIndex++] = item;
            }
        }

        public bool IsReadOnly => false;

        #region IDictionary implementation

        public bool Remove(System.Collections.Generic.KeyValuePair<TKey, T> item)
        {
            return Remove(item.Key);
        }

        #endregion
        public void Clear()
        {
            BaseClear();
        }


        System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<TKey, T>> System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<TKey, T>>.GetEnumerator()
        {
            foreach (var item in this)
            {
                yield return new System.Collections.Generic.KeyValuePair<TKey, T>((TKey)GetElementKey(item), item);
            }
        }

        /// <summary>
        /// Hides the base non-generic enumerator so that foreach yields T directly; Values, CopyTo
        /// and pair enumeration all go through it.
        /// </summary>
        public new System.Collections.Generic.IEnumerator<T> GetEnumerator()
        {
            var enumerator = base.GetEnumerator();

            try
            {
                while (enumerator.MoveNext())
                    yield return (T)enumerator.Current;
            }
            finally
            {
                if (enumerator is IDisposable)
                    ((IDisposable)enumerator).Dispose();
            }
        }

        System.Collections.IEnumerator
        System.Collections.IEnumerable.GetEnumerator()
        {
            var enumerator = base.GetEnumerator();

            try
            {
                while (enumerator.MoveNext())
                    yield return (T)enumerator.Current;
            }
            finally
            {
                if (enumerator is IDisposable)
                    ((IDisposable)enumerator).Dispose();
            }
        }

        public void Add(T e)
        {
            BaseAdd(e);
        }

        public void AddRange(System.Collections.Generic.IEnumerable<T> types)
        {
            foreach (var t in types)
            {
                Add(t);
            }
        }

        public void Remove(T item)
        {
            // Removes by the element's own key rather than by reference, so any stored element
            // with the same key is removed.
            BaseRemove(GetElementKey(item));
        }

        public bool Contains(T item)
        {
            return ContainsKey((TKey)GetElementKey(item));
        }

        /// <summary>
        /// The configuration system calls this to get an empty element before reading its
        /// attributes, which is why T needs a parameterless constructor.
        /// </summary>
        protected override ConfigurationElement CreateNewElement()
        {
            return new T();
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            foreach (var item in this)
            {
                if (arrayIndex >= array.Length)
                    return;

                array[arrayIndex++] = item;
            }
        }

    }

}

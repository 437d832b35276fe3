/*
 * Presents an IDistributedCache through memory-cache style entries. Callers create an entry, set
 * Value and expiration, and the value is written when the entry is disposed. Each value is stored
 * as JSON holding its assembly-qualified type name and the value, and read back as that type, with
 * DataTableJsonConverter on both sides. An exception from the distributed cache gets one retry and
 * is then treated as a miss or a skipped write. Content that fails to parse as JSON is deleted.
 */
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Primitives;
using TalleRex.Base.BaseProxy.Base;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;

namespace TalleRex.Core.WebDavPortal.Server.Services
{
    public class DistributedMemoryCache : IDistributedMemoryCache
    {
        private readonly IDistributedCache distributedCache;

        /// <summary>
        /// Uses key.ToString(), so key 42 becomes "DistributedMemoryCache_42" and keys with the
        /// same text share one slot.
        /// </summary>
        private static string GetKeyString(object key)
        {
            return $"{nameof(DistributedMemoryCache)}_{key}";
        }

        public DistributedMemoryCache(IDistributedCache distributedCache)
        {
            this.distributedCache = distributedCache;
        }
        public ICacheEntry CreateEntry(object key)
        {
            return new DistributedEntry(key, distributedCache);
        }

        /// <summary>
        /// The injected distributed cache is not disposed here.
        /// </summary>
        public void Dispose()
        {
        }

        public void Remove(object key)
        {
            distributedCache.Remove(GetKeyString(key));
        }

        /// <summary>
        /// True whenever GetString returns, even with null for a missing key; false only when it
        /// throws.
        /// </summary>
        private bool TryGetString(string sKey, out string result)
        {
            try
            {
                result = distributedCache.GetString(sKey);
                return true;
            }
            catch
            {
                result = null;
                return false;
            }
        }

        public bool TryGetValue(object key, out object value)
        {
            var sKey = GetKeyString(key);

            // A read that throws is tried a second time before reporting a miss.
            if (!TryGetString(sKey, out var strValue) && !TryGetString(sKey, out strValue))
            {
                value = null;
                return false;
            }

            // A missing or empty string counts as a miss.
            if (!string.IsNullOrEmpty(strValue))
            {
                try
                {
                    var jToken = JsonConvert.DeserializeObject<JToken>(strValue);

                    // Type value
                    var type = Type.GetType(jToken["type"].ToString());
                    
                    var jValue = jToken["value"];

                    // Strings and the listed scalar types convert straight from the token.
                    // Everything else is serialized again in compact form and deserialized with
                    // DataTableJsonConverter, which matches how UpdateDistributedCache wrote it.
                    if (type == typeof(string))
                    {
                        value = jValue.ToString();
                    }
                    else if (type == typeof(DateTime) || type == typeof(bool) || type == typeof(int) || type == typeof(long) || type == typeof(double) || type == typeof(decimal))
                    {
                        value = jValue.ToObject(type);
                    }
                    else
                    {
                        value = JsonConvert.DeserializeObject(
                            jValue.ToString(Formatting.None),
                            type,
                            new DataTableJsonConverter());
                    }

                    return true;
                }
                catch (JsonException)
                {
                    try
                    {
                        distributedCache.Remove(sKey);
                    }
                    catch
                    {
                        // ignored
                    }

                    value = null;
                    return false;
                }
            }

            value = null;
            return false;
        }

        /// <summary>
        /// Only AbsoluteExpiration, AbsoluteExpirationRelativeToNow and SlidingExpiration reach the
        /// distributed cache; expiration tokens, eviction callbacks, Priority and Size are kept but
        /// not used.
        /// </summary>
        public class DistributedEntry : ICacheEntry
        {
            private readonly object key;
            private readonly IDistributedCache distributedCache;

            public IList<IChangeToken> ExpirationTokens { get; } = new List<IChangeToken>();
            public IList<PostEvictionCallbackRegistration> PostEvictionCallbacks { get; } = new List<PostEvictionCallbackRegistration>();

            public DistributedEntry(object key, IDistributedCache distributedCache)
            {
                this.key = key;
                this.distributedCache = distributedCache;
            }

            public DateTimeOffset? AbsoluteExpiration { get; set; }
            public TimeSpan? AbsoluteExpirationRelativeToNow { get; set; }
            public TimeSpan? SlidingExpiration { get; set; }

            public object Key
            {
                get
                {
                    return key;
                }
            }

            public CacheItemPriority Priority { get; set; }

            public long? Size { get; set; }

            public object Value { get; set; }

            /// <summary>
            /// A null Value removes the key instead of storing it, and each remove or write is
            /// tried at most twice. ReferenceLoopHandling.Ignore lets objects with reference cycles
            /// serialize by dropping the looping references.
            /// </summary>
            private void UpdateDistributedCache()
            {
                var sKey = GetKeyString(key);

                if (Value == null)
                {
                    if (!TryRemove(sKey))
                    {
                        TryRemove(sKey);
                    }
                    return;
                }

                // Так как недоступно время жизни из distributed cache, чтобы не реализовывать дополнительный JsonConverter,
                // то проще сразу установить Value и тип Value
                var strValue = JsonConvert.SerializeObject(
                    new { type = Value.GetType().AssemblyQualifiedName, value = Value },
                    new JsonSerializerSettings
                    {
                        ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                        Converters = new List<JsonConverter> { new DataTableJsonConverter() }
                    });

                if (!TrySetString(sKey, strValue))
                {
                    TrySetString(sKey, strValue);
                    return;
                }
            }

            private bool TryRemove(string sKey)
            {
                try
                {
                    distributedCache.Remove(sKey);
                    return true;
                }
                catch
                {
                    return false;
                }
            }

            private bool TrySetString(string sKey, string sValue)
            {
                try
                {
                    // AbsoluteExpiration is converted to UTC before it is passed on.
                    distributedCache.SetString(sKey, sValue, new DistributedCacheEntryOptions
                    {
                        AbsoluteExpiration = AbsoluteExpiration?.ToUniversalTime(),
                        AbsoluteExpirationRelativeToNow = AbsoluteExpirationRelativeToNow,
                        SlidingExpiration = SlidingExpiration
                    });
                    return true;
                }
                catch
                {
                    return false;
                }
            }

            /// <summary>
            /// Disposing commits the entry; a Value set on an entry that is never disposed is never
            /// stored.
            /// </summary>
            public void Dispose()
            {
                UpdateDistributedCache();
            }
        }
    }
}

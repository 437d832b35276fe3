using System.Collections.Specialized;
using System.Linq;
using TalleRex.Providers.Base.Common;

namespace TalleRex.Base.Common
{
    /// <summary>
    /// Turns a parsed query string into the <see cref="KeyValue"/> pairs that the external login calls take.
    /// </summary>
    public static class NameValueCollectionExtensions
    {
        /// <summary>
        /// One pair per value, in the collection's order: a key given twice ("a=1&amp;a=2") gives two pairs, and a
        /// bare word ("?flag") gives a pair with a null key.
        /// </summary>
        public static KeyValue[] ToKeyValueArray(this NameValueCollection collection)
        {
            return collection.AllKeys
                .SelectMany(key => (collection.GetValues(key) ?? new string[] { null })
                    .Select(value => new KeyValue { Key = key, Value = value }))
                .ToArray();
        }
    }
}

/*
 * Dictionary of typed query parameters built from a raw query collection.
 */
using System.Collections.Specialized;

namespace TalleRex.Core.WebPortal.Shared.Consts
{
    public class QueryParams : Dictionary<QueryParam, string>
    {
        public new string? this[QueryParam key]
        {
            // Returns null for an absent key instead of throwing.
            get => ContainsKey(key) ? base[key] : null;
            set => base[key] = value!;
        }

        public static QueryParams Parse(Control control, NameValueCollection query)
        {
            var result = new QueryParams();

            // Null or empty raw keys are skipped. Add throws if two raw keys parse to the same
            // QueryParam.
            foreach (var key in query.AllKeys.Where(key => !string.IsNullOrEmpty(key)))
            {
                result.Add(QueryParam.Parse(control, key!), query[key]!);
            }

            return result;
        }
    }
}

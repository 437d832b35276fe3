/*
 * Holds request parameters as a string dictionary whose ToString joins every pair as key=value
 * with & between pairs. Pairs come in enumeration order, and keys and values are appended as
 * given, without URL encoding.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Http
{
    public class RequestParameters : Dictionary<string, string>
    {
        public override string ToString()
        {
            return ToStringBuilder().ToString();
        }

        private StringBuilder ToStringBuilder()
        {
            StringBuilder sb = new StringBuilder();

            foreach (KeyValuePair<string, string> stringStringPair in this)
            {
                this.AddKeyValueString(sb, stringStringPair.Key, stringStringPair.Value);
            }

            return sb;
        }

        protected void AddKeyValueString(StringBuilder builder, string key, string value)
        {
            // The separator is added only once the builder is non-empty, e.g. {a:1, b:2} gives
            // "a=1&b=2"; an empty dictionary gives an empty result.
            string str = builder.Length == 0 ? string.Empty : "&";
            builder.AppendFormat("{0}{1}=", (object)str, (object)key);
            builder.Append(value);
        }
    }
}

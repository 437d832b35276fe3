using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System;
using System.Linq;
using System.Text;
using System.Web;

namespace TalleRex.Core.WebPortal.Shared.Url
{
    /// <summary>
    /// A portal page address split into user, package and organisation ids, the target control and
    /// the remaining query parameters.
    /// </summary>
    public class UrlInfo
    {
        public string OriginUrl { get; private set; }

        public int? UserId { get; private set; }

        public int? PackageId { get; private set; }

        public int? OrgId { get; private set; }

        public Control Control { get; private set; }

        public QueryParams Query { get; private set; } = new QueryParams();

        /// <summary>
        /// Any exception from Parse, including a malformed address or an unknown control, gives
        /// false and a null result.
        /// </summary>
        public static bool TryParse(string url, out UrlInfo result)
        {
            try
            {
                result = Parse(url);
                return true;
            }
            catch
            {
                result = null;
                return false;
            }
        }

        public static UrlInfo Parse(string url)
        {
            // A relative address such as "/Folder/Page?UserId=5" is resolved against a placeholder
            // host so that Uri can split path and query; the host itself is never used.
            var uri = new Uri(new Uri("http://localhost/"), url); // for the cases where the url is without host
            var query = HttpUtility.ParseQueryString(uri.Query);

            var result = new UrlInfo
            {
                OriginUrl = url
            };

            // A missing, non-numeric or zero id becomes null, so "UserId=0" and no UserId at all
            // read the same way.
            result.UserId = ReadIdentityParam(query[QueryParam.UserId.Name]);
            result.PackageId = ReadIdentityParam(query[QueryParam.PackageId.Name]);
            result.OrgId = ReadIdentityParam(query[QueryParam.OrgItemId.Name]);

            // Control and page
            if (string.IsNullOrEmpty(StringHelper.TrimUrl(uri.LocalPath)))
            {
                result.Control = Control.Home_Index;
            }
            else
            {
                // Empty segments are dropped, so "/A//B/" gives ["A","B"]: the last segment is the
                // control name and the ones before it, joined by '/', name the page.
                var urlParts = uri.LocalPath.Split('/').Where(o => !String.IsNullOrEmpty(o)).ToArray();
                result.Control = Control.Parse(
                    string.Join("/", urlParts.Take(urlParts.Length - 1)), 
                    urlParts.Last()
                );
            }

            // Query params
            result.Query = QueryParams.Parse(result.Control, query);

            return result;
        }

        /// <summary>
        /// Returns null for empty text, text that is not an Int32, and zero; negative numbers are
        /// kept.
        /// </summary>
        private static int? ReadIdentityParam(string value)
        {
            if (string.IsNullOrEmpty(value) || !Int32.TryParse(value, out int integerValue) || integerValue == 0)
            {
                return null;
            }
            return integerValue;
        }

        /// <summary>
        /// Builds a relative address as page/control, followed by the ids and then the extra
        /// parameters, in that order.
        /// </summary>
        public static string BuildUrl(Control control,
            int? userId = null,
            int? packageId = null,
            int? orgItemId = null,
            QueryParams queryParams = null)
        {
            if (control == null)
            {
                throw new ArgumentNullException(nameof(control));
            }

            // The StringBuilder holds the whole address, not only the query.
            var query = new StringBuilder();
            query.Append(StringHelper.CombineUrl(control.Page.Name, control.Name));
            // Query
            if (!userId.HasValue && !packageId.HasValue && !orgItemId.HasValue && queryParams == null)
            {
                return query.ToString();
            }

            query.Append('?');

            TryAddQuery(query, QueryParam.UserId.Name, userId);
            TryAddQuery(query, QueryParam.PackageId.Name, packageId);
            TryAddQuery(query, QueryParam.OrgItemId.Name, orgItemId);

            // The three id parameters are removed from the extra set so that they never appear
            // twice when the explicit arguments already set them.
            var queryExtra = queryParams?.Keys.Where(key => // remove system params 
                            !string.IsNullOrEmpty(key.Name) &&
                            !SystemQueryParams.Contains(key));

            if (queryExtra != null)
            {
                foreach (var param in queryExtra)
                {
                    // Decoded first so an already escaped value is not escaped twice, then the
                    // characters that would end or split the value are escaped again
                    TryAddQuery(query, param.Name, EscapeQueryValue(Uri.UnescapeDataString(queryParams?[param] ?? "")));
                }
            }

            // Strips the trailing '&'; if every value was skipped, the lone '?' is stripped as
            // well, e.g. "Page/Ctl?" becomes "Page/Ctl".
            return query.ToString().TrimEnd('&').TrimEnd('?');
        }

        /// <summary>
        /// Escapes '%', '&amp;', '=', '#', '+' and spaces, which a query parser would read as an
        /// escape, a separator, the fragment or a space; other characters, such as '/' and the
        /// "{0}" placeholders that callers fill in later, are kept.
        /// </summary>
        private static string EscapeQueryValue(string value) => value
            .Replace("%", "%25").Replace("&", "%26").Replace("=", "%3D")
            .Replace("#", "%23").Replace("+", "%2B").Replace(" ", "%20");

        private static readonly QueryParam[] SystemQueryParams = new[]
        {
            QueryParam.UserId,
            QueryParam.PackageId,
            QueryParam.OrgItemId
        };

        /// <summary>
        /// baseUrl must be absolute, or new Uri throws; a relative path replaces the last segment
        /// of a base that has no trailing '/'.
        /// </summary>
        public static string BuildFullUrl(
            Control control,
            string baseUrl,
            int? selectedUserId = null,
            int? packageId = null,
            int? orgItemId = null,
            QueryParams queryParams = null)
        {
            var path = BuildUrl(control, selectedUserId, packageId, orgItemId, queryParams);
            var url = new Uri(new Uri(baseUrl), path);
            return url.ToString();
        }

        /// <summary>
        /// Appends "key=value&amp;" unless the key is null or the value is null or empty; the value
        /// goes in as it is, so callers pass it already encoded.
        /// </summary>
        private static void TryAddQuery<TValue>(StringBuilder queryBuilder, string key, TValue value)
        {
            var valueStr = value?.ToString();
            if (key == null || string.IsNullOrEmpty(valueStr)) { return; }
             
            // Avoid to duplicate "domain_itemid" into query string
            if (valueStr == "0" && SystemQueryParams.Any(param => param.Name == key))
            {
                return;
            }

            queryBuilder.Append($"{key}={valueStr}&");
        }
    }
}

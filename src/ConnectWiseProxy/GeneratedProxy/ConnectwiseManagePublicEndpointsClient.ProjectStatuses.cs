namespace ConnectWiseProxy.GeneratedProxy
{
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Text;
    using global::System.Threading;
    using global::System.Threading.Tasks;
    using global::Newtonsoft.Json;
    using global::Newtonsoft.Json.Linq;

    public partial class ConnectwiseManagePublicEndpointsClient : IConnectwiseManagePublicEndpointsClient
    {
        /// <summary>
        /// Lists project status info records. Every filter, sort and paging option is optional, and
        /// clientId is required. Only a 200 reply with a non-null body returns a value; every other
        /// outcome raises ApiException.
        /// </summary>
        public async virtual global::System.Threading.Tasks.Task<ICollection<ProjectStatusInfo>> GetProjectStatusesInfoAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, CancellationToken cancellationToken)
        {
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // The clientId header is required, so a null id throws ArgumentNullException
                    // before any request is built or sent. An empty string is not rejected here
                    // and is still sent as the header value.
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");
                    else
                        request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
                    request_.Method = new global::System.Net.Http.HttpMethod("GET");
                    // This Accept value is a vendor media type carrying a version parameter, and
                    // the service uses it to choose the reply format. Every method in this class
                    // sends the same value, so changing it in one place and not the others would
                    // make endpoints disagree.
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));
                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    urlBuilder_.Append("project/statuses/info");
                    urlBuilder_.Append('?');
                    if (conditions != null)
                    {
                        // Each option is sent only when it is non-null, so the server applies its
                        // own defaults for omitted ones. Both the name and the value are
                        // percent-escaped, so a filter such as name="x" and id>5 arrives intact
                        // instead of breaking the query string at spaces, quotes or '&'.
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("conditions")).Append('=').Append(global::System.Uri.EscapeDataString(ConvertToString(conditions, global::System.Globalization.CultureInfo.InvariantCulture))).Append('&');
                    }
                    if (childConditions != null)
                    {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("childConditions")).Append('=').Append(global::System.Uri.EscapeDataString(ConvertToString(childConditions, global::System.Globalization.CultureInfo.InvariantCulture))).Append('&');
                    }
                    if (customFieldConditions != null)
                    {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("customFieldConditions")).Append('=').Append(global::System.Uri.EscapeDataString(ConvertToString(customFieldConditions, global::System.Globalization.CultureInfo.InvariantCulture))).Append('&');
                    }
                    if (orderBy != null)
                    {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("orderBy")).Append('=').Append(global::System.Uri.EscapeDataString(ConvertToString(orderBy, global::System.Globalization.CultureInfo.InvariantCulture))).Append('&');
                    }
                    if (fields != null)
                    {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("fields")).Append('=').Append(global::System.Uri.EscapeDataString(ConvertToString(fields, global::System.Globalization.CultureInfo.InvariantCulture))).Append('&');
                    }
                    if (page != null)
                    {
                        // Numbers are formatted with the invariant culture, so page 1000 is always
                        // sent as "1000" and never with a culture-specific digit group separator.
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("page")).Append('=').Append(global::System.Uri.EscapeDataString(ConvertToString(page, global::System.Globalization.CultureInfo.InvariantCulture))).Append('&');
                    }
                    if (pageSize != null)
                    {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("pageSize")).Append('=').Append(global::System.Uri.EscapeDataString(ConvertToString(pageSize, global::System.Globalization.CultureInfo.InvariantCulture))).Append('&');
                    }
                    if (pageId != null)
                    {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("pageId")).Append('=').Append(global::System.Uri.EscapeDataString(ConvertToString(pageId, global::System.Globalization.CultureInfo.InvariantCulture))).Append('&');
                    }
                    // Drops the final character, which is always either the trailing '&' after the
                    // last option or the '?' itself when no option was given. With page=2 and
                    // pageSize=50 the text "project/statuses/info?page=2&pageSize=50&" becomes
                    // "project/statuses/info?page=2&pageSize=50"; with every option null it
                    // becomes "project/statuses/info". Any new option must keep ending with '&',
                    // or this trim will cut into the value instead.
                    urlBuilder_.Length--;

                    // PrepareRequest receives the builder before it is turned into text, so an
                    // override can still change the path or the query. The URL must therefore be
                    // read only after this call.
                    PrepareRequest(client_, request_, urlBuilder_);
                    var url_ = urlBuilder_.ToString();
                    // RelativeOrAbsolute lets the relative path be resolved against the
                    // HttpClient's BaseAddress. If the client has no base address, sending a
                    // relative URI fails.
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);
                    // ResponseHeadersRead returns as soon as the headers arrive and leaves the
                    // body unread on the connection. That makes disposing the response in the
                    // finally block below necessary to release the connection.
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        // Collects the headers for the caller and for ApiException. Content
                        // headers are copied second, so if a name appears in both sets, the
                        // content header's value wins.
                        var headers_ = new Dictionary<string, IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        // Hook that runs on every response before the status is checked, so an
                        // override sees error replies as well as successful ones.
                        ProcessResponse(client_, response_);

                        var status_ = (int)response_.StatusCode;
                        // Only status 200 counts as success. Any other code, including other 2xx
                        // codes such as 204, goes to the error branch.
                        if (status_ == 200)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<ICollection<ProjectStatusInfo>>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            // A 200 reply whose body deserializes to null, such as the JSON
                            // literal null, is treated as an error rather than returned as an
                            // empty result. The raw text is kept in the exception for diagnosis.
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else

                        {
                            // The body is read as text only so it can be attached to the
                            // exception. A reply with no content passes null as the text.
                            var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
                        }
                    }
                    finally
                    {
                        // disposeResponse_ is always true in this method, so the response is
                        // always released, whether a result is returned or an exception is thrown.
                        if (disposeResponse_)
                            response_.Dispose();
                    }
                }
            }
            finally
            {
                // The HttpClient belongs to the instance and is reused across calls.
                // disposeClient_ stays false here, so the client is never disposed by a request.
                if (disposeClient_)
                    client_.Dispose();
            }
        }

        /// <summary>
        /// Convenience overload that passes CancellationToken.None, so the call cannot be cancelled
        /// from outside.
        /// </summary>
        public virtual System.Threading.Tasks.Task<Count> GetProjectStatusesInfoCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId)
        {
            return GetProjectStatusesInfoCountAsync(conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Returns a count of project status items that meet the syntax specified.
        /// </summary>
        /// <param name="conditions">A SQL-like filter (AND, OR, NOT) to be used when querying data. For more information about the query syntax, see <a href="https://developer.connectwise.com/ConnectWise_API_Overview?fid=Query_Conditions&#xA;#Query_Conditions">Query_Conditions</a>.<br />Operators: =, !=,&gt;, &gt;=, &lt;, &lt;=, like, contains, in, find, findin, all<br />Child condition operators: any, none, all</param>
        /// <param name="childConditions">A SQL-like filter (AND, OR, NOT) to be used when querying data on child attributes of the parent resource.<br />Example: complexobjecttype/id=1234<br />Operators: =, !=,&gt;, &gt;=, &lt;, &lt;=, like, contains, in, find, findin, all<br />Child condition operators: any, none, all</param>
        /// <param name="customFieldConditions">Special query conditions to return entities that have custom field attributes matching certain operators and values. See the developer guide for example usage.<br />Operators: =, !=,&gt;, &gt;=, &lt;, &lt;=, like, contains, in, find, findin</param>
        /// <param name="orderBy">Determines which field(s) should be used to sort the returned results and the direction in which they are sorted.<br />Default: asc</param>
        /// <param name="fields">Comma-separated list of fields to include in the response (see individual resources for available fields).</param>
        /// <param name="page">Determines the page number that should be returned in query results.<br />Default: 1</param>
        /// <param name="pageSize">Determines the size of each page in query results and can be used in combination with the page parameter to page through results.<br />Maximum: 1000<br />Default: 25</param>
        /// <param name="pageId">Queries results by the pageId given for efficient pagination and the next pageId will be given in the response header as nextPageId.</param>
        /// <param name="clientId">This should be the clientId provided to you by CW.</param>
        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<Count> GetProjectStatusesInfoCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken)
        {
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // A null clientId throws before the request is sent, just as in the list call.
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");
                    else
                        request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
                    request_.Method = new global::System.Net.Http.HttpMethod("GET");
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));
                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    // Same query building as the list call but against the count endpoint. The
                    // server receives the paging options too, even though the reply is a single
                    // Count.
                    urlBuilder_.Append("project/statuses/info/count");
                    urlBuilder_.Append('?');
                    if (conditions != null)
                    {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("conditions")).Append('=').Append(global::System.Uri.EscapeDataString(ConvertToString(conditions, global::System.Globalization.CultureInfo.InvariantCulture))).Append('&');
                    }
                    if (childConditions != null)
                    {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("childConditions")).Append('=').Append(global::System.Uri.EscapeDataString(ConvertToString(childConditions, global::System.Globalization.CultureInfo.InvariantCulture))).Append('&');
                    }
                    if (customFieldConditions != null)
                    {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("customFieldConditions")).Append('=').Append(global::System.Uri.EscapeDataString(ConvertToString(customFieldConditions, global::System.Globalization.CultureInfo.InvariantCulture))).Append('&');
                    }
                    if (orderBy != null)
                    {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("orderBy")).Append('=').Append(global::System.Uri.EscapeDataString(ConvertToString(orderBy, global::System.Globalization.CultureInfo.InvariantCulture))).Append('&');
                    }
                    if (fields != null)
                    {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("fields")).Append('=').Append(global::System.Uri.EscapeDataString(ConvertToString(fields, global::System.Globalization.CultureInfo.InvariantCulture))).Append('&');
                    }
                    if (page != null)
                    {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("page")).Append('=').Append(global::System.Uri.EscapeDataString(ConvertToString(page, global::System.Globalization.CultureInfo.InvariantCulture))).Append('&');
                    }
                    if (pageSize != null)
                    {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("pageSize")).Append('=').Append(global::System.Uri.EscapeDataString(ConvertToString(pageSize, global::System.Globalization.CultureInfo.InvariantCulture))).Append('&');
                    }
                    if (pageId != null)
                    {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("pageId")).Append('=').Append(global::System.Uri.EscapeDataString(ConvertToString(pageId, global::System.Globalization.CultureInfo.InvariantCulture))).Append('&');
                    }
                    // Removes the trailing '&', or the lone '?' when no option was set, so the
                    // count URL never ends with a separator.
                    urlBuilder_.Length--;

                    // The URL is read after this hook, so changes the hook makes to the builder
                    // are kept.
                    PrepareRequest(client_, request_, urlBuilder_);
                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);
                    // The body is left unread until it is needed, so the finally block below must
                    // dispose the response to free the connection.
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        var headers_ = new Dictionary<string, IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        // Runs before the status check, for every reply.
                        ProcessResponse(client_, response_);

                        var status_ = (int)response_.StatusCode;
                        // Only 200 is accepted. Any other status raises ApiException with the body
                        // text attached.
                        if (status_ == 200)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Count>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            // A null Count, for example from a body of null, raises ApiException
                            // instead of being returned.
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else

                        {
                            var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
                        }
                    }
                    finally
                    {
                        if (disposeResponse_)
                            response_.Dispose();
                    }
                }
            }
            finally
            {
                // The shared client is left open for later calls.
                if (disposeClient_)
                    client_.Dispose();
            }
        }


        /// <summary>
        /// Overload without a token, so the request runs until it completes or fails.
        /// </summary>
        public virtual System.Threading.Tasks.Task<ICollection<StatusIndicator>> GetProjectStatusIndicatorsAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId)
        {
            return GetProjectStatusIndicatorsAsync(conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Gets all project status indicators matching the specified criteria.
        /// </summary>
        /// <param name="conditions">A SQL-like filter (AND, OR, NOT) to be used when querying data. For more information about the query syntax, see <a href="https://developer.connectwise.com/ConnectWise_API_Overview?fid=Query_Conditions&#xA;#Query_Conditions">Query_Conditions</a>.<br />Operators: =, !=,&gt;, &gt;=, &lt;, &lt;=, like, contains, in, find, findin, all<br />Child condition operators: any, none, all</param>
        /// <param name="childConditions">A SQL-like filter (AND, OR, NOT) to be used when querying data on child attributes of the parent resource.<br />Example: complexobjecttype/id=1234<br />Operators: =, !=,&gt;, &gt;=, &lt;, &lt;=, like, contains, in, find, findin, all<br />Child condition operators: any, none, all</param>
        /// <param name="customFieldConditions">Special query conditions to return entities that have custom field attributes matching certain operators and values. See the developer guide for example usage.<br />Operators: =, !=,&gt;, &gt;=, &lt;, &lt;=, like, contains, in, find, findin</param>
        /// <param name="orderBy">Determines which field(s) should be used to sort the returned results and the direction in which they are sorted.<br />Default: asc</param>
        /// <param name="fields">Comma-separated list of fields to include in the response (see individual resources for available fields).</param>
        /// <param name="page">Determines the page number that should be returned in query results.<br />Default: 1</param>
        /// <param name="pageSize">Determines the size of each page in query results and can be used in combination with the page parameter to page through results.<br />Maximum: 1000<br />Default: 25</param>
        /// <param name="pageId">Queries results by the pageId given for efficient pagination and the next pageId will be given in the response header as nextPageId.</param>
        /// <param name="clientId">This should be the clientId provided to you by CW.</param>
        /// <returns>Successful operation.</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<ICollection<StatusIndicator>> GetProjectStatusIndicatorsAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken)
        {
            // Uses the instance's shared HttpClient, which this method never disposes.
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // clientId is mandatory and checked before anything is sent.
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");
                    else
                        request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
                    request_.Method = new global::System.Net.Http.HttpMethod("GET");
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));
                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    // The status indicator collection path. The options below narrow, sort and
                    // page the list.
                    urlBuilder_.Append("project/statusIndicators");
                    urlBuilder_.Append('?');
                    // A null option is left out of the query entirely, rather than being sent with
                    // an empty value.
                    if (conditions != null)
                    {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("conditions")).Append('=').Append(global::System.Uri.EscapeDataString(ConvertToString(conditions, global::System.Globalization.CultureInfo.InvariantCulture))).Append('&');
                    }
                    if (childConditions != null)
                    {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("childConditions")).Append('=').Append(global::System.Uri.EscapeDataString(ConvertToString(childConditions, global::System.Globalization.CultureInfo.InvariantCulture))).Append('&');
                    }
                    if (customFieldConditions != null)
                    {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("customFieldConditions")).Append('=').Append(global::System.Uri.EscapeDataString(ConvertToString(customFieldConditions, global::System.Globalization.CultureInfo.InvariantCulture))).Append('&');
                    }
                    if (orderBy != null)
                    {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("orderBy")).Append('=').Append(global::System.Uri.EscapeDataString(ConvertToString(orderBy, global::System.Globalization.CultureInfo.InvariantCulture))).Append('&');
                    }
                    if (fields != null)
                    {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("fields")).Append('=').Append(global::System.Uri.EscapeDataString(ConvertToString(fields, global::System.Globalization.CultureInfo.InvariantCulture))).Append('&');
                    }
                    if (page != null)
                    {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("page")).Append('=').Append(global::System.Uri.EscapeDataString(ConvertToString(page, global::System.Globalization.CultureInfo.InvariantCulture))).Append('&');
                    }
                    if (pageSize != null)
                    {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("pageSize")).Append('=').Append(global::System.Uri.EscapeDataString(ConvertToString(pageSize, global::System.Globalization.CultureInfo.InvariantCulture))).Append('&');
                    }
                    if (pageId != null)
                    {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("pageId")).Append('=').Append(global::System.Uri.EscapeDataString(ConvertToString(pageId, global::System.Globalization.CultureInfo.InvariantCulture))).Append('&');
                    }
                    // Trims the final '&', or the '?' when the query is empty.
                    urlBuilder_.Length--;

                    PrepareRequest(client_, request_, urlBuilder_);
                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);
                    // Only the headers are awaited here, so the response must be disposed below.
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        // Content headers override same-named response headers in this map.
                        var headers_ = new Dictionary<string, IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        ProcessResponse(client_, response_);

                        var status_ = (int)response_.StatusCode;
                        // Any status other than 200 is an error for this call.
                        if (status_ == 200)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<ICollection<StatusIndicator>>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            // A literal null body is rejected, so callers never receive a null
                            // collection. An empty JSON array still succeeds and returns an empty
                            // collection.
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else

                        {
                            var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
                        }
                    }
                    finally
                    {
                        if (disposeResponse_)
                            response_.Dispose();
                    }
                }
            }
            finally
            {
                if (disposeClient_)
                    client_.Dispose();
            }
        }

        /// <summary>
        /// Overload without a token for fetching one indicator by id.
        /// </summary>
        public virtual System.Threading.Tasks.Task<StatusIndicator> GetProjectStatusIndicatorsByIdAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId)
        {
            return GetProjectStatusIndicatorsByIdAsync(id, conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Gets the project status indicator requested.
        /// </summary>
        /// <param name="conditions">A SQL-like filter (AND, OR, NOT) to be used when querying data. For more information about the query syntax, see <a href="https://developer.connectwise.com/ConnectWise_API_Overview?fid=Query_Conditions&#xA;#Query_Conditions">Query_Conditions</a>.<br />Operators: =, !=,&gt;, &gt;=, &lt;, &lt;=, like, contains, in, find, findin, all<br />Child condition operators: any, none, all</param>
        /// <param name="childConditions">A SQL-like filter (AND, OR, NOT) to be used when querying data on child attributes of the parent resource.<br />Example: complexobjecttype/id=1234<br />Operators: =, !=,&gt;, &gt;=, &lt;, &lt;=, like, contains, in, find, findin, all<br />Child condition operators: any, none, all</param>
        /// <param name="customFieldConditions">Special query conditions to return entities that have custom field attributes matching certain operators and values. See the developer guide for example usage.<br />Operators: =, !=,&gt;, &gt;=, &lt;, &lt;=, like, contains, in, find, findin</param>
        /// <param name="orderBy">Determines which field(s) should be used to sort the returned results and the direction in which they are sorted.<br />Default: asc</param>
        /// <param name="fields">Comma-separated list of fields to include in the response (see individual resources for available fields).</param>
        /// <param name="page">Determines the page number that should be returned in query results.<br />Default: 1</param>
        /// <param name="pageSize">Determines the size of each page in query results and can be used in combination with the page parameter to page through results.<br />Maximum: 1000<br />Default: 25</param>
        /// <param name="pageId">Queries results by the pageId given for efficient pagination and the next pageId will be given in the response header as nextPageId.</param>
        /// <param name="clientId">This should be the clientId provided to you by CW.</param>
        /// <returns>Successful operation.</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<StatusIndicator> GetProjectStatusIndicatorsByIdAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken)
        {
            // Fetches a single status indicator. The id goes into the path, and the same optional
            // query options are still appended after it.
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // A null clientId is rejected before the request is sent.
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");
                    else
                        request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
                    request_.Method = new global::System.Net.Http.HttpMethod("GET");
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));
                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    // The trailing '/' here joins the path to the id appended on the next line.
                    // Removing it would merge the id into the word "statusIndicators".
                    urlBuilder_.Append("project/statusIndicators/");
                    // The id is formatted with the invariant culture and escaped as a path
                    // segment. An id of 42 yields "project/statusIndicators/42", and a negative id
                    // such as -3 is sent as "-3" without any check.
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)));
                    urlBuilder_.Append('?');
                    if (conditions != null)
                    {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("conditions")).Append('=').Append(global::System.Uri.EscapeDataString(ConvertToString(conditions, global::System.Globalization.CultureInfo.InvariantCulture))).Append('&');
                    }
                    if (childConditions != null)
                    {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("childConditions")).Append('=').Append(global::System.Uri.EscapeDataString(ConvertToString(childConditions, global::System.Globalization.CultureInfo.InvariantCulture))).Append('&');
                    }
                    if (customFieldConditions != null)
                    {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("customFieldConditions")).Append('=').Append(global::System.Uri.EscapeDataString(ConvertToString(customFieldConditions, global::System.Globalization.CultureInfo.InvariantCulture))).Append('&');
                    }
                    if (orderBy != null)
                    {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("orderBy")).Append('=').Append(global::System.Uri.EscapeDataString(ConvertToString(orderBy, global::System.Globalization.CultureInfo.InvariantCulture))).Append('&');
                    }
                    if (fields != null)
                    {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("fields")).Append('=').Append(global::System.Uri.EscapeDataString(ConvertToString(fields, global::System.Globalization.CultureInfo.InvariantCulture))).Append('&');
                    }
                    if (page != null)
                    {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("page")).Append('=').Append(global::System.Uri.EscapeDataString(ConvertToString(page, global::System.Globalization.CultureInfo.InvariantCulture))).Append('&');
                    }
                    if (pageSize != null)
                    {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("pageSize")).Append('=').Append(global::System.Uri.EscapeDataString(ConvertToString(pageSize, global::System.Globalization.CultureInfo.InvariantCulture))).Append('&');
                    }
                    if (pageId != null)
                    {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("pageId")).Append('=').Append(global::System.Uri.EscapeDataString(ConvertToString(pageId, global::System.Globalization.CultureInfo.InvariantCulture))).Append('&');
                    }
                    // With no options this removes the '?', leaving "project/statusIndicators/42".
                    urlBuilder_.Length--;

                    // A hook override may still rewrite the path, including the id segment, before
                    // the URL is read.
                    PrepareRequest(client_, request_, urlBuilder_);
                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        var headers_ = new Dictionary<string, IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        ProcessResponse(client_, response_);

                        var status_ = (int)response_.StatusCode;
                        // Only 200 returns the indicator. Any other status, including a not-found
                        // reply, surfaces as ApiException carrying that status code.
                        if (status_ == 200)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<StatusIndicator>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            // A 200 reply with a null body is treated as an error, so a returned
                            // indicator is never null.
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else

                        {
                            var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
                        }
                    }
                    finally
                    {
                        // Always true in this method, so the response is released on both the
                        // return path and the throw path.
                        if (disposeResponse_)
                            response_.Dispose();
                    }
                }
            }
            finally
            {
                if (disposeClient_)
                    client_.Dispose();
            }
        }


        /// <summary>
        /// Overload that passes CancellationToken.None to the full count call.
        /// </summary>
        public virtual System.Threading.Tasks.Task<Count> GetProjectStatusIndicatorsCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId)
        {
            return GetProjectStatusIndicatorsCountAsync(conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Gives a count of all project status indicators matching the specified criteria.
        /// </summary>
        /// <param name="conditions">A SQL-like filter (AND, OR, NOT) to be used when querying data. For more information about the query syntax, see <a href="https://developer.connectwise.com/ConnectWise_API_Overview?fid=Query_Conditions&#xA;#Query_Conditions">Query_Conditions</a>.<br />Operators: =, !=,&gt;, &gt;=, &lt;, &lt;=, like, contains, in, find, findin, all<br />Child condition operators: any, none, all</param>
        /// <param name="childConditions">A SQL-like filter (AND, OR, NOT) to be used when querying data on child attributes of the parent resource.<br />Example: complexobjecttype/id=1234<br />Operators: =, !=,&gt;, &gt;=, &lt;, &lt;=, like, contains, in, find, findin, all<br />Child condition operators: any, none, all</param>
        /// <param name="customFieldConditions">Special query conditions to return entities that have custom field attributes matching certain operators and values. See the developer guide for example usage.<br />Operators: =, !=,&gt;, &gt;=, &lt;, &lt;=, like, contains, in, find, findin</param>
        /// <param name="orderBy">Determines which field(s) should be used to sort the returned results and the direction in which they are sorted.<br />Default: asc</param>
        /// <param name="fields">Comma-separated list of fields to include in the response (see individual resources for available fields).</param>
        /// <param name="page">Determines the page number that should be returned in query results.<br />Default: 1</param>
        /// <param name="pageSize">Determines the size of each page in query results and can be used in combination with the page parameter to page through results.<br />Maximum: 1000<br />Default: 25</param>
        /// <param name="pageId">Queries results by the pageId given for efficient pagination and the next pageId will be given in the response header as nextPageId.</param>
        /// <param name="clientId">This should be the clientId provided to you by CW.</param>
        /// <returns>Successful operation.</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<Count> GetProjectStatusIndicatorsCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken)
        {
            // Counts status indicators matching the given options. The reply must be a 200 with a
            // non-null Count.
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // The required clientId is checked before any request is sent.
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");
                    else
                        request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
                    request_.Method = new global::System.Net.Http.HttpMethod("GET");
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));
                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    // Count endpoint for indicators. The paging options are forwarded unchanged.
                    urlBuilder_.Append("project/statusIndicators/count");
                    urlBuilder_.Append('?');
                    if (conditions != null)
                    {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("conditions")).Append('=').Append(global::System.Uri.EscapeDataString(ConvertToString(conditions, global::System.Globalization.CultureInfo.InvariantCulture))).Append('&');
                    }
                    if (childConditions != null)
                    {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("childConditions")).Append('=').Append(global::System.Uri.EscapeDataString(ConvertToString(childConditions, global::System.Globalization.CultureInfo.InvariantCulture))).Append('&');
                    }
                    if (customFieldConditions != null)
                    {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("customFieldConditions")).Append('=').Append(global::System.Uri.EscapeDataString(ConvertToString(customFieldConditions, global::System.Globalization.CultureInfo.InvariantCulture))).Append('&');
                    }
                    if (orderBy != null)
                    {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("orderBy")).Append('=').Append(global::System.Uri.EscapeDataString(ConvertToString(orderBy, global::System.Globalization.CultureInfo.InvariantCulture))).Append('&');
                    }
                    if (fields != null)
                    {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("fields")).Append('=').Append(global::System.Uri.EscapeDataString(ConvertToString(fields, global::System.Globalization.CultureInfo.InvariantCulture))).Append('&');
                    }
                    if (page != null)
                    {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("page")).Append('=').Append(global::System.Uri.EscapeDataString(ConvertToString(page, global::System.Globalization.CultureInfo.InvariantCulture))).Append('&');
                    }
                    if (pageSize != null)
                    {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("pageSize")).Append('=').Append(global::System.Uri.EscapeDataString(ConvertToString(pageSize, global::System.Globalization.CultureInfo.InvariantCulture))).Append('&');
                    }
                    if (pageId != null)
                    {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("pageId")).Append('=').Append(global::System.Uri.EscapeDataString(ConvertToString(pageId, global::System.Globalization.CultureInfo.InvariantCulture))).Append('&');
                    }
                    // Trims the trailing separator, so the query is either well formed or omitted
                    // entirely.
                    urlBuilder_.Length--;

                    PrepareRequest(client_, request_, urlBuilder_);
                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);
                    // Only the headers are read here, and the body is read later by the
                    // deserializer.
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        var headers_ = new Dictionary<string, IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        // Called for every reply before the status is examined.
                        ProcessResponse(client_, response_);

                        var status_ = (int)response_.StatusCode;
                        // Any status other than 200 raises ApiException with the status code and
                        // body text.
                        if (status_ == 200)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Count>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            // A Count that deserializes to null raises ApiException instead of
                            // being returned.
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else

                        {
                            var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
                        }
                    }
                    finally
                    {
                        if (disposeResponse_)
                            response_.Dispose();
                    }
                }
            }
            finally
            {
                // The shared client is never disposed by this call.
                if (disposeClient_)
                    client_.Dispose();
            }
        }


        /// <summary>
        /// Overload without a token that forwards id, clientId and body unchanged to the
        /// cancellable version.
        /// </summary>
        public virtual System.Threading.Tasks.Task PostProjectTicketNoteByIdMarkAsAsync(int id, string clientId, ProjectTicketNote body)
        {
            return PostProjectTicketNoteByIdMarkAsAsync(id, clientId, body, System.Threading.CancellationToken.None);
        }
    }
}

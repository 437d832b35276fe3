
/*
 * Wraps the HTTP endpoints under service/boards/{parentId} for a board's teams-info count and its
 * board types, with one async method per operation. Each method builds an HttpRequestMessage,
 * sends it through the shared _httpClient, and turns the reply into a typed result or an
 * ApiException. Every request follows the same steps: argument checks, a clientId header, method
 * and body setup, and a relative URL assembled in a StringBuilder. Then come PrepareRequest,
 * SendAsync, header collection, ProcessResponse and a status check. Each request method accepts
 * exactly one status code as success, and any other code, including other 2xx codes, raises
 * ApiException. The overloads without a CancellationToken forward to the token-taking ones with
 * CancellationToken.None.
 */
namespace ConnectWiseProxy.GeneratedProxy
{
    public partial class ConnectwiseManagePublicEndpointsClient : IConnectwiseManagePublicEndpointsClient
    {
    
        /// <summary>
        /// Asks for the teams-info count of one board. parentId goes in the path, and each non-null
        /// filter or paging argument becomes a query parameter, so a null argument leaves that
        /// parameter out rather than sending it empty. The result is the Count deserialized from a
        /// 200 response.
        /// </summary>
        public virtual async global::System.Threading.Tasks.Task<Count> GetServiceBoardsByParentIdTeamsInfoCountAsync(int parentId, string? conditions, string? childConditions, string? customFieldConditions, string? orderBy, string? fields, int? page, int? pageSize, int? pageId, string clientId, global::System.Threading.CancellationToken cancellationToken)
        {
            // The client field is used but not owned here. disposeHttpClient_ starts false and
            // nothing in this method sets it true, so the outer finally leaves the shared
            // HttpClient open for later calls.
            var httpClient_ = _httpClient;
            var disposeHttpClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // The check sits inside the using block, so the request already created is
                    // disposed as the ArgumentNullException propagates, and nothing has been sent
                    // at that point.
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");

                    // TryAddWithoutValidation skips the header parser, so a value the typed header
                    // API would reject is still added instead of throwing. The value goes through
                    // ConvertToString with the invariant culture first.
                    request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
                    request_.Method = new global::System.Net.Http.HttpMethod("GET");
                    // Asks the server for its vendor-specific JSON representation. Parse throws
                    // FormatException if this literal is ever edited into an invalid media type.
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));

                
                    // The path has no scheme and no leading slash, so it is relative and gets
                    // resolved against the client when sent. The '?' below is appended
                    // unconditionally and removed later if no parameter follows it.
                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    urlBuilder_.Append("service/boards/");
                    // parentId is formatted with the invariant culture and then escaped, so 42
                    // always yields "42" whatever the thread culture is. A negative value such as
                    // -3 becomes "-3" and is sent unchanged.
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(parentId, global::System.Globalization.CultureInfo.InvariantCulture)));
                    urlBuilder_.Append("/teams/info/count");
                    urlBuilder_.Append('?');
                    // Each optional parameter appends name=value& with both parts percent-escaped.
                    // For conditions = "id=5" this adds "conditions=id%3D5&", so an '=' or '&'
                    // inside a filter cannot split the query string.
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
                    // Nullable ints are appended only when they have a value, so page = 2 and
                    // pageSize = 25 add "page=2&pageSize=25&". Zero counts as a value and is sent
                    // as "0", not dropped.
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
                    // Removes the last character, which is either the trailing '&' of the final
                    // parameter or, when every optional argument was null, the '?' itself. With
                    // only page = 2 the builder holds "service/boards/7/teams/info/count?page=2&"
                    // and becomes "...count?page=2". With nothing set it becomes
                    // "service/boards/7/teams/info/count".
                    urlBuilder_.Length--;

                    // PrepareRequest receives the builder before it is turned into a string, so
                    // any change it makes to the URL ends up in the request that is sent.
                    PrepareRequest(httpClient_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    // RelativeOrAbsolute accepts either form. An absolute URL, if PrepareRequest
                    // produced one, is used as is. A relative one is combined with the
                    // HttpClient's BaseAddress, and SendAsync throws InvalidOperationException
                    // when no base address is set.
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    // ResponseHeadersRead returns once the headers arrive and leaves the body
                    // unread on the connection, which is why the response has to be disposed in
                    // the finally block even when deserialization or the status check throws.
                    // ConfigureAwait(false) keeps the continuation off any captured
                    // synchronization context.
                    var response_ = await httpClient_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        // Response headers are copied first and content headers second, both by
                        // indexer assignment, so a name present in both ends up with the content
                        // header's values. The dictionary uses the default ordinal, case-sensitive
                        // comparer.
                        var headers_ = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        // ProcessResponse runs after the headers are gathered but before the
                        // status check, so it sees every response, including those that end in
                        // ApiException.
                        ProcessResponse(httpClient_, response_);

                        // The numeric status is compared as a string. Only exactly 200 counts as
                        // success here, so a 201 or 204 from this endpoint goes to the error
                        // branch.
                        var status_ = ((int)response_.StatusCode).ToString();
                        if (status_ == "200")
                        {
                            // ReadObjectResponseAsync returns the deserialized Count together with
                            // the raw text. The text is kept so that a null result can still
                            // report what the server sent.
                            var objectResponse_ = await ReadObjectResponseAsync<Count>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                // A 200 whose body deserializes to null is raised as an error
                                // rather than returned, so callers can rely on getting a non-null
                                // Count.
                                throw new ApiException("Response was null which was not expected.", (int)response_.StatusCode, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        {
                            // For any other status the body is read as text for the exception. If
                            // the response has no content object, the exception carries null text.
                            var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", (int)response_.StatusCode, responseText_, headers_, null);
                        }
                    }
                    finally
                    {
                        // disposeResponse_ is set true and never changed in this method, so the
                        // response and its stream are released here whether the method returns or
                        // throws.
                        if (disposeResponse_)
                            response_.Dispose();
                    }
                }
            }
            finally
            {
                if (disposeHttpClient_)
                    httpClient_.Dispose();
            }
        }

        /// <returns>OK</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
    public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BoardType>> GetServiceBoardsByParentIdTypesAsync(int parentId, string? conditions, string? childConditions, string? customFieldConditions, string? orderBy, string? fields, int? page, int? pageSize, int? pageId, string clientId)
    {
        // Forwards with CancellationToken.None, so a call through this overload cannot be
        // cancelled by the caller and runs until the server answers or the HttpClient's own
        // timeout fires.
        return GetServiceBoardsByParentIdTypesAsync(parentId, conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, global::System.Threading.CancellationToken.None);
    }

        /// <summary>
        /// Lists the types of one board. The request is built like the count call above except for
        /// the /types path segment, and a 200 body is deserialized into a collection of BoardType.
        /// </summary>
        public virtual async global::System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BoardType>> GetServiceBoardsByParentIdTypesAsync(int parentId, string? conditions, string? childConditions, string? customFieldConditions, string? orderBy, string? fields, int? page, int? pageSize, int? pageId, string clientId, global::System.Threading.CancellationToken cancellationToken)
        {
            // As in every method here, the shared client is borrowed rather than owned, and its
            // dispose flag stays false.
            var httpClient_ = _httpClient;
            var disposeHttpClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");

                    request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
                    request_.Method = new global::System.Net.Http.HttpMethod("GET");
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));

                
                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    urlBuilder_.Append("service/boards/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(parentId, global::System.Globalization.CultureInfo.InvariantCulture)));
                    // With parentId 12 and no filters the builder reads "service/boards/12/types?"
                    // at this point, and the later trim leaves "service/boards/12/types".
                    urlBuilder_.Append("/types");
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
                    // The same single-character trim applies. The URL ends with an '&' or a '?'
                    // here, so the removal never eats part of a value.
                    urlBuilder_.Length--;

                    // Called after the query string is complete and before the URI is fixed, so
                    // the hook sees the full relative path with parameters.
                    PrepareRequest(httpClient_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    // The response is not disposed by a using statement. The try/finally below
                    // disposes it after the headers, status and body have been consumed.
                    var response_ = await httpClient_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        var headers_ = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        // Runs before the status check, as in the count call, so the hook also
                        // sees error responses.
                        ProcessResponse(httpClient_, response_);

                        var status_ = ((int)response_.StatusCode).ToString();
                        if (status_ == "200")
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<System.Collections.Generic.ICollection<BoardType>>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            // Only a null deserialized value raises ApiException. A collection
                            // with no items passes this check and is returned to the caller.
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException("Response was null which was not expected.", (int)response_.StatusCode, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        {
                            // The error branch reads the whole body as text, so the exception
                            // holds the server's message for statuses such as 400 or 404.
                            var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", (int)response_.StatusCode, responseText_, headers_, null);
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
                if (disposeHttpClient_)
                    httpClient_.Dispose();
            }
        }

        /// <returns>OK</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
    public virtual System.Threading.Tasks.Task<BoardType> PostServiceBoardsByParentIdTypesAsync(int parentId, string clientId, BoardType body)
    {
        // Same forwarding pattern. The body object is passed through as given and cancellation is
        // disabled.
        return PostServiceBoardsByParentIdTypesAsync(parentId, clientId, body, global::System.Threading.CancellationToken.None);
    }

        /// <summary>
        /// Creates a board type under parentId by sending the serialized body with POST. Success is
        /// 201 only, and the BoardType read back from the response is returned.
        /// </summary>
        public virtual async global::System.Threading.Tasks.Task<BoardType> PostServiceBoardsByParentIdTypesAsync(int parentId, string clientId, BoardType body, global::System.Threading.CancellationToken cancellationToken)
        {
            // The body is checked before the client or any request is touched, so a null body
            // fails fast with ArgumentNullException and nothing is allocated or sent.
            if (body == null)
                throw new global::System.ArgumentNullException("body");
            
            var httpClient_ = _httpClient;
            var disposeHttpClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");

                    request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
                    // Serializes with the class's JsonSerializerSettings, so property naming and
                    // null handling follow those settings. The JSON is produced before the URL is
                    // built but only travels once SendAsync runs.
                    var json_ = Newtonsoft.Json.JsonConvert.SerializeObject(body, JsonSerializerSettings);
                    // StringContent defaults to UTF-8 with a text/plain content type. The next
                    // line replaces that header with a bare application/json value, which drops
                    // the charset parameter while the bytes stay UTF-8.
                    var content_ = new global::System.Net.Http.StringContent(json_);
                    content_.Headers.ContentType = global::System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                    request_.Method = new global::System.Net.Http.HttpMethod("POST");
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));

                
                    // No '?' is added on this path because the method takes no query arguments, so
                    // no trim is needed. For parentId 12 the URL is just
                    // "service/boards/12/types".
                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    urlBuilder_.Append("service/boards/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(parentId, global::System.Globalization.CultureInfo.InvariantCulture)));
                    urlBuilder_.Append("/types");

                    // PrepareRequest sees the request with its JSON content already attached, as
                    // well as the finished path.
                    PrepareRequest(httpClient_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    // The request content is sent as part of this call. The using block disposes
                    // the request, and with it the content, after the response handling finishes.
                    var response_ = await httpClient_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        var headers_ = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        // Any hook behaviour applies before the 201 check below, even for failed
                        // creations.
                        ProcessResponse(httpClient_, response_);

                        var status_ = ((int)response_.StatusCode).ToString();
                        // Creation succeeds only with 201. A 200 from the server, even one with a
                        // valid body, is reported as ApiException together with the body text.
                        if (status_ == "201")
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<BoardType>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                // A 201 with a null body is also rejected, so a returned BoardType
                                // is never null.
                                throw new ApiException("Response was null which was not expected.", (int)response_.StatusCode, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        {
                            // The text read here is what the exception carries, so validation
                            // messages from a rejected POST reach the caller through ApiException.
                            var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", (int)response_.StatusCode, responseText_, headers_, null);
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
                if (disposeHttpClient_)
                    httpClient_.Dispose();
            }
        }

        /// <returns>OK</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
    public virtual System.Threading.Tasks.Task<BoardType> GetServiceBoardsByParentIdTypesByIdAsync(int id, int parentId, string? conditions, string? childConditions, string? customFieldConditions, string? orderBy, string? fields, int? page, int? pageSize, int? pageId, string clientId)
    {
        // Forwards every filter and paging argument unchanged, with CancellationToken.None.
        return GetServiceBoardsByParentIdTypesByIdAsync(id, parentId, conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, global::System.Threading.CancellationToken.None);
    }

        /// <summary>
        /// Fetches one board type by id under parentId. The id follows the parent in the path, and
        /// the same optional query parameters as the list call are still appended when they are
        /// non-null.
        /// </summary>
        public virtual async global::System.Threading.Tasks.Task<BoardType> GetServiceBoardsByParentIdTypesByIdAsync(int id, int parentId, string? conditions, string? childConditions, string? customFieldConditions, string? orderBy, string? fields, int? page, int? pageSize, int? pageId, string clientId, global::System.Threading.CancellationToken cancellationToken)
        {
            var httpClient_ = _httpClient;
            var disposeHttpClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");

                    request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
                    request_.Method = new global::System.Net.Http.HttpMethod("GET");
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));

                
                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    urlBuilder_.Append("service/boards/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(parentId, global::System.Globalization.CultureInfo.InvariantCulture)));
                    urlBuilder_.Append("/types/");
                    // Both ids are escaped separately. For parentId 3 and id 9 the path is
                    // "service/boards/3/types/9", followed by a '?' that the trim removes if no
                    // parameter was given.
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
                    // Trims the trailing '&', or the lone '?' when every optional argument was
                    // null, exactly as in the other GET calls.
                    urlBuilder_.Length--;

                    PrepareRequest(httpClient_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    // Headers-only completion again, so the finally block below must dispose the
                    // response.
                    var response_ = await httpClient_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        var headers_ = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        ProcessResponse(httpClient_, response_);

                        var status_ = ((int)response_.StatusCode).ToString();
                        // Only 200 returns a value. A 404 for an unknown id becomes ApiException
                        // constructed with status 404, so callers tell not-found apart by the
                        // status code passed to the exception.
                        if (status_ == "200")
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<BoardType>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                // Guards against a 200 whose body deserializes to null, which
                                // keeps the returned BoardType non-null.
                                throw new ApiException("Response was null which was not expected.", (int)response_.StatusCode, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        {
                            var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", (int)response_.StatusCode, responseText_, headers_, null);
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
                if (disposeHttpClient_)
                    httpClient_.Dispose();
            }
        }

    public virtual System.Threading.Tasks.Task DeleteServiceBoardsByParentIdTypesByIdAsync(int id, int parentId, string clientId)
    {
        // Forwards with CancellationToken.None. The returned task completes without a value.
        return DeleteServiceBoardsByParentIdTypesByIdAsync(id, parentId, clientId, global::System.Threading.CancellationToken.None);
    }

        /// <summary>
        /// Deletes one board type. Unlike the other calls it sets no Accept header and reads no
        /// body on success, and the task simply completes.
        /// </summary>
        public virtual async global::System.Threading.Tasks.Task DeleteServiceBoardsByParentIdTypesByIdAsync(int id, int parentId, string clientId, global::System.Threading.CancellationToken cancellationToken)
        {
            var httpClient_ = _httpClient;
            var disposeHttpClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // The check for a null clientId happens before the header is added and before
                    // anything is sent. The request created just above is disposed as the
                    // exception leaves the using block.
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");

                    request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
                    request_.Method = new global::System.Net.Http.HttpMethod("DELETE");

                
                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    urlBuilder_.Append("service/boards/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(parentId, global::System.Globalization.CultureInfo.InvariantCulture)));
                    urlBuilder_.Append("/types/");
                    // The path is built with no query string. For parentId 3 and id 9 it becomes
                    // "service/boards/3/types/9".
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)));

                    PrepareRequest(httpClient_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    // Even with no body to read on success, the response still holds the
                    // connection until the finally block disposes it.
                    var response_ = await httpClient_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        var headers_ = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        // ProcessResponse sees the delete result before the 204 check decides
                        // success or failure.
                        ProcessResponse(httpClient_, response_);

                        var status_ = ((int)response_.StatusCode).ToString();
                        // Only 204 No Content counts as success. A 200 or 202 is treated as
                        // unexpected and raised as ApiException with whatever text the body holds.
                        if (status_ == "204")
                        {
                            // Returning inside the try still runs the finally block, so the
                            // response is disposed before the task completes.
                            return;
                        }
                        else
                        {
                            // A failed delete still reads the body, so the server's explanation
                            // reaches the caller through the exception text.
                            var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", (int)response_.StatusCode, responseText_, headers_, null);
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
                if (disposeHttpClient_)
                    httpClient_.Dispose();
            }
        }

        /// <returns>OK</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
    public virtual System.Threading.Tasks.Task<BoardType> PutServiceBoardsByParentIdTypesByIdAsync(int id, int parentId, string clientId, BoardType body)
    {
        // Forwards the body as given, with CancellationToken.None.
        return PutServiceBoardsByParentIdTypesByIdAsync(id, parentId, clientId, body, global::System.Threading.CancellationToken.None);
    }

        /// <summary>
        /// Sends the full serialized body with PUT to one board type and returns the BoardType the
        /// server sends back with 200.
        /// </summary>
        public virtual async global::System.Threading.Tasks.Task<BoardType> PutServiceBoardsByParentIdTypesByIdAsync(int id, int parentId, string clientId, BoardType body, global::System.Threading.CancellationToken cancellationToken)
        {
            // The null body check runs before the clientId check, so when both are null the
            // exception names body.
            if (body == null)
                throw new global::System.ArgumentNullException("body");
            
            var httpClient_ = _httpClient;
            var disposeHttpClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");

                    request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
                    // Serialized with the same settings as the POST call, so any property those
                    // settings leave out is missing from the PUT body as well.
                    var json_ = Newtonsoft.Json.JsonConvert.SerializeObject(body, JsonSerializerSettings);
                    var content_ = new global::System.Net.Http.StringContent(json_);
                    content_.Headers.ContentType = global::System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                    request_.Method = new global::System.Net.Http.HttpMethod("PUT");
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));

                
                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    urlBuilder_.Append("service/boards/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(parentId, global::System.Globalization.CultureInfo.InvariantCulture)));
                    urlBuilder_.Append("/types/");
                    // The path matches the GET and DELETE by id, with no query string. parentId 3
                    // and id 9 give "service/boards/3/types/9".
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)));

                    PrepareRequest(httpClient_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    var response_ = await httpClient_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        var headers_ = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        // The hook runs for every PUT response before the status decides the
                        // outcome.
                        ProcessResponse(httpClient_, response_);

                        var status_ = ((int)response_.StatusCode).ToString();
                        // Only 200 counts as success. A 204 with no body would throw here rather
                        // than return null.
                        if (status_ == "200")
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<BoardType>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                // A 200 with a null body is rejected, so a successful update
                                // always hands back a non-null BoardType.
                                throw new ApiException("Response was null which was not expected.", (int)response_.StatusCode, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        {
                            // The error text from a rejected update is read here and passed into
                            // ApiException along with the merged headers.
                            var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", (int)response_.StatusCode, responseText_, headers_, null);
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
                // The dispose flag is never set in this method, so the shared client survives the
                // call.
                if (disposeHttpClient_)
                    httpClient_.Dispose();
            }
        }

        /// <returns>OK</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
    public virtual System.Threading.Tasks.Task<BoardType> PatchServiceBoardsByParentIdTypesByIdAsync(int id, int parentId, string clientId, System.Collections.Generic.IEnumerable<PatchOperation> body)
    {
        // Forwards the id, parentId, clientId and PatchOperation sequence as given, with
        // CancellationToken.None, so this overload cannot be cancelled by the caller.
        return PatchServiceBoardsByParentIdTypesByIdAsync(id, parentId, clientId, body, global::System.Threading.CancellationToken.None);
    }

    }
}

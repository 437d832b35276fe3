
/*
 * Wraps agreement adjustment and board-default endpoints of a REST API as typed async methods on a
 * partial HTTP client class. Each overload that takes a token follows the same path. It checks
 * required arguments and builds an HttpRequestMessage with a clientId header and, except for
 * delete, a vendor JSON Accept type. It then builds a relative URL from escaped path segments and
 * optional query parameters, passes the request and URL builder to PrepareRequest, sends through
 * the shared _httpClient, and lets ProcessResponse see the raw reply. One expected status code
 * yields the deserialized model, or nothing for delete, and any other status throws ApiException
 * with the status, body text and merged headers. Overloads without a token forward with
 * CancellationToken.None.
 */
namespace ConnectWiseProxy.GeneratedProxy
{
    public partial class ConnectwiseManagePublicEndpointsClient : IConnectwiseManagePublicEndpointsClient
    {
        /// <param name="id">item id</param>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async global::System.Threading.Tasks.Task<Adjustment> PatchFinanceAgreementsByParentIdAdjustmentsByIdAsync(int id, int parentId, string clientId, global::System.Collections.Generic.IEnumerable<PatchOperation> body, global::System.Threading.CancellationToken cancellationToken)
        {
            // The body is checked before the client or request exists, so a null list fails with
            // ArgumentNullException without touching the network; an empty list passes and is
            // serialized as an empty JSON array.
            if (body == null)
                throw new System.ArgumentNullException("body");

            // _httpClient is shared by all calls; it is copied to a local only so the finally
            // block can decide about disposal against it.
            var client_ = _httpClient;
            // This flag stays false here, so the finally below leaves the shared client open for
            // later calls.
            var disposeClient_ = false;
            try
            {
                // The using disposes the request, including any content attached to it, whether
                // the send succeeds or throws; the response is disposed separately further down.
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // clientId is required: a null value throws here, after the request is created
                    // but before anything is sent, and the using still disposes the request.
                    // TryAddWithoutValidation skips header-format checks, so HttpClient does not
                    // reject unusual characters in the converted value at this point.
                    if (clientId == null)
                        throw new System.ArgumentNullException("clientId");
                    else
                        request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));

                    // The patch operations are serialized with the class's JsonSerializerSettings;
                    // an IEnumerable becomes a JSON array with one element per operation, in
                    // enumeration order.
                    var content_ = new global::System.Net.Http.StringContent(global::Newtonsoft.Json.JsonConvert.SerializeObject(body, JsonSerializerSettings));
                    // StringContent starts with a text/plain type carrying a UTF-8 charset; this
                    // replaces it with a bare application/json type so the server reads the body
                    // as JSON.
                    content_.Headers.ContentType = global::System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                    request_.Method = new global::System.Net.Http.HttpMethod("PATCH");
                    // This is the only Accept value, so the server is asked for the vendor JSON
                    // media type with its version parameter rather than plain JSON.
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));

                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    // Each path value is escaped on its own with EscapeDataString, so reserved
                    // characters in a converted id cannot add extra path segments; parentId comes
                    // before id in the path even though id is the first parameter.
                    urlBuilder_.Append("finance/agreements/").Append(global::System.Uri.EscapeDataString(ConvertToString(parentId, global::System.Globalization.CultureInfo.InvariantCulture))).Append("/adjustments/").Append(global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)));
                    // PrepareRequest receives the builder before it becomes a string, so any edit
                    // it makes to the builder ends up in the final URL.
                    PrepareRequest(client_, request_, urlBuilder_);
                    var url_ = urlBuilder_.ToString();
                    // RelativeOrAbsolute accepts the relative path built above; HttpClient
                    // resolves a relative URI against its BaseAddress when sending, so the client
                    // needs one unless PrepareRequest made the URL absolute.
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);
                    // ResponseHeadersRead returns as soon as the headers arrive and leaves the
                    // body unread on the connection, so the response must stay alive until the
                    // body has been read in the try below.
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    // Set to true and never cleared, so the finally disposes the response after
                    // the result or the error text has been read.
                    var disposeResponse_ = true;
                    try
                    {
                        // Response headers are copied into a dictionary keyed by header name, each
                        // value being that header's list of strings, so ReadObjectResponseAsync
                        // and ApiException get one lookup of everything the server sent.
                        var headers_ = global::System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            // Content headers such as Content-Type live on the content object, not
                            // the response; merging them with the indexer means a name present in
                            // both replaces the response-header entry instead of throwing.
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        // ProcessResponse runs before the status check, so it sees error responses
                        // as well as successes.
                        ProcessResponse(client_, response_);

                        var status_ = (int)response_.StatusCode;
                        // Only 200 counts as success; any other code, including other 2xx values,
                        // falls to the error branch.
                        if (status_ == 200)
                        {
                            // The body is deserialized as an Adjustment; the result carries both
                            // the object and the raw text, which is used if the object turns out
                            // null.
                            var objectResponse_ = await ReadObjectResponseAsync<Adjustment>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            // A 200 whose body yields no object is still treated as an error, so
                            // callers never receive a null Adjustment.
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        {
                            // The error body is read as text only when content exists; with no
                            // content the exception gets a null body.
                            var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            // For a 404 the message reads "The HTTP status code of the response
                            // was not expected (404)." and the exception also keeps the numeric
                            // status, body text and merged headers for the caller to inspect.
                            throw new ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
                        }
                    }
                    finally
                    {
                        // Runs whether deserialization succeeded or an ApiException was thrown,
                        // releasing the connection that ResponseHeadersRead held open.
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
        /// Get Finance Agreement Adjustments for AP count
        /// </summary>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Count> GetFinanceAgreementsByParentIdAdjustmentsCountAsync(int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId)
        {
            // Passing CancellationToken.None means a call through this overload cannot be
            // cancelled by the caller; otherwise it behaves exactly like the token overload.
            return GetFinanceAgreementsByParentIdAdjustmentsCountAsync(parentId, conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Get Finance Agreement Adjustments for AP count
        /// </summary>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async global::System.Threading.Tasks.Task<Count> GetFinanceAgreementsByParentIdAdjustmentsCountAsync(int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, global::System.Threading.CancellationToken cancellationToken)
        {

            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // This read has no body check, so clientId is the only argument that can fail
                    // validation, and it is checked before the URL is built.
                    if (clientId == null)
                        throw new System.ArgumentNullException("clientId");
                    else
                        request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
                    // The count endpoint is a GET with no body, so no content or content headers
                    // are set.
                    request_.Method = new global::System.Net.Http.HttpMethod("GET");
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));

                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    // The path ends at adjustments/count under the agreement, and the reply is a
                    // Count model rather than a list of adjustments.
                    urlBuilder_.Append("finance/agreements/").Append(global::System.Uri.EscapeDataString(ConvertToString(parentId, global::System.Globalization.CultureInfo.InvariantCulture))).Append("/adjustments/count");
                    // A '?' is appended even when no filter is given; the trim after the
                    // parameters removes it again in that case.
                    urlBuilder_.Append('?');
                    // Each optional parameter is added only when non-null and is followed by '&';
                    // an empty string is not null, so it is still sent, as in conditions= with no
                    // value.
                    if (conditions != null)
                    {
                        // Both the name and the value are escaped, so a condition containing '=',
                        // '&' or spaces stays one value: a value that converts to id=5 is sent as
                        // conditions=id%3D5.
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
                    // page, pageSize and pageId are nullable ints; a null value leaves that name
                    // out of the query entirely.
                    if (page != null)
                    {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("page")).Append('=').Append(global::System.Uri.EscapeDataString(ConvertToString(page, global::System.Globalization.CultureInfo.InvariantCulture))).Append('&');
                    }
                    // Numbers are converted with the invariant culture, so the digits sent do not
                    // depend on the machine's regional settings.
                    if (pageSize != null)
                    {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("pageSize")).Append('=').Append(global::System.Uri.EscapeDataString(ConvertToString(pageSize, global::System.Globalization.CultureInfo.InvariantCulture))).Append('&');
                    }
                    if (pageId != null)
                    {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("pageId")).Append('=').Append(global::System.Uri.EscapeDataString(ConvertToString(pageId, global::System.Globalization.CultureInfo.InvariantCulture))).Append('&');
                    }
                    // Removes the last character, which is either the trailing '&' of the final
                    // parameter or the lone '?'. With conditions id=5 and page converting to 2 the
                    // builder holds ...count?conditions=id%3D5&page=2& and becomes
                    // ...count?conditions=id%3D5&page=2; with no parameters ...count? becomes
                    // ...count.
                    urlBuilder_.Length--;

                    // PrepareRequest sees the query string after the trim, so any edits it makes
                    // start from a URL with no dangling '&' or '?'.
                    PrepareRequest(client_, request_, urlBuilder_);
                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        var headers_ = global::System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        ProcessResponse(client_, response_);

                        var status_ = (int)response_.StatusCode;
                        // The count call expects the same single success status, 200.
                        if (status_ == 200)
                        {
                            // The body is read as a Count; a missing object throws below rather
                            // than returning an empty count.
                            var objectResponse_ = await ReadObjectResponseAsync<Count>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                // The exception keeps the raw body text that produced no object,
                                // so the caller can see what the server actually sent.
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
        /// Finance Agreement Board Defaults per Agreement
        /// </summary>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BoardDefault>> GetFinanceAgreementsByParentIdBoardDefaultsAsync(int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId)
        {
            // Forwards with CancellationToken.None; the filters and paging values pass through
            // unchanged.
            return GetFinanceAgreementsByParentIdBoardDefaultsAsync(parentId, conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Finance Agreement Board Defaults per Agreement
        /// </summary>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async global::System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BoardDefault>> GetFinanceAgreementsByParentIdBoardDefaultsAsync(int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, global::System.Threading.CancellationToken cancellationToken)
        {

            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    if (clientId == null)
                        throw new System.ArgumentNullException("clientId");
                    else
                        request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
                    request_.Method = new global::System.Net.Http.HttpMethod("GET");
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));

                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    // Lists the board defaults under one agreement: there is no child id in the
                    // path, and the query parameters below narrow or page the list.
                    urlBuilder_.Append("finance/agreements/").Append(global::System.Uri.EscapeDataString(ConvertToString(parentId, global::System.Globalization.CultureInfo.InvariantCulture))).Append("/boardDefaults");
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
                    // Same trim as the count query: it drops the final '&' or, when every filter
                    // is null, the bare '?', leaving finance/agreements/{parentId}/boardDefaults.
                    urlBuilder_.Length--;

                    PrepareRequest(client_, request_, urlBuilder_);
                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        var headers_ = global::System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        ProcessResponse(client_, response_);

                        var status_ = (int)response_.StatusCode;
                        if (status_ == 200)
                        {
                            // The body is deserialized as a collection of BoardDefault; an empty
                            // collection is not null and is returned as it is, and only a missing
                            // object triggers the exception below.
                            var objectResponse_ = await ReadObjectResponseAsync<System.Collections.Generic.ICollection<BoardDefault>>(response_, headers_, cancellationToken).ConfigureAwait(false);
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
        /// Finance Agreement Board Default for a single agreement
        /// </summary>
        /// <returns>Created</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<BoardDefault> PostFinanceAgreementsByParentIdBoardDefaultsAsync(int parentId, string clientId, BoardDefault body)
        {
            // Forwards with CancellationToken.None; the token overload still applies its body and
            // clientId checks.
            return PostFinanceAgreementsByParentIdBoardDefaultsAsync(parentId, clientId, body, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Finance Agreement Board Default for a single agreement
        /// </summary>
        /// <returns>Created</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async global::System.Threading.Tasks.Task<BoardDefault> PostFinanceAgreementsByParentIdBoardDefaultsAsync(int parentId, string clientId, BoardDefault body, global::System.Threading.CancellationToken cancellationToken)
        {
            // A null body throws before any request is built; otherwise the whole BoardDefault is
            // serialized as the JSON body.
            if (body == null)
                throw new System.ArgumentNullException("body");

            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // clientId is checked after body, so a call with both null reports body as the
                    // null argument.
                    if (clientId == null)
                        throw new System.ArgumentNullException("clientId");
                    else
                        request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));

                    // Serialized with the same JsonSerializerSettings as the patch body, so null
                    // handling and naming follow those settings.
                    var content_ = new global::System.Net.Http.StringContent(global::Newtonsoft.Json.JsonConvert.SerializeObject(body, JsonSerializerSettings));
                    content_.Headers.ContentType = global::System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                    // POST creates a new board default under the agreement named in the path.
                    request_.Method = new global::System.Net.Http.HttpMethod("POST");
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));

                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    // The post URL has no query string, so no '?' is added and no trim is needed.
                    urlBuilder_.Append("finance/agreements/").Append(global::System.Uri.EscapeDataString(ConvertToString(parentId, global::System.Globalization.CultureInfo.InvariantCulture))).Append("/boardDefaults");
                    PrepareRequest(client_, request_, urlBuilder_);
                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        var headers_ = global::System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        ProcessResponse(client_, response_);

                        var status_ = (int)response_.StatusCode;
                        // Success here is 201, not 200; a 200 reply would raise ApiException even
                        // if the server had created the board default.
                        if (status_ == 201)
                        {
                            // The created board default is read from the reply body; a 201 with no
                            // object in the body throws below.
                            var objectResponse_ = await ReadObjectResponseAsync<BoardDefault>(response_, headers_, cancellationToken).ConfigureAwait(false);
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
        /// Get Finance Agreement Board Default for a single agreement
        /// </summary>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<BoardDefault> GetFinanceAgreementsByParentIdBoardDefaultsByIdAsync(int id, int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId)
        {
            // Forwards with CancellationToken.None; id comes before parentId in the parameter
            // list, though the URL puts parentId first.
            return GetFinanceAgreementsByParentIdBoardDefaultsByIdAsync(id, parentId, conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Get Finance Agreement Board Default for a single agreement
        /// </summary>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async global::System.Threading.Tasks.Task<BoardDefault> GetFinanceAgreementsByParentIdBoardDefaultsByIdAsync(int id, int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, global::System.Threading.CancellationToken cancellationToken)
        {

            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    if (clientId == null)
                        throw new System.ArgumentNullException("clientId");
                    else
                        request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
                    request_.Method = new global::System.Net.Http.HttpMethod("GET");
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));

                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    // The single-item path names the agreement and then the board default, and the
                    // same optional query parameters are still appended for this one-item read.
                    urlBuilder_.Append("finance/agreements/").Append(global::System.Uri.EscapeDataString(ConvertToString(parentId, global::System.Globalization.CultureInfo.InvariantCulture))).Append("/boardDefaults/").Append(global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)));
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
                    // Trimmed as in the list call; with no filters the URL is just the item path.
                    urlBuilder_.Length--;

                    PrepareRequest(client_, request_, urlBuilder_);
                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        var headers_ = global::System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        ProcessResponse(client_, response_);

                        var status_ = (int)response_.StatusCode;
                        // A 200 returns the single BoardDefault; any other status throws
                        // ApiException with that status and the body text.
                        if (status_ == 200)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<BoardDefault>(response_, headers_, cancellationToken).ConfigureAwait(false);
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
        /// Delete Finance Agreement Board Default for a single agreement
        /// </summary>
        /// <returns>No Content</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task DeleteFinanceAgreementsByParentIdBoardDefaultsByIdAsync(int id, int parentId, string clientId)
        {
            // Forwards with CancellationToken.None, so this delete cannot be cancelled by the
            // caller.
            return DeleteFinanceAgreementsByParentIdBoardDefaultsByIdAsync(id, parentId, clientId, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Delete Finance Agreement Board Default for a single agreement
        /// </summary>
        /// <returns>No Content</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async global::System.Threading.Tasks.Task DeleteFinanceAgreementsByParentIdBoardDefaultsByIdAsync(int id, int parentId, string clientId, global::System.Threading.CancellationToken cancellationToken)
        {

            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // The clientId header is required for deletes as well; a null value throws
                    // before any request is sent.
                    if (clientId == null)
                        throw new System.ArgumentNullException("clientId");
                    else
                        request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
                    // DELETE sends no body and, unlike the other requests here, no Accept header;
                    // no response body is read on success, so none is asked for.
                    request_.Method = new global::System.Net.Http.HttpMethod("DELETE");

                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    urlBuilder_.Append("finance/agreements/").Append(global::System.Uri.EscapeDataString(ConvertToString(parentId, global::System.Globalization.CultureInfo.InvariantCulture))).Append("/boardDefaults/").Append(global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)));
                    PrepareRequest(client_, request_, urlBuilder_);
                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        var headers_ = global::System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        ProcessResponse(client_, response_);

                        var status_ = (int)response_.StatusCode;
                        // Only 204 No Content counts as success; a 200 with a body still throws
                        // ApiException, whose text then holds that body.
                        if (status_ == 204)
                        {
                            // Returns without reading the body, and the finally below still
                            // disposes the response.
                            return;
                        }
                        else
                        {
                            // Error text is read while the response is still open, before the
                            // finally disposes it.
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
        /// Update Finance Agreement Board Default for a single agreement
        /// </summary>
        /// <returns>Ok</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<BoardDefault> PutFinanceAgreementsByParentIdBoardDefaultsByIdAsync(int id, int parentId, string clientId, BoardDefault body)
        {
            // Forwards to the token overload with CancellationToken.None, so this update cannot be
            // cancelled by the caller.
            return PutFinanceAgreementsByParentIdBoardDefaultsByIdAsync(id, parentId, clientId, body, System.Threading.CancellationToken.None);
        }
    }
}

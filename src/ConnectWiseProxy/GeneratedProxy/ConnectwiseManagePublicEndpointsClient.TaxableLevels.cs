
/*
 * Sends HTTP requests for taxable product-type levels nested under a tax code's product-type
 * exemption, and for taxable cross-reference levels nested under a tax code's cross-reference. It
 * deletes, replaces, patches and counts the first kind, and lists and creates the second. Each
 * async method follows one path: check its arguments, build an HttpRequestMessage with a clientId
 * header, assemble a relative URL in a StringBuilder with escaped path IDs, hand the request and
 * builder to PrepareRequest, and send through the shared _httpClient. It then copies the response
 * headers, calls ProcessResponse and branches on the status code: the expected status returns (200
 * with a value read by ReadObjectResponseAsync, or 204 for delete), and anything else raises
 * ApiException with the status, body text and headers. Overloads without a CancellationToken
 * forward to the token-taking versions with CancellationToken.None.
 */
namespace ConnectWiseProxy.GeneratedProxy
{
    public partial class ConnectwiseManagePublicEndpointsClient : IConnectwiseManagePublicEndpointsClient
    {
        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async global::System.Threading.Tasks.Task DeleteFinanceTaxCodesByGrandparentIdProductTypeExemptionsByParentIdTaxableProductTypeLevelsByIdAsync(int id, int parentId, int grandparentId, string clientId, global::System.Threading.CancellationToken cancellationToken)
        {
            // Uses the class-wide HttpClient rather than creating one; disposeClient_ is false, so
            // the outer finally leaves that shared client open for later calls.
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                // The request message is owned by this using block and is disposed on every exit,
                // including the ArgumentNullException thrown just below.
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // The null check runs after the request object exists but before anything is
                    // sent, so a null clientId never reaches the network.
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");

                    // TryAddWithoutValidation skips the framework's header format checks, so the
                    // clientId text goes out as ConvertToString renders it rather than being
                    // rejected.
                    request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
                    // No Accept header is added for this call; only the status code is examined,
                    // and the body is read only to fill an exception.
                    request_.Method = new global::System.Net.Http.HttpMethod("DELETE");

                    // The path runs grandparent, then parent, then id; for example id 7, parentId
                    // 3, grandparentId 12 gives
                    // finance/taxCodes/12/productTypeExemptions/3/taxableProductTypeLevels/7.
                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    urlBuilder_.Append("finance/taxCodes/");
                    // Each ID is rendered with invariant culture and passed through
                    // Uri.EscapeDataString, so the segment never depends on the machine's locale
                    // settings.
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(grandparentId, global::System.Globalization.CultureInfo.InvariantCulture)));
                    urlBuilder_.Append("/productTypeExemptions/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(parentId, global::System.Globalization.CultureInfo.InvariantCulture)));
                    urlBuilder_.Append("/taxableProductTypeLevels/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)));

                    // PrepareRequest gets the builder before it is turned into a string, so any
                    // change it makes to the builder reaches the final URI; changes after ToString
                    // would have to go on request_.RequestUri instead.
                    PrepareRequest(client_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    // RelativeOrAbsolute keeps the path relative, so HttpClient resolves it
                    // against its BaseAddress when sending; a BaseAddress without a trailing slash
                    // would have its last segment replaced rather than extended.
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    // ResponseHeadersRead lets SendAsync finish once the headers arrive, leaving
                    // the body unread on the connection, which is why the response is disposed in
                    // the finally below.
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    // Nothing in this method clears disposeResponse_, so the response is disposed
                    // whether the try ends by return or by throw.
                    var disposeResponse_ = true;
                    try
                    {
                        // Headers are gathered into a dictionary so they can travel with an
                        // ApiException; content headers merged in next overwrite any response
                        // header of the same name.
                        var headers_ = global::System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                        // Content or its headers may be absent, so the merge is skipped rather
                        // than dereferencing null.
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        // ProcessResponse is called before the status check, so it sees both
                        // successful and failed responses.
                        ProcessResponse(client_, response_);

                        var status_ = (int)response_.StatusCode;
                        // Only 204 counts as success here; a 200, even with an empty body, falls
                        // to the else branch and throws.
                        if (status_ == 204)
                        {
                            // Returning from inside the try still runs the finally, so the
                            // response is released before the task completes.
                            return;
                        }
                        else
                        {
                            // The body is read as text only on failure, to carry into the
                            // exception; null content gives a null response text.
                            var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            // For example, a 404 gives a message ending in (404), status 404, the
                            // server's body text and the collected headers.
                            throw new ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
                        }
                    }
                    finally
                    {
                        // Disposing the response here releases the connection held open by
                        // ResponseHeadersRead.
                        if (disposeResponse_)
                            response_.Dispose();
                    }
                }
            }
            finally
            {
                // With disposeClient_ false this branch does nothing, so the shared client stays
                // usable by every other method of the class.
                if (disposeClient_)
                    client_.Dispose();
            }
        }

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<TaxableProductTypeLevel> PutFinanceTaxCodesByGrandparentIdProductTypeExemptionsByParentIdTaxableProductTypeLevelsByIdAsync(int id, int parentId, int grandparentId, string clientId, TaxableProductTypeLevel body)
        {
            // Forwards every argument unchanged and supplies CancellationToken.None, so a call
            // made through this overload cannot be cancelled.
            return PutFinanceTaxCodesByGrandparentIdProductTypeExemptionsByParentIdTaxableProductTypeLevelsByIdAsync(id, parentId, grandparentId, clientId, body, global::System.Threading.CancellationToken.None);
        }

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async global::System.Threading.Tasks.Task<TaxableProductTypeLevel> PutFinanceTaxCodesByGrandparentIdProductTypeExemptionsByParentIdTaxableProductTypeLevelsByIdAsync(int id, int parentId, int grandparentId, string clientId, TaxableProductTypeLevel body, global::System.Threading.CancellationToken cancellationToken)
        {
            // body is checked first, so a null body throws before clientId is checked and before
            // any request object is created.
            if (body == null)
                throw new global::System.ArgumentNullException("body");

            // Same shared client and non-disposing flag as the delete call; the client's lifetime
            // belongs to the class, not to this method.
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // clientId is validated after body, so when both are null the
                    // ArgumentNullException names body.
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");

                    // The clientId header is added before the content is attached, but header and
                    // content are independent, so this order has no effect on the request.
                    request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
                    // The whole TaxableProductTypeLevel is serialised with Newtonsoft.Json using
                    // the class's JsonSerializerSettings, so property naming and null handling
                    // follow those settings.
                    var json_ = global::Newtonsoft.Json.JsonConvert.SerializeObject(body, JsonSerializerSettings);
                    // StringContent defaults to UTF-8 with a text/plain content type; the next
                    // line replaces that content type with application/json.
                    var content_ = new global::System.Net.Http.StringContent(json_);
                    content_.Headers.ContentType = global::System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                    // PUT sends the complete object built from body, replacing the level named by
                    // the URL.
                    request_.Method = new global::System.Net.Http.HttpMethod("PUT");
                    // Asks for the vendor-specific JSON media type with a version parameter
                    // instead of plain application/json.
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));

                    // Same URL shape as the delete call; the id argument alone decides which level
                    // is replaced, and no id inside body is used for the path.
                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    urlBuilder_.Append("finance/taxCodes/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(grandparentId, global::System.Globalization.CultureInfo.InvariantCulture)));
                    urlBuilder_.Append("/productTypeExemptions/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(parentId, global::System.Globalization.CultureInfo.InvariantCulture)));
                    urlBuilder_.Append("/taxableProductTypeLevels/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)));

                    // As elsewhere, PrepareRequest sees the request with its method, headers and
                    // content already set, but with the URI still unassigned.
                    PrepareRequest(client_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    // The relative path is resolved against the client's BaseAddress at send time.
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    // The token is passed to SendAsync; the body reads after this do not receive
                    // it, except ReadObjectResponseAsync on the success path.
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        // The header dictionary is built before any status check so both the
                        // success path and the error path can pass it on.
                        var headers_ = global::System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        // Runs for every status before the branch below.
                        ProcessResponse(client_, response_);

                        var status_ = (int)response_.StatusCode;
                        // 200 is the only accepted status; 201 or 204 would reach the else branch
                        // and throw.
                        if (status_ == 200)
                        {
                            // ReadObjectResponseAsync turns the body into a
                            // TaxableProductTypeLevel and also exposes the raw Text, which is
                            // reused in the exception if Object is null.
                            var objectResponse_ = await ReadObjectResponseAsync<TaxableProductTypeLevel>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            // A null Object is treated as a failure even with status 200, so
                            // callers of this method never receive null.
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }

                            // The finally still runs after this return, disposing the response
                            // once deserialisation has finished with it.
                            return objectResponse_.Object;
                        }
                        else
                        {
                            // Error text is read without the cancellation token, using the content
                            // as it stands.
                            var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
                        }
                    }
                    finally
                    {
                        // Same disposal rule as the other calls: the response is always released
                        // here.
                        if (disposeResponse_)
                            response_.Dispose();
                    }
                }
            }
            finally
            {
                // The shared client is left open, as in every method shown.
                if (disposeClient_)
                    client_.Dispose();
            }
        }

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<TaxableProductTypeLevel> PatchFinanceTaxCodesByGrandparentIdProductTypeExemptionsByParentIdTaxableProductTypeLevelsByIdAsync(int id, int parentId, int grandparentId, string clientId, global::System.Collections.Generic.IEnumerable<PatchOperation> body)
        {
            // Forwards to the token-taking overload with CancellationToken.None and the operation
            // list unchanged.
            return PatchFinanceTaxCodesByGrandparentIdProductTypeExemptionsByParentIdTaxableProductTypeLevelsByIdAsync(id, parentId, grandparentId, clientId, body, global::System.Threading.CancellationToken.None);
        }

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async global::System.Threading.Tasks.Task<TaxableProductTypeLevel> PatchFinanceTaxCodesByGrandparentIdProductTypeExemptionsByParentIdTaxableProductTypeLevelsByIdAsync(int id, int parentId, int grandparentId, string clientId, global::System.Collections.Generic.IEnumerable<PatchOperation> body, global::System.Threading.CancellationToken cancellationToken)
        {
            // Only null is rejected; an empty sequence passes this check and is sent.
            if (body == null)
                throw new global::System.ArgumentNullException("body");

            // The client is borrowed, not owned, exactly as in the PUT call.
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // A null clientId fails after the body check and before any JSON is produced.
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");

                    request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
                    // The sequence of PatchOperation items is serialised as a JSON array in
                    // enumeration order, so an empty sequence is sent as [] and the operations
                    // apply in the order given.
                    var json_ = global::Newtonsoft.Json.JsonConvert.SerializeObject(body, JsonSerializerSettings);
                    var content_ = new global::System.Net.Http.StringContent(json_);
                    // The operation list is labelled application/json, the same content type the
                    // PUT uses.
                    content_.Headers.ContentType = global::System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                    // PATCH is built from its method name as a string; apart from the method and
                    // body type, the request matches the PUT.
                    request_.Method = new global::System.Net.Http.HttpMethod("PATCH");
                    // The same versioned vendor media type is requested, so the reply is read as a
                    // TaxableProductTypeLevel just like the PUT.
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));

                    // The target level is chosen by id, parentId and grandparentId only; nothing
                    // in the operation list affects the URL.
                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    urlBuilder_.Append("finance/taxCodes/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(grandparentId, global::System.Globalization.CultureInfo.InvariantCulture)));
                    urlBuilder_.Append("/productTypeExemptions/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(parentId, global::System.Globalization.CultureInfo.InvariantCulture)));
                    urlBuilder_.Append("/taxableProductTypeLevels/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)));

                    // PrepareRequest runs before the URL string is fixed, as in the other calls.
                    PrepareRequest(client_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    // Headers-only completion again makes the later dispose necessary to release
                    // the connection.
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        // Response and content headers are combined as in the other calls; content
                        // headers win on name clashes.
                        var headers_ = global::System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        // Called for every response before the status is inspected.
                        ProcessResponse(client_, response_);

                        var status_ = (int)response_.StatusCode;
                        // Only 200 is accepted; any other code, success or not, throws.
                        if (status_ == 200)
                        {
                            // The patched level returned by the server is read into a
                            // TaxableProductTypeLevel.
                            var objectResponse_ = await ReadObjectResponseAsync<TaxableProductTypeLevel>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                // An empty or null-valued body with status 200 still throws, with
                                // the raw text attached for diagnosis.
                                throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }

                            // Returns the deserialised object; the response is disposed in the
                            // finally after this.
                            return objectResponse_.Object;
                        }
                        else
                        {
                            // Body text for the exception is read only when content exists.
                            var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
                        }
                    }
                    finally
                    {
                        // Always true at this point, so the response is disposed on every path out
                        // of the try.
                        if (disposeResponse_)
                            response_.Dispose();
                    }
                }
            }
            finally
            {
                // No effect while disposeClient_ is false.
                if (disposeClient_)
                    client_.Dispose();
            }
        }

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Count> GetFinanceTaxCodesByGrandparentIdProductTypeExemptionsByParentIdTaxableProductTypeLevelsCountAsync(int parentId, int grandparentId, string? conditions, string? childConditions, string? customFieldConditions, string? orderBy, string? fields, int? page, int? pageSize, int? pageId, string clientId)
        {
            // Passes all ten query and header arguments through unchanged and adds
            // CancellationToken.None.
            return GetFinanceTaxCodesByGrandparentIdProductTypeExemptionsByParentIdTaxableProductTypeLevelsCountAsync(parentId, grandparentId, conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, global::System.Threading.CancellationToken.None);
        }

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async global::System.Threading.Tasks.Task<Count> GetFinanceTaxCodesByGrandparentIdProductTypeExemptionsByParentIdTaxableProductTypeLevelsCountAsync(int parentId, int grandparentId, string? conditions, string? childConditions, string? customFieldConditions, string? orderBy, string? fields, int? page, int? pageSize, int? pageId, string clientId, global::System.Threading.CancellationToken cancellationToken)
        {
            // Query-string methods share the same client-handling pattern as the path-only calls
            // above.
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // Checked before any URL text is built, so a null clientId stops the call
                    // without building the query.
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");

                    request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
                    request_.Method = new global::System.Net.Http.HttpMethod("GET");
                    // Requests the same versioned vendor media type; the reply is expected to
                    // deserialise as Count.
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));

                    // Only parentId and grandparentId appear in the path; there is no level id for
                    // a count.
                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    urlBuilder_.Append("finance/taxCodes/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(grandparentId, global::System.Globalization.CultureInfo.InvariantCulture)));
                    urlBuilder_.Append("/productTypeExemptions/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(parentId, global::System.Globalization.CultureInfo.InvariantCulture)));
                    // The fixed count segment ends the path, so every filter below goes into the
                    // query string.
                    urlBuilder_.Append("/taxableProductTypeLevels/count");
                    // The '?' is appended unconditionally and each included parameter ends with
                    // '&'; the Length-- below removes whichever of these comes last.
                    urlBuilder_.Append('?');
                    // Each parameter is added only when non-null; an empty string is not null and
                    // is sent as a name with an empty value.
                    if (conditions != null)
                    {
                        // Both name and value are escaped, so spaces, quotes, '=' or '&' inside a
                        // conditions expression cannot break the query string; a space becomes
                        // %20.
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
                    // page, pageSize and pageId are nullable ints; null omits them, while 0 or a
                    // negative value is still sent.
                    if (page != null)
                    {
                        // The number is rendered with invariant culture, so its text does not
                        // change with the machine's locale.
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
                    // Removes the trailing '?' or '&': with no parameters the URL ends at count,
                    // and with page 2 and pageSize 25 it ends count?page=2&pageSize=25.
                    urlBuilder_.Length--;

                    // PrepareRequest receives the builder with the query string already trimmed,
                    // so anything it appends follows the last parameter directly.
                    PrepareRequest(client_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    // The relative path with its query string is resolved against the client's
                    // BaseAddress when sent.
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    // Cancellation covers the send and, below, the ReadObjectResponseAsync call.
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        // Headers are collected before the status check so any ApiException can
                        // include them.
                        var headers_ = global::System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        // Runs for every response before the branch on status.
                        ProcessResponse(client_, response_);

                        var status_ = (int)response_.StatusCode;
                        // A count succeeds only with 200.
                        if (status_ == 200)
                        {
                            // The body is deserialised as a Count object, not a bare number.
                            var objectResponse_ = await ReadObjectResponseAsync<Count>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                // A 200 whose body gives no Count object raises ApiException
                                // rather than returning null.
                                throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }

                            // Returns the Count; the finally disposes the response afterwards.
                            return objectResponse_.Object;
                        }
                        else
                        {
                            // Failure text is read only when content is present.
                            var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
                        }
                    }
                    finally
                    {
                        // The response is released on both success and failure.
                        if (disposeResponse_)
                            response_.Dispose();
                    }
                }
            }
            finally
            {
                // The shared client is not disposed.
                if (disposeClient_)
                    client_.Dispose();
            }
        }

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<TaxableXRefLevel>> GetFinanceTaxCodesByGrandparentIdTaxCodeXRefsByParentIdTaxableXRefLevelsAsync(int parentId, int grandparentId, string? conditions, string? childConditions, string? customFieldConditions, string? orderBy, string? fields, int? page, int? pageSize, int? pageId, string clientId)
        {
            // Forwards every filter, paging value and clientId unchanged, adding
            // CancellationToken.None.
            return GetFinanceTaxCodesByGrandparentIdTaxCodeXRefsByParentIdTaxableXRefLevelsAsync(parentId, grandparentId, conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, global::System.Threading.CancellationToken.None);
        }

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async global::System.Threading.Tasks.Task<System.Collections.Generic.ICollection<TaxableXRefLevel>> GetFinanceTaxCodesByGrandparentIdTaxCodeXRefsByParentIdTaxableXRefLevelsAsync(int parentId, int grandparentId, string? conditions, string? childConditions, string? customFieldConditions, string? orderBy, string? fields, int? page, int? pageSize, int? pageId, string clientId, global::System.Threading.CancellationToken cancellationToken)
        {
            // Uses the shared client without taking ownership, like the other calls.
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // clientId is the only argument this method rejects when null; every query
                    // argument may be null.
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");

                    // The clientId header is sent without format validation, as in the other
                    // calls.
                    request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
                    request_.Method = new global::System.Net.Http.HttpMethod("GET");
                    // Asks for the versioned vendor JSON media type, as the count call does.
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));

                    // The URL builder starts from the relative finance path; no leading slash is
                    // written, so the path is appended to the BaseAddress.
                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    urlBuilder_.Append("finance/taxCodes/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(grandparentId, global::System.Globalization.CultureInfo.InvariantCulture)));
                    // This path goes through taxCodeXRefs, not productTypeExemptions, so parentId
                    // names a cross-reference; parentId 5 and grandparentId 12 give
                    // finance/taxCodes/12/taxCodeXRefs/5/taxableXRefLevels.
                    urlBuilder_.Append("/taxCodeXRefs/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(parentId, global::System.Globalization.CultureInfo.InvariantCulture)));
                    // The collection segment is not followed by count, so the server returns the
                    // matching levels themselves.
                    urlBuilder_.Append("/taxableXRefLevels");
                    // The '?' is always written here and trimmed below if no parameters follow.
                    urlBuilder_.Append('?');
                    // Parameters are written in a fixed order, conditions through pageId, whatever
                    // order the caller thinks of them in.
                    if (conditions != null)
                    {
                        // Escaping keeps characters inside a condition expression from being read
                        // as query separators.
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
                    // Paging arguments are sent only when set; leaving them null leaves paging to
                    // the server's defaults.
                    if (page != null)
                    {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("page")).Append('=').Append(global::System.Uri.EscapeDataString(ConvertToString(page, global::System.Globalization.CultureInfo.InvariantCulture))).Append('&');
                    }
                    if (pageSize != null)
                    {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("pageSize")).Append('=').Append(global::System.Uri.EscapeDataString(ConvertToString(pageSize, global::System.Globalization.CultureInfo.InvariantCulture))).Append('&');
                    }
                    // pageId is appended independently of page; both can be sent together if both
                    // are non-null.
                    if (pageId != null)
                    {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("pageId")).Append('=').Append(global::System.Uri.EscapeDataString(ConvertToString(pageId, global::System.Globalization.CultureInfo.InvariantCulture))).Append('&');
                    }
                    // For example, orderBy "id desc" and pageSize 10 leave
                    // ?orderBy=id%20desc&pageSize=10&, and this trim drops the final '&'.
                    urlBuilder_.Length--;

                    // PrepareRequest gets the builder with the query string complete and trimmed.
                    PrepareRequest(client_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    // The finished relative URL, query included, is set on the request just before
                    // sending.
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    // Only headers are awaited here; the body is read later by
                    // ReadObjectResponseAsync or by ReadAsStringAsync.
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        // The same header merge as above, so exceptions carry both response and
                        // content headers.
                        var headers_ = global::System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        // ProcessResponse sees the response before the status decides success.
                        ProcessResponse(client_, response_);

                        var status_ = (int)response_.StatusCode;
                        // Only 200 yields a collection; every other status throws.
                        if (status_ == 200)
                        {
                            // The JSON body is deserialised as a collection of TaxableXRefLevel.
                            var objectResponse_ = await ReadObjectResponseAsync<System.Collections.Generic.ICollection<TaxableXRefLevel>>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            // Only null is rejected, not emptiness, so an empty collection is
                            // returned to the caller as is.
                            if (objectResponse_.Object == null)
                            {
                                // A missing collection still carries the raw body text so the
                                // reply can be inspected.
                                throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }

                            // The returned collection comes from deserialisation; the finally then
                            // disposes the response.
                            return objectResponse_.Object;
                        }
                        else
                        {
                            // On an unexpected status the body text, if any, is read for the
                            // exception.
                            var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
                        }
                    }
                    finally
                    {
                        // The response is disposed whichever branch ran.
                        if (disposeResponse_)
                            response_.Dispose();
                    }
                }
            }
            finally
            {
                // The client outlives this call.
                if (disposeClient_)
                    client_.Dispose();
            }
        }

        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<TaxableXRefLevel> PostFinanceTaxCodesByGrandparentIdTaxCodeXRefsByParentIdTaxableXRefLevelsAsync(int parentId, int grandparentId, string clientId, TaxableXRefLevel body)
        {
            // Forwards to the token-taking overload with CancellationToken.None, passing parentId,
            // grandparentId, clientId and body in the same order.
            return PostFinanceTaxCodesByGrandparentIdTaxCodeXRefsByParentIdTaxableXRefLevelsAsync(parentId, grandparentId, clientId, body, global::System.Threading.CancellationToken.None);
        }
    }
}

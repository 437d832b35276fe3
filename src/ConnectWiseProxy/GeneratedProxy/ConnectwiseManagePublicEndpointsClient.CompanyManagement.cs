
/*
 * Wraps calls to the company management endpoints of a REST API: deleting, replacing and patching
 * a management report notification under a parent record, counting notifications and company
 * management records, and listing management backups. Each method builds one HttpRequestMessage
 * with a required clientId header, an HTTP method, an optional JSON body and a URL made of escaped
 * path segments and optional query parameters. The request then goes through the shared
 * _httpClient. The builder reaches PrepareRequest before the URL string is fixed, and
 * ProcessResponse sees each response before its status is checked. An expected status returns a
 * value or completes; any other status throws ApiException. Overloads without a token forward
 * CancellationToken.None.
 */
namespace ConnectWiseProxy.GeneratedProxy {
    public partial class ConnectwiseManagePublicEndpointsClient : IConnectwiseManagePublicEndpointsClient
    {
        /// <summary>
        /// Sends a DELETE to company/management/{parentId}/managementReportNotifications/{id} and
        /// completes with no value only when the reply is 204. Every other status throws
        /// ApiException, including other 2xx codes such as 200.
        /// </summary>
        public virtual async global::System.Threading.Tasks.Task DeleteCompanyManagementByParentIdManagementReportNotificationsByIdAsync(int id, int parentId, string clientId, global::System.Threading.CancellationToken cancellationToken)
        {
            // All calls in this class share the _httpClient field. disposeClient_ is never set to
            // true in these methods, so the finally block never disposes the client and its
            // lifetime belongs to whatever owns the field.
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                // The using block disposes the request on every exit path, including the
                // ArgumentNullException thrown just below when clientId is missing.
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // Only null is rejected here, and it is rejected before anything is sent.
                    // TryAddWithoutValidation skips header format checks, and its bool result is
                    // ignored, so a value the header collection refuses is dropped without an
                    // error.
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");
                    else
                        request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
                
                    // No body and no Accept header are set on this request. The success path below
                    // reads nothing from the response.
                    request_.Method = new global::System.Net.Http.HttpMethod("DELETE");
                    
                    // The path is relative. For example, parentId 5 and id 12 give
                    // company/management/5/managementReportNotifications/12.
                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    urlBuilder_.Append("company/management/");
                    // The int goes through ConvertToString with the invariant culture so its
                    // digits are not shaped by the current culture, then EscapeDataString. A
                    // negative id keeps its minus sign, because '-' is an unreserved URI
                    // character.
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(parentId, global::System.Globalization.CultureInfo.InvariantCulture)));
                    urlBuilder_.Append("/managementReportNotifications/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)));
                    
                    // PrepareRequest gets the builder before ToString is called, so any edit it
                    // makes to the builder ends up in the URI that is sent.
                    PrepareRequest(client_, request_, urlBuilder_);
                    
                    var url_ = urlBuilder_.ToString();
                    // RelativeOrAbsolute lets the relative path through. HttpClient resolves it
                    // against its BaseAddress, and SendAsync throws InvalidOperationException for
                    // a relative URI when the client has no BaseAddress.
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);
                    
                    // With ResponseHeadersRead the call returns as soon as the headers arrive, and
                    // the body stays unbuffered on the connection. The finally block below must
                    // dispose the response to release that connection. The token covers sending
                    // and waiting for the headers.
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    // This flag is never cleared in this method, so the response is always
                    // disposed when the try block exits.
                    var disposeResponse_ = true;
                    try
                    {
                        // Response headers are written first and content headers second, both
                        // through the indexer. A name present in both keeps the content value, and
                        // duplicates overwrite instead of throwing.
                        var headers_ = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        // Content can be null on a response, so content headers are only merged
                        // when it exists.
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }
                        
                        // The hook runs before the status check, so it sees failed responses as
                        // well as successful ones.
                        ProcessResponse(client_, response_);
                        
                        // The enum is cast to int so that codes without a named HttpStatusCode
                        // member still compare and appear in the message.
                        var status_ = (int)response_.StatusCode;
                        // 204 is the only status treated as success for the delete.
                        if (status_ == 204)
                        {
                            
                            return;
                        }
                        else
                        {
                            // The body is read as text only on the failure path, to include it in
                            // the exception. A null Content gives null text.
                            var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            // ApiException carries the status, the raw text and the merged
                            // headers, with no inner exception, so callers can inspect the
                            // server's error reply.
                            throw new ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
                        }
                    }
                    finally
                    {
                        // The response is disposed even when ApiException is thrown above, because
                        // the throw happens inside this try.
                        if (disposeResponse_)
                            response_.Dispose();
                    }
                }
            }
            finally
            {
                // Never true in this method, so the shared client survives every call.
                if (disposeClient_)
                    client_.Dispose();
            }
        }

        /// <summary>
        /// Forwards to the token-taking overload with CancellationToken.None, so a call made
        /// through this overload cannot be cancelled.
        /// </summary>
        public virtual global::System.Threading.Tasks.Task<ManagementReportNotification> PutCompanyManagementByParentIdManagementReportNotificationsByIdAsync(int id, int parentId, string clientId, ManagementReportNotification body)
        {
            return PutCompanyManagementByParentIdManagementReportNotificationsByIdAsync( id,  parentId,  clientId,  body,  global::System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Put management report notification by parent id and id
        /// </summary>
        /// <param name="parentId">Parent Id</param>
        /// <param name="clientId">Client Id</param>
        /// <param name="body">REQUEST BODY</param>
        /// <returns>Management report notification put</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async global::System.Threading.Tasks.Task<ManagementReportNotification> PutCompanyManagementByParentIdManagementReportNotificationsByIdAsync(int id, int parentId, string clientId, ManagementReportNotification body, global::System.Threading.CancellationToken cancellationToken)
        {
            // The body is checked before the request is created. When both body and clientId are
            // null, the error names body.
            if (body == null)
                throw new global::System.ArgumentNullException("body");
            
            // This uses the same shared client and never-dispose flag as the delete method.
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // A null clientId throws inside the using block, after the body check, so the
                    // request object is disposed before the exception leaves.
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");
                    else
                        request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
                
                    // The body is serialized with the class's JsonSerializerSettings before the
                    // URL is built. A serialization failure therefore throws before PrepareRequest
                    // runs and before any network call.
                    var json_ = global::Newtonsoft.Json.JsonConvert.SerializeObject(body, JsonSerializerSettings);
                    // StringContent encodes the text as UTF-8 and starts with a text/plain media
                    // type, which the next line replaces.
                    var content_ = new global::System.Net.Http.StringContent(json_);
                    // Assigning a new ContentType drops the default charset parameter, so the
                    // header reads application/json alone while the bytes stay UTF-8.
                    content_.Headers.ContentType = global::System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    // The request takes the content, and disposing the request in the using block
                    // also disposes this content.
                    request_.Content = content_;
                    // PUT sends the whole serialized record to the same path the delete uses.
                    request_.Method = new global::System.Net.Http.HttpMethod("PUT");
                    // The Accept value is parsed from a constant string. Parse would throw on a
                    // malformed value, so editing this string calls for care.
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));
                    
                    // The path built here has the same shape as the delete, for example parentId 5
                    // and id 12 give company/management/5/managementReportNotifications/12.
                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    urlBuilder_.Append("company/management/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(parentId, global::System.Globalization.CultureInfo.InvariantCulture)));
                    urlBuilder_.Append("/managementReportNotifications/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)));
                    
                    // The URL is still a builder at this point, so PrepareRequest can alter it.
                    PrepareRequest(client_, request_, urlBuilder_);
                    
                    var url_ = urlBuilder_.ToString();
                    // The relative URI is resolved against the client's BaseAddress when the
                    // request is sent.
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);
                    
                    // The call returns after the headers arrive. The body is read later by
                    // ReadObjectResponseAsync or by the error path.
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        // Response and content headers are merged here so the exception or the
                        // reader can report all of them.
                        var headers_ = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }
                        
                        // This runs before the status check, on every response.
                        ProcessResponse(client_, response_);
                        
                        var status_ = (int)response_.StatusCode;
                        // Only 200 is accepted. Any other code, including 201 or 204, falls to the
                        // else branch and throws.
                        if (status_ == 200)
                        {
                            // The reader gets the merged headers and the token. It yields an
                            // Object and a Text, and the Text is used below when the Object is
                            // null.
                            var objectResponse_ = await ReadObjectResponseAsync<ManagementReportNotification>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            // A 200 whose body deserializes to null becomes an ApiException
                            // carrying the raw text, so this method never returns null.
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        {
                            // The error body is read as a string, or left null when there is no
                            // content.
                            var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            // The status is part of the message, for example "(404)", and the
                            // status, text and headers are carried separately for callers.
                            throw new ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
                        }
                    }
                    finally
                    {
                        // Whether the method returns the object or throws, the response is
                        // disposed here.
                        if (disposeResponse_)
                            response_.Dispose();
                    }
                }
            }
            finally
            {
                // Never true here, so the client outlives the call.
                if (disposeClient_)
                    client_.Dispose();
            }
        }

        /// <summary>
        /// Forwards with CancellationToken.None, so cancellation is not possible through this
        /// overload.
        /// </summary>
        public virtual global::System.Threading.Tasks.Task<ManagementReportNotification> PatchCompanyManagementByParentIdManagementReportNotificationsByIdAsync(int id, int parentId, string clientId, global::System.Collections.Generic.IEnumerable<PatchOperation> body)
        {
            return PatchCompanyManagementByParentIdManagementReportNotificationsByIdAsync( id,  parentId,  clientId,  body,  global::System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Patch management report notification by parent id and id
        /// </summary>
        /// <param name="parentId">Parent Id</param>
        /// <param name="clientId">Client Id</param>
        /// <param name="body">REQUEST BODY</param>
        /// <returns>Management report notification patch</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async global::System.Threading.Tasks.Task<ManagementReportNotification> PatchCompanyManagementByParentIdManagementReportNotificationsByIdAsync(int id, int parentId, string clientId, global::System.Collections.Generic.IEnumerable<PatchOperation> body, global::System.Threading.CancellationToken cancellationToken)
        {
            // A null operation list is rejected before any request work starts.
            if (body == null)
                throw new global::System.ArgumentNullException("body");
            
            // Same shared client, with disposal turned off.
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // clientId is required for the patch as well. The check runs after the body
                    // check.
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");
                    else
                        request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
                
                    // Newtonsoft serializes the IEnumerable as a JSON array and enumerates it
                    // here, so a lazy sequence is evaluated at this point. An empty sequence is
                    // sent as [] rather than rejected.
                    var json_ = global::Newtonsoft.Json.JsonConvert.SerializeObject(body, JsonSerializerSettings);
                    var content_ = new global::System.Net.Http.StringContent(json_);
                    // As in the put, the content type is replaced with application/json without a
                    // charset parameter.
                    content_.Headers.ContentType = global::System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                    // The path and flow match the put. Only the method and the body (a list of
                    // operations instead of a whole record) differ.
                    request_.Method = new global::System.Net.Http.HttpMethod("PATCH");
                    // The same vendor Accept value as the put is requested.
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));
                    
                    // The path is the same as for the put and the delete of a single notification.
                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    urlBuilder_.Append("company/management/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(parentId, global::System.Globalization.CultureInfo.InvariantCulture)));
                    urlBuilder_.Append("/managementReportNotifications/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)));
                    
                    // PrepareRequest again sees the builder before the URI is fixed.
                    PrepareRequest(client_, request_, urlBuilder_);
                    
                    var url_ = urlBuilder_.ToString();
                    // A relative URI depends on the client's BaseAddress.
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);
                    
                    // Headers are read first, and the body stays unread until the reader or the
                    // error path consumes it.
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        // Content headers overwrite same-named response headers in this
                        // dictionary.
                        var headers_ = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }
                        
                        // The hook is called on every response before its status is checked.
                        ProcessResponse(client_, response_);
                        
                        var status_ = (int)response_.StatusCode;
                        // Only 200 counts as a successful patch.
                        if (status_ == 200)
                        {
                            // The updated record is deserialized from the 200 body.
                            var objectResponse_ = await ReadObjectResponseAsync<ManagementReportNotification>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                // A null result on 200 is turned into an exception that carries
                                // the raw body text.
                                throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        {
                            // On an unexpected status the body text is kept for the exception.
                            var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
                        }
                    }
                    finally
                    {
                        // The response is disposed on both success and failure.
                        if (disposeResponse_)
                            response_.Dispose();
                    }
                }
            }
            finally
            {
                // The flag is always false here, so this line does not run.
                if (disposeClient_)
                    client_.Dispose();
            }
        }

        /// <summary>
        /// Forwards every filter and paging argument, plus CancellationToken.None, to the overload
        /// below.
        /// </summary>
        public virtual global::System.Threading.Tasks.Task<Count> GetCompanyManagementByParentIdManagementReportNotificationsCountAsync(int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId)
        {
            return GetCompanyManagementByParentIdManagementReportNotificationsCountAsync( parentId,  conditions,  childConditions,  customFieldConditions,  orderBy,  fields,  page,  pageSize,  pageId,  clientId,  global::System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Get management report notification count by parent id
        /// </summary>
        /// <param name="parentId">Parent Id</param>
        /// <param name="conditions">Allows you to specify a conditions query, i.e. conditions=name="Test" AND id=1</param>
        /// <param name="childConditions">accepts the same conditions language as the regular conditions parameter. The service will return any parent objects, along with any child records that match the child condition statement.</param>
        /// <param name="customFieldConditions">This parameter works like the conditions parameter, except that it only applies the conditions on custom fields for an object.</param>
        /// <param name="orderBy">Allows you to specify a field to sort the result set with. orderBy=id desc</param>
        /// <param name="fields">Specifies the fields that you wish to be returned in the query. This should be a comma separated list of field names.</param>
        /// <param name="page">Specifies which page of records to return.</param>
        /// <param name="pageSize">Determines the size each page should be paginated in. Default is 25 records per page.</param>
        /// <param name="pageId">Specifies a particular page of records to return with no regard to page. Returns page one if Id does not exist on the table.</param>
        /// <param name="clientId">Client Id</param>
        /// <returns>Management report notification count returned</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async global::System.Threading.Tasks.Task<Count> GetCompanyManagementByParentIdManagementReportNotificationsCountAsync(int parentId, string? conditions, string? childConditions, string? customFieldConditions, string? orderBy, string? fields, int? page, int? pageSize, int? pageId, string clientId, global::System.Threading.CancellationToken cancellationToken)
        {
            // The shared client is used, and the finally block never disposes it.
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // clientId is the only parameter that is required. Every filter is optional
                    // and can be null.
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");
                    else
                        request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
                
                    // GET carries no body, so no content is created.
                    request_.Method = new global::System.Net.Http.HttpMethod("GET");
                    // The count comes back in the vendor JSON media type requested here.
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));
                    
                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    // The parent id is placed in the path, for example parentId 5 gives
                    // company/management/5/managementReportNotifications/count.
                    urlBuilder_.Append("company/management/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(parentId, global::System.Globalization.CultureInfo.InvariantCulture)));
                    urlBuilder_.Append("/managementReportNotifications/count");
                    // '?' is always appended, and the trim step after the last parameter removes
                    // it when no query parameter is added.
                    urlBuilder_.Append('?');
                    // Only null skips a parameter, so an empty string is still sent as
                    // "conditions=".
                    if (conditions != null)
                    {
                        // Each pair is written as name=value& with both parts escaped. For
                        // example, conditions name="Test" becomes conditions=name%3D%22Test%22.
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("conditions")).Append('=').Append(global::System.Uri.EscapeDataString(ConvertToString(conditions, global::System.Globalization.CultureInfo.InvariantCulture))).Append('&');
                    }
                    // The same pattern repeats for each optional filter, in a fixed order that
                    // sets the order of the query string.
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
                    // A nullable int is added only when it has a value, and is formatted with the
                    // invariant culture before escaping.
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
                    // This drops the last character. Tracing conditions="id=1" and page=2:
                    // ...count?conditions=id%3D1&page=2& becomes
                    // ...count?conditions=id%3D1&page=2. With no filters, ...count? becomes
                    // ...count.
                    urlBuilder_.Length--;
                    
                    // PrepareRequest sees the finished query in the builder and may still change
                    // it before the URI is created.
                    PrepareRequest(client_, request_, urlBuilder_);
                    
                    var url_ = urlBuilder_.ToString();
                    // The path and query are turned into a relative URI that is resolved against
                    // the client's BaseAddress.
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);
                    
                    // The call returns once the headers arrive. The Count body is read afterwards
                    // by ReadObjectResponseAsync.
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        // Headers from the response and its content are merged, and content
                        // headers win on a shared name.
                        var headers_ = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }
                        
                        // This hook runs before the status is checked.
                        ProcessResponse(client_, response_);
                        
                        var status_ = (int)response_.StatusCode;
                        // Only 200 returns a count.
                        if (status_ == 200)
                        {
                            // The body is deserialized into Count. The Text from this read is used
                            // if the Object comes back null.
                            var objectResponse_ = await ReadObjectResponseAsync<Count>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                // A 200 whose body deserializes to null raises ApiException
                                // instead of returning null.
                                throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        {
                            // For an unexpected status, the text body, or null when there is no
                            // content, goes into the exception.
                            var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
                        }
                    }
                    finally
                    {
                        // The response is disposed on every path out of the try.
                        if (disposeResponse_)
                            response_.Dispose();
                    }
                }
            }
            finally
            {
                // Never true, so the shared client is left open.
                if (disposeClient_)
                    client_.Dispose();
            }
        }

        /// <summary>
        /// Passes all filters and CancellationToken.None on to the overload below.
        /// </summary>
        public virtual global::System.Threading.Tasks.Task<Count> GetCompanyManagementCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId)
        {
            return GetCompanyManagementCountAsync( conditions,  childConditions,  customFieldConditions,  orderBy,  fields,  page,  pageSize,  pageId,  clientId,  global::System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Get management count
        /// </summary>
        /// <param name="conditions">Allows you to specify a conditions query, i.e. conditions=name="Test" AND id=1</param>
        /// <param name="childConditions">accepts the same conditions language as the regular conditions parameter. The service will return any parent objects, along with any child records that match the child condition statement.</param>
        /// <param name="customFieldConditions">This parameter works like the conditions parameter, except that it only applies the conditions on custom fields for an object.</param>
        /// <param name="orderBy">Allows you to specify a field to sort the result set with. orderBy=id desc</param>
        /// <param name="fields">Specifies the fields that you wish to be returned in the query. This should be a comma separated list of field names.</param>
        /// <param name="page">Specifies which page of records to return.</param>
        /// <param name="pageSize">Determines the size each page should be paginated in. Default is 25 records per page.</param>
        /// <param name="pageId">Specifies a particular page of records to return with no regard to page. Returns page one if Id does not exist on the table.</param>
        /// <param name="clientId">Client Id</param>
        /// <returns>Company management count returned</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async global::System.Threading.Tasks.Task<Count> GetCompanyManagementCountAsync(string? conditions, string? childConditions, string? customFieldConditions, string? orderBy, string? fields, int? page, int? pageSize, int? pageId, string clientId, global::System.Threading.CancellationToken cancellationToken)
        {
            // The shared client is used, and this method never disposes it.
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // A null clientId throws before the URL is built or anything is sent.
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");
                    else
                        request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
                
                    // GET with no body. Only the Accept header shapes the reply.
                    request_.Method = new global::System.Net.Http.HttpMethod("GET");
                    // The same vendor media type as the other read calls in this class is
                    // requested.
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));
                    
                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    // This path has no parent id and counts company management records at the top
                    // level.
                    urlBuilder_.Append("company/management/count");
                    // The '?' is added up front and removed by the trim if no filter follows.
                    urlBuilder_.Append('?');
                    // Filters are checked for null one by one, and each one that is present
                    // appends name=value&.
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
                    // This removes the trailing '&', or the lone '?' when every filter is null.
                    // For example, with only pageSize=50 the result is
                    // company/management/count?pageSize=50.
                    urlBuilder_.Length--;
                    
                    // The builder reaches PrepareRequest before the URI is fixed.
                    PrepareRequest(client_, request_, urlBuilder_);
                    
                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);
                    
                    // Headers are awaited first, with the body read later.
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        // The merged headers feed both the reader and any ApiException.
                        var headers_ = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }
                        
                        // The hook is called for every status.
                        ProcessResponse(client_, response_);
                        
                        var status_ = (int)response_.StatusCode;
                        // Only 200 is handled as success.
                        if (status_ == 200)
                        {
                            // The Count is deserialized from the body.
                            var objectResponse_ = await ReadObjectResponseAsync<Count>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                // A null result throws with the raw body attached.
                                throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        {
                            // The error body text is kept for diagnostics.
                            var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
                        }
                    }
                    finally
                    {
                        // The response is released in every case.
                        if (disposeResponse_)
                            response_.Dispose();
                    }
                }
            }
            finally
            {
                // Never true, so the client is kept open.
                if (disposeClient_)
                    client_.Dispose();
            }
        }

        /// <summary>
        /// Forwards the filters and CancellationToken.None to the overload that takes a token.
        /// </summary>
        public virtual global::System.Threading.Tasks.Task<global::System.Collections.Generic.ICollection<ManagementBackup>> GetCompanyManagementBackupsAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId)
        {
            return GetCompanyManagementBackupsAsync( conditions,  childConditions,  customFieldConditions,  orderBy,  fields,  page,  pageSize,  pageId,  clientId,  global::System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Get management backups.
        /// </summary>
        /// <param name="conditions">Allows you to specify a conditions query, i.e. conditions=name="Test" AND id=1</param>
        /// <param name="childConditions">accepts the same conditions language as the regular conditions parameter. The service will return any parent objects, along with any child records that match the child condition statement.</param>
        /// <param name="customFieldConditions">This parameter works like the conditions parameter, except that it only applies the conditions on custom fields for an object.</param>
        /// <param name="orderBy">Allows you to specify a field to sort the result set with. orderBy=id desc</param>
        /// <param name="fields">Specifies the fields that you wish to be returned in the query. This should be a comma separated list of field names.</param>
        /// <param name="page">Specifies which page of records to return.</param>
        /// <param name="pageSize">Determines the size each page should be paginated in. Default is 25 records per page.</param>
        /// <param name="pageId">Specifies a particular page of records to return with no regard to page. Returns page one if Id does not exist on the table.</param>
        /// <param name="clientId">Client Id</param>
        /// <returns>Get management returned</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async global::System.Threading.Tasks.Task<global::System.Collections.Generic.ICollection<ManagementBackup>> GetCompanyManagementBackupsAsync(string? conditions, string? childConditions, string? customFieldConditions, string? orderBy, string? fields, int? page, int? pageSize, int? pageId, string clientId, global::System.Threading.CancellationToken cancellationToken)
        {
            // The shared client is used and is not disposed by this method.
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // clientId is required. A null value throws inside the using block before any
                    // send.
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");
                    else
                        request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
                
                    // A plain GET for a list, with no request body.
                    request_.Method = new global::System.Net.Http.HttpMethod("GET");
                    // The vendor JSON media type is asked for in the reply.
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));
                    
                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    // The list path has no ids. For example, with page=2 the final URL is
                    // company/managementBackups?page=2.
                    urlBuilder_.Append("company/managementBackups");
                    // The query string starts here, and the trim step later removes this '?' if no
                    // filter is set.
                    urlBuilder_.Append('?');
                    // An empty string is not null, so it is still sent as an empty value.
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
                    // Trimming the final character leaves a well-formed query, or the bare path
                    // when no parameter was added.
                    urlBuilder_.Length--;
                    
                    // PrepareRequest can still change the builder at this point.
                    PrepareRequest(client_, request_, urlBuilder_);
                    
                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);
                    
                    // ResponseHeadersRead keeps the list body on the connection until the reader
                    // consumes it.
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        // Content headers overwrite response headers that have the same name.
                        var headers_ = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }
                        
                        // The hook is called on every response, before its status is checked.
                        ProcessResponse(client_, response_);
                        
                        var status_ = (int)response_.StatusCode;
                        // Only 200 returns the collection.
                        if (status_ == 200)
                        {
                            // The body is deserialized as a collection. Only a null Object is
                            // rejected below, so a collection with no items is returned as it is.
                            var objectResponse_ = await ReadObjectResponseAsync<global::System.Collections.Generic.ICollection<ManagementBackup>>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                // A null collection on 200 raises ApiException carrying the raw
                                // text.
                                throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        {
                            // The error body is read as text, or left null when the response has
                            // no content.
                            var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
                        }
                    }
                    finally
                    {
                        // The response is disposed whether the list is returned or an exception is
                        // thrown.
                        if (disposeResponse_)
                            response_.Dispose();
                    }
                }
            }
            finally
            {
                // The flag stays false, so the shared client is never disposed here.
                if (disposeClient_)
                    client_.Dispose();
            }
        }

        /// <summary>
        /// Forwards clientId and body to the token-taking overload with CancellationToken.None, so
        /// this call cannot be cancelled.
        /// </summary>
        public virtual global::System.Threading.Tasks.Task<ManagementBackup> PostCompanyManagementBackupsAsync(string clientId, ManagementBackup body)
        {
            return PostCompanyManagementBackupsAsync( clientId,  body,  global::System.Threading.CancellationToken.None);
        }
    }
}

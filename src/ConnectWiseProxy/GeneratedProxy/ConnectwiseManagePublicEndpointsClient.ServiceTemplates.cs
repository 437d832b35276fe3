

/*
 * Wraps the HTTP endpoints under service/templates as async methods on a shared HttpClient.
 * Template delete, template generate, template info and the template-task list, create and
 * single-read operations are built here. Each method checks its arguments, adds a clientId header,
 * and builds a relative URL with path segments and optional query pairs. It lets PrepareRequest
 * see the request, sends it, and copies the response headers into a dictionary. ProcessResponse
 * then sees the response, and the status code decides between deserializing a result, returning
 * nothing, or throwing ApiException. The overloads without a CancellationToken forward to the
 * token-taking versions with CancellationToken.None.
 */
namespace ConnectWiseProxy.GeneratedProxy
{
    public partial class ConnectwiseManagePublicEndpointsClient : IConnectwiseManagePublicEndpointsClient
    {
        /// <returns>Success</returns>
        public virtual async global::System.Threading.Tasks.Task DeleteServiceTemplatesByIdAsync(int id, string clientId, global::System.Threading.CancellationToken cancellationToken)
        {
            // The class-level _httpClient is used for every call, so requests from all these
            // methods share its base address, default headers and connection pool.
            var client_ = _httpClient;
            // disposeClient_ is set to false and never changed in this method, so the outer
            // finally block leaves _httpClient open for later calls.
            var disposeClient_ = false;
            try
            {
                // The using block disposes the request message on every exit path, including the
                // ArgumentNullException thrown just below and any ApiException thrown after
                // sending.
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // The null check runs inside the using block, after the request object exists,
                    // so that object is still disposed when the exception leaves the block.
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");
                    
                    // TryAddWithoutValidation skips HttpClient's header-format checks, and its
                    // bool result is not inspected, so a value the header collection rejects adds
                    // no header and raises no error here.
                    request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));

                    // Unlike the other endpoints in this class, the delete request adds no Accept
                    // header, because no response body is read on success.
                    request_.Method = new global::System.Net.Http.HttpMethod("DELETE");

                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    urlBuilder_.Append("service/templates/");
                    // Uri.EscapeDataString percent-encodes the text that ConvertToString produces
                    // for id, so the value always ends up as a single path segment after
                    // "service/templates/".
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)));
                    // PrepareRequest is called while the URL is still a StringBuilder, before
                    // ToString, so any change it makes to the builder is carried into the final
                    // RequestUri.
                    PrepareRequest(client_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    // RelativeOrAbsolute accepts the relative path built above. A relative
                    // RequestUri is resolved by HttpClient against its BaseAddress, and SendAsync
                    // throws InvalidOperationException if the URI is still relative and no
                    // BaseAddress is set.
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    // ResponseHeadersRead makes SendAsync complete once the headers arrive and
                    // leave the body unread. Because of this the response must stay undisposed
                    // until the body has been read below.
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    // disposeResponse_ stays true on every path in this method, so the finally
                    // block always disposes the response, whether the method returns or throws.
                    var disposeResponse_ = true;
                    try
                    {
                        // Response headers are copied into a plain dictionary so they can be
                        // handed to ApiException. Content headers are copied second, so if a name
                        // appears in both sets the content header's values win through the indexer
                        // assignment.
                        var headers_ = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        // Content can be null on some responses, and checking it first keeps the
                        // copy from throwing NullReferenceException on such a response.
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        // ProcessResponse runs after the headers are captured but before the
                        // status code is looked at, so it sees every response, including the ones
                        // this method will turn into exceptions.
                        ProcessResponse(client_, response_);

                        var status_ = (int)response_.StatusCode;
                        // Only 204 counts as success for this delete. Any other code, including
                        // 200 or another 2xx, falls to the else branch and throws.
                        if (status_ == 204)
                        {
                            return;
                        }
                        else
                        {
                            // On an unexpected status the body is read as text so the caller can
                            // inspect the server's reply. For example, a 404 produces the message
                            // "The HTTP status code of the response was not expected (404)." along
                            // with that text and the headers.
                            var responseText_ = (response_.Content == null) ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
                        }
                    }
                    finally
                    {
                        // Disposing the response also disposes its content stream, which is still
                        // open because of ResponseHeadersRead.
                        if (disposeResponse_)
                            response_.Dispose();
                    }
                }
            }
            finally
            {
                // This is never true in this method, so the shared client is not disposed here.
                if (disposeClient_)
                    client_.Dispose();
            }
        }
        
        /// <param name="body">Required body</param>
        /// <returns>Success</returns>
        public virtual System.Threading.Tasks.Task<TemplateGeneratedCountsModel> PostServiceTemplatesByIdGenerateAsync(int id, string clientId, TemplateGenerate body)
        {
            // This overload forwards with CancellationToken.None, so a call made through it cannot
            // be cancelled by the caller.
            return PostServiceTemplatesByIdGenerateAsync(id, clientId, body, global::System.Threading.CancellationToken.None);
        }
        
        /// <param name="body">Required body</param>
        /// <returns>Success</returns>
        public virtual async System.Threading.Tasks.Task<TemplateGeneratedCountsModel> PostServiceTemplatesByIdGenerateAsync(int id, string clientId, TemplateGenerate body, global::System.Threading.CancellationToken cancellationToken)
        {
            // The body check runs before the client or request is touched, so a null body fails at
            // once without building any request.
            if (body == null)
                throw new global::System.ArgumentNullException("body");
            
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // clientId is checked here, after body. When both are null, the exception
                    // reports "body".
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");
                    
                    request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));

                    // The body is serialized with the class's JsonSerializerSettings, so any
                    // converters or null handling configured there decide the JSON that is sent.
                    var json_ = Newtonsoft.Json.JsonConvert.SerializeObject(body, JsonSerializerSettings);
                    var content_ = new global::System.Net.Http.StringContent(json_);
                    // StringContent sets Content-Type to text/plain with a UTF-8 charset by
                    // default. Replacing it with a parsed "application/json" drops the charset
                    // parameter, while the bytes themselves stay UTF-8.
                    content_.Headers.ContentType = global::System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                    request_.Method = new global::System.Net.Http.HttpMethod("POST");
                    // The Accept header asks for the vendor JSON media type with a version
                    // parameter. The server may use that parameter to choose the shape of the
                    // response body.
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));
                    
                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    urlBuilder_.Append("service/templates/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)));
                    // With id 42 the path built here is "service/templates/42/generate", and this
                    // endpoint appends no query string.
                    urlBuilder_.Append("/generate");
                    // The request body, method and headers are all set before PrepareRequest runs,
                    // so it sees the complete request except for RequestUri, which is assigned
                    // right after.
                    PrepareRequest(client_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    // cancellationToken is passed to SendAsync, so cancelling it stops the call
                    // while the request is sent or the headers are awaited.
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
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

                        ProcessResponse(client_, response_);

                        var status_ = (int)response_.StatusCode;
                        // This endpoint treats only 200 as success. A 201 or 204 from the server
                        // is reported through ApiException like any other unexpected code.
                        if (status_ == 200)
                        {
                            // ReadObjectResponseAsync receives the headers and the token and
                            // returns both the deserialized Object and the raw Text, which the
                            // null check below uses.
                            var objectResponse_ = await ReadObjectResponseAsync<TemplateGeneratedCountsModel>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            // A 200 whose deserialized result comes back null is still treated as
                            // an error, so callers never receive a null
                            // TemplateGeneratedCountsModel from this method.
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        {
                            // ReadAsStringAsync is called without the token, so reading the error
                            // body cannot be cancelled once the status has been seen.
                            var responseText_ = (response_.Content == null) ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
                        }
                    }
                    finally
                    {
                        // This disposal also runs after the successful return, once the object has
                        // been read from the body.
                        if (disposeResponse_)
                            response_.Dispose();
                    }
                }
            }
            finally
            {
                // This is false throughout, so _httpClient stays open after the call.
                if (disposeClient_)
                    client_.Dispose();
            }
        }
        
        /// <param name="conditions">childConditions not supported for this</param>
        /// <param name="childConditions">Not supported for this endpoint.</param>
        /// <param name="customFieldConditions">customFieldConditions not supported for this</param>
        /// <param name="orderBy">orderBy not supported for this</param>
        /// <param name="fields">fields not supported for this</param>
        /// <param name="page">Use if request is paginated and specifies the specific page to be returned</param>
        /// <param name="pageSize">Use if request is paginated sets the number of records returned on a page</param>
        /// <param name="pageId">Use instead of page if request is paginated sets the number that has been sent as the cursor</param>
        /// <returns>Success</returns>
        public virtual System.Threading.Tasks.Task<ServiceTemplateInfo> GetServiceTemplatesByIdInfoAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId)
        {
            // All ten request parameters are forwarded unchanged, with CancellationToken.None in
            // place of a caller-supplied token.
            return GetServiceTemplatesByIdInfoAsync(id, conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, global::System.Threading.CancellationToken.None);
        }
        
        /// <param name="conditions">childConditions not supported for this</param>
        /// <param name="childConditions">Not supported for this endpoint.</param>
        /// <param name="customFieldConditions">customFieldConditions not supported for this</param>
        /// <param name="orderBy">orderBy not supported for this</param>
        /// <param name="fields">fields not supported for this</param>
        /// <param name="page">Use if request is paginated and specifies the specific page to be returned</param>
        /// <param name="pageSize">Use if request is paginated sets the number of records returned on a page</param>
        /// <param name="pageId">Use instead of page if request is paginated sets the number that has been sent as the cursor</param>
        /// <returns>Success</returns>
        public virtual async System.Threading.Tasks.Task<ServiceTemplateInfo> GetServiceTemplatesByIdInfoAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, global::System.Threading.CancellationToken cancellationToken)
        {
            // Unlike the POST methods, this GET has no body and needs no body check, so clientId
            // is the only required argument.
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");
                    
                    request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));

                    // The GET request carries no content, so only the Accept header and the
                    // clientId header describe it.
                    request_.Method = new global::System.Net.Http.HttpMethod("GET");
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));
                    
                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    urlBuilder_.Append("service/templates/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)));
                    urlBuilder_.Append("/info");
                    // The '?' is always appended, even before it is known whether any query pair
                    // will follow. The Length-- below removes it again when no parameter is given.
                    urlBuilder_.Append('?');
                    // Each optional parameter is added only when it is non-null. Both name and
                    // value go through EscapeDataString, and a trailing '&' follows each pair, so
                    // the pairs always appear in this fixed order whatever order the caller thinks
                    // of them in.
                    if (conditions != null)
                    {
                        // EscapeDataString encodes the reserved characters in a filter value. For
                        // example, the text a b=c is sent as a%20b%3Dc, so spaces, '=' and '&'
                        // inside the value cannot split it into extra query pairs.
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
                    // page, pageSize and pageId are nullable ints. Only null leaves them out, so a
                    // page of 0 is still sent as "page=0".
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
                    // Dropping the last character removes either the trailing '&' of the final
                    // pair or the lone '?'. With id 5 and only page 2 the builder goes from
                    // "service/templates/5/info?page=2&" to "service/templates/5/info?page=2".
                    // With no parameters, "service/templates/5/info?" becomes
                    // "service/templates/5/info".
                    urlBuilder_.Length--;
                    
                    // PrepareRequest sees the builder after the trim, so what it receives is
                    // already a well-formed path and query.
                    PrepareRequest(client_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    // The finished string is relative, so the client's base address provides the
                    // scheme and host.
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    // Passing the token here makes cancellation apply to the send. The same token
                    // is also passed to ReadObjectResponseAsync below.
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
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

                        ProcessResponse(client_, response_);

                        var status_ = (int)response_.StatusCode;
                        // Only 200 is accepted here. Any other status, including redirects that
                        // HttpClient did not follow, ends in ApiException.
                        if (status_ == 200)
                        {
                            // The result is read as ServiceTemplateInfo from the body that
                            // ResponseHeadersRead left unread.
                            var objectResponse_ = await ReadObjectResponseAsync<ServiceTemplateInfo>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                // This throw passes objectResponse_.Text, so the exception carries
                                // whatever body text produced the null result.
                                throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        {
                            // The body is read here only when Content is present. Otherwise the
                            // exception receives null as its response text.
                            var responseText_ = (response_.Content == null) ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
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
        
        /// <param name="conditions">Available fields for conditions: description
        /// rescheduleCount createdBy includeInCalendar nonBillable parentRecordType requiresContactResponse tbdFlag task</param>
        /// <param name="childConditions">Available join conditions: noteCondition confirmedCondition activityAssignee scheduleEntries</param>
        /// <param name="customFieldConditions">customFieldConditions not supported for this</param>
        /// <param name="orderBy">orderBy not supported for this</param>
        /// <param name="fields">fields not supported for this</param>
        /// <param name="page">Use if request is paginated and specifies the specific page to be returned</param>
        /// <param name="pageSize">Use if request is paginated sets the number of records returned on a page</param>
        /// <param name="pageId">Use instead of page if request is paginated sets the number that has been sent as the cursor</param>
        /// <returns>Success</returns>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<ServiceTemplateTask>> GetServiceTemplatesByParentIdTasksAsync(int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId)
        {
            // This forwards to the token-taking version with CancellationToken.None. The result is
            // the collection type that the other overload deserializes.
            return GetServiceTemplatesByParentIdTasksAsync(parentId, conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, global::System.Threading.CancellationToken.None);
        }
        
        /// <param name="conditions">Available fields for conditions: description
        /// rescheduleCount createdBy includeInCalendar nonBillable parentRecordType requiresContactResponse tbdFlag task</param>
        /// <param name="childConditions">Available join conditions: noteCondition confirmedCondition activityAssignee scheduleEntries</param>
        /// <param name="customFieldConditions">customFieldConditions not supported for this</param>
        /// <param name="orderBy">orderBy not supported for this</param>
        /// <param name="fields">fields not supported for this</param>
        /// <param name="page">Use if request is paginated and specifies the specific page to be returned</param>
        /// <param name="pageSize">Use if request is paginated sets the number of records returned on a page</param>
        /// <param name="pageId">Use instead of page if request is paginated sets the number that has been sent as the cursor</param>
        /// <returns>Success</returns>
        public virtual async System.Threading.Tasks.Task<System.Collections.Generic.ICollection<ServiceTemplateTask>> GetServiceTemplatesByParentIdTasksAsync(int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, global::System.Threading.CancellationToken cancellationToken)
        {
            // Like the other methods, this one uses the shared client. disposeClient_ stays false,
            // so nothing here closes it.
            var client_ = _httpClient;
            var disposeClient_ = false;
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
                    urlBuilder_.Append("service/templates/");
                    // parentId fills the template segment, so the tasks listed belong to that
                    // template. With parentId 3 the path begins "service/templates/3/tasks".
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(parentId, global::System.Globalization.CultureInfo.InvariantCulture)));
                    urlBuilder_.Append("/tasks");
                    // The same '?'-then-trim scheme as the info endpoint applies, so a call with
                    // every filter null requests plain "service/templates/{parentId}/tasks".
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
                    // This removes the final '&', or the '?' when no filter was added, so the
                    // query never ends with a separator.
                    urlBuilder_.Length--;
                    
                    PrepareRequest(client_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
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

                        ProcessResponse(client_, response_);

                        var status_ = (int)response_.StatusCode;
                        // A 200 is required. An empty collection still counts as success, because
                        // only a null result is rejected below.
                        if (status_ == 200)
                        {
                            // The body is deserialized as an ICollection of ServiceTemplateTask,
                            // so the caller receives whatever concrete collection the JSON
                            // settings produce for that interface.
                            var objectResponse_ = await ReadObjectResponseAsync<System.Collections.Generic.ICollection<ServiceTemplateTask>>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                // A null collection raises ApiException rather than being
                                // returned, so callers can iterate the result without a null
                                // check.
                                throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        {
                            var responseText_ = (response_.Content == null) ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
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
        
        /// <param name="body">Required body</param>
        /// <returns>Success</returns>
        public virtual System.Threading.Tasks.Task<ServiceTemplateTask> PostServiceTemplatesByParentIdTasksAsync(int parentId, string clientId, ServiceTemplateTask body)
        {
            // The convenience overload passes CancellationToken.None, so this create call cannot
            // be cancelled.
            return PostServiceTemplatesByParentIdTasksAsync(parentId, clientId, body, global::System.Threading.CancellationToken.None);
        }
        
        /// <param name="body">Required body</param>
        /// <returns>Success</returns>
        public virtual async System.Threading.Tasks.Task<ServiceTemplateTask> PostServiceTemplatesByParentIdTasksAsync(int parentId, string clientId, ServiceTemplateTask body, global::System.Threading.CancellationToken cancellationToken)
        {
            // A null task body is rejected before any request is built, as in the generate method.
            if (body == null)
                throw new global::System.ArgumentNullException("body");
            
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");
                    
                    request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));

                    // The task object passed in is serialized as the request body. Its fields
                    // decide what the server creates under the parent template.
                    var json_ = Newtonsoft.Json.JsonConvert.SerializeObject(body, JsonSerializerSettings);
                    var content_ = new global::System.Net.Http.StringContent(json_);
                    content_.Headers.ContentType = global::System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                    // The method is set after the content. Both are in place before PrepareRequest
                    // runs.
                    request_.Method = new global::System.Net.Http.HttpMethod("POST");
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));
                    
                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    urlBuilder_.Append("service/templates/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(parentId, global::System.Globalization.CultureInfo.InvariantCulture)));
                    // No query string is built for the create call. With parentId 3 the request
                    // goes to "service/templates/3/tasks".
                    urlBuilder_.Append("/tasks");
                    // PrepareRequest sees the full POST request with its JSON content and headers
                    // before the URI is fixed.
                    PrepareRequest(client_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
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

                        ProcessResponse(client_, response_);

                        var status_ = (int)response_.StatusCode;
                        // Create succeeds only on 201. A 200 from the server is treated as
                        // unexpected and throws.
                        if (status_ == 201)
                        {
                            // The created task is read back from the 201 body, so the returned
                            // object is the server's version rather than the one that was sent.
                            var objectResponse_ = await ReadObjectResponseAsync<ServiceTemplateTask>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        {
                            // Error bodies from a failed create are read as text and attached to
                            // the ApiException together with the status and headers.
                            var responseText_ = (response_.Content == null) ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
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
        
        /// <param name="conditions">Available fields for conditions: description
        /// rescheduleCount createdBy includeInCalendar nonBillable parentRecordType requiresContactResponse tbdFlag task</param>
        /// <param name="childConditions">Available join conditions: noteCondition confirmedCondition activityAssignee scheduleEntries</param>
        /// <param name="customFieldConditions">customFieldConditions not supported for this</param>
        /// <param name="orderBy">orderBy not supported for this</param>
        /// <param name="fields">fields not supported for this</param>
        /// <param name="page">Use if request is paginated and specifies the specific page to be returned</param>
        /// <param name="pageSize">Use if request is paginated sets the number of records returned on a page</param>
        /// <param name="pageId">Use instead of page if request is paginated sets the number that has been sent as the cursor</param>
        /// <returns>Success</returns>
        public virtual System.Threading.Tasks.Task<ServiceTemplateTask> GetServiceTemplatesByParentIdTasksByIdAsync(int id, int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId)
        {
            // id and parentId are forwarded in the same order they are received, along with every
            // filter and the clientId.
            return GetServiceTemplatesByParentIdTasksByIdAsync(id, parentId, conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, global::System.Threading.CancellationToken.None);
        }
        
        /// <param name="conditions">Available fields for conditions: description
        /// rescheduleCount createdBy includeInCalendar nonBillable parentRecordType requiresContactResponse tbdFlag task</param>
        /// <param name="childConditions">Available join conditions: noteCondition confirmedCondition activityAssignee scheduleEntries</param>
        /// <param name="customFieldConditions">customFieldConditions not supported for this</param>
        /// <param name="orderBy">orderBy not supported for this</param>
        /// <param name="fields">fields not supported for this</param>
        /// <param name="page">Use if request is paginated and specifies the specific page to be returned</param>
        /// <param name="pageSize">Use if request is paginated sets the number of records returned on a page</param>
        /// <param name="pageId">Use instead of page if request is paginated sets the number that has been sent as the cursor</param>
        /// <returns>Success</returns>
        public virtual async System.Threading.Tasks.Task<ServiceTemplateTask> GetServiceTemplatesByParentIdTasksByIdAsync(int id, int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, global::System.Threading.CancellationToken cancellationToken)
        {
            var client_ = _httpClient;
            var disposeClient_ = false;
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
                    urlBuilder_.Append("service/templates/");
                    // parentId is written first, even though id is the first parameter. With id 7
                    // and parentId 3 the path becomes "service/templates/3/tasks/7".
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(parentId, global::System.Globalization.CultureInfo.InvariantCulture)));
                    urlBuilder_.Append("/tasks/");
                    // id is escaped the same way as parentId, so each one stays a single path
                    // segment.
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)));
                    // The optional filters are appended after the task id. The trailing separator
                    // is trimmed just as in the list method.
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
                    // With only fields null and pageSize 10, for example,
                    // "service/templates/3/tasks/7?pageSize=10&" becomes
                    // "service/templates/3/tasks/7?pageSize=10".
                    urlBuilder_.Length--;
                    
                    PrepareRequest(client_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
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

                        ProcessResponse(client_, response_);

                        var status_ = (int)response_.StatusCode;
                        // Only 200 returns a task. Every other code throws ApiException with the
                        // body text and headers.
                        if (status_ == 200)
                        {
                            // The single task is deserialized from the body using the same helper
                            // as the other reads.
                            var objectResponse_ = await ReadObjectResponseAsync<ServiceTemplateTask>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        {
                            // The error text is read after ProcessResponse has already run, so it
                            // reaches the caller through the exception rather than through
                            // ProcessResponse.
                            var responseText_ = (response_.Content == null) ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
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

        /// <returns>Success</returns>
        public virtual System.Threading.Tasks.Task DeleteServiceTemplatesByParentIdTasksByIdAsync(int id, int parentId, string clientId)
        {
            // Forwards with CancellationToken.None, so a delete made through this overload cannot
            // be cancelled by the caller.
            return DeleteServiceTemplatesByParentIdTasksByIdAsync(id, parentId, clientId, global::System.Threading.CancellationToken.None);
        }
    }

}

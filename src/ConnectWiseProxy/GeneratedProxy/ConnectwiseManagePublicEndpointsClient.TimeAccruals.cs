
/*
 * Sends HTTP requests for time accrual details and accrual counts, turning each reply into a typed
 * result or an ApiException. Each sending method first checks its arguments, sets a clientId
 * header and, for PUT and PATCH, a JSON body. It then builds a relative URL under time/accruals
 * from escaped path values and optional query values, passes request and builder to
 * PrepareRequest, sends through the shared _httpClient, collects headers, calls ProcessResponse,
 * then checks the status. Each method accepts exactly one status as success: 200 for reads, counts
 * and updates, 204 for delete. Overloads without a cancellation token forward to the token-taking
 * overload with CancellationToken.None.
 */
namespace ConnectWiseProxy.GeneratedProxy
{
    public partial class ConnectwiseManagePublicEndpointsClient : IConnectwiseManagePublicEndpointsClient
    {
        /// <param name="id">id</param>
        /// <param name="parentId">parentId</param>
        /// <param name="conditions">conditions</param>
        /// <param name="childConditions">childConditions</param>
        /// <param name="customFieldConditions">customFieldConditions</param>
        /// <param name="orderBy">orderBy</param>
        /// <param name="fields">fields</param>
        /// <param name="page">page</param>
        /// <param name="pageSize">pageSize</param>
        /// <param name="pageId">pageId</param>
        /// <param name="clientId">clientId</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async global::System.Threading.Tasks.Task<TimeAccrualDetail> GetTimeAccrualsByParentIdDetailsByIdAsync(int id, int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, global::System.Threading.CancellationToken cancellationToken)
        {
            // Fetches one accrual detail by reading the child id under its parent accrual, with
            // optional query refinements, and returns the deserialized TimeAccrualDetail. The
            // shared _httpClient field is used directly rather than a new client, so concurrent
            // calls share one connection pool and whatever base address or default headers it
            // carries.
            var client_ = _httpClient;
            // Stays false on every path, so the outer finally never disposes the shared client;
            // ownership of _httpClient remains with the class, and a maintainer who sets this true
            // would close the client for every later call.
            var disposeClient_ = false;
            try
            {
                // The using block disposes the request message, and with it any content attached,
                // when the method leaves, whether by return or by any of the exceptions thrown
                // inside.
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // The null check sits inside the using, after the request exists, so a missing
                    // clientId throws ArgumentNullException before anything is sent, and the
                    // just-created request is still disposed on the way out.
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");
                    
                    // TryAddWithoutValidation adds the value without the header parser rejecting
                    // unusual characters, and it reports failure by returning false rather than
                    // throwing; that return value is ignored here, so a rejected header would
                    // silently be missing from the request.
                    request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
                    
                    request_.Method = new global::System.Net.Http.HttpMethod("GET");
                    // The Accept header asks for the vendor JSON media type with a version
                    // parameter; the reply body is later parsed by ReadObjectResponseAsync, so
                    // changing this value changes which representation the server is asked to
                    // return.
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));
                    
                    // The URL is built as a relative path with no leading slash, so when it is
                    // relative it is resolved against the HttpClient base address, and that base
                    // address needs a trailing slash to keep its last segment.
                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    // compute path
                    urlBuilder_.Append("time/accruals/");
                    // Path values pass through ConvertToString with the invariant culture and then
                    // Uri.EscapeDataString, so a negative id such as -3 keeps its minus sign, and
                    // any reserved character in the rendered text is percent-encoded instead of
                    // splitting the path.
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(parentId, global::System.Globalization.CultureInfo.InvariantCulture)));
                    urlBuilder_.Append("/details/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)));
                    // The question mark is appended unconditionally; when no optional parameter is
                    // supplied it becomes the last character and is the one removed by the length
                    // decrement below.
                    urlBuilder_.Append('?');
                    // Each optional parameter is appended only when not null, as an escaped name,
                    // an equals sign, the escaped value and a trailing ampersand; for example a
                    // conditions value of a b becomes conditions=a%20b&.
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
                    // Only null leaves out page; a supplied 0 or a negative number is still sent
                    // as page=0 or page=-1, and no range check is made here.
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
                    // Dropping the final character removes either the trailing ampersand or the
                    // lone question mark. With parentId rendered as 5, id as 7 and only page set
                    // to 2, the builder holds time/accruals/5/details/7?page=2& and becomes
                    // time/accruals/5/details/7?page=2; with no optional values it goes from
                    // time/accruals/5/details/7? to time/accruals/5/details/7.
                    urlBuilder_.Length--;
                    
                    // PrepareRequest receives the client, the request and the still-mutable
                    // builder before the string is taken, so it can still change the URL or the
                    // request at this point.
                    PrepareRequest(client_, request_, urlBuilder_);
                    
                    var url_ = urlBuilder_.ToString();
                    // RelativeOrAbsolute accepts either form; a relative result needs the
                    // HttpClient to have a BaseAddress, otherwise SendAsync throws
                    // InvalidOperationException instead of sending.
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);
                    
                    // ResponseHeadersRead lets SendAsync finish once headers arrive, leaving the
                    // body unread on the connection; the response therefore has to stay alive
                    // until ReadObjectResponseAsync or ReadAsStringAsync has consumed it, which
                    // the following try and finally guarantee.
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    // Never changed after this line, so the finally below always disposes the
                    // response, on success and on every thrown ApiException alike.
                    var disposeResponse_ = true;
                    try
                    {
                        // Response headers and content headers are merged into one dictionary that
                        // is handed to ReadObjectResponseAsync and to each ApiException, so
                        // callers see both sets in one place.
                        var headers_ = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            // Content headers are copied after the response headers, so if the
                            // same key appeared in both, the content header value replaces the
                            // earlier one.
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }
                        
                        // ProcessResponse runs before the status is examined, so it sees every
                        // response, including error statuses, and it runs after the header
                        // dictionary is built.
                        ProcessResponse(client_, response_);
                        
                        var status_ = (int)response_.StatusCode;
                        // Only 200 counts as success; any other code, including other 2xx codes
                        // such as 201 or 204, falls to the else branch and becomes an
                        // ApiException.
                        if (status_ == 200)
                        {
                            // The body is read and deserialized as TimeAccrualDetail, with the
                            // collected headers passed along for use in any error it raises.
                            var objectResponse_ = await ReadObjectResponseAsync<TimeAccrualDetail>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            // A 200 reply whose body yields no object, such as a JSON null, is
                            // treated as an error; the exception carries the raw text from
                            // objectResponse_.Text so the caller can see what arrived.
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        {
                            // For an unexpected status the body is read as plain text, or left
                            // null when there is no content, and attached to the exception
                            // together with the status and headers; the cancellation token is not
                            // passed to this read.
                            var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseData_, headers_, null);
                        }
                    }
                    finally
                    {
                        // Disposing the response releases the connection that ResponseHeadersRead
                        // left holding the unread body.
                        if (disposeResponse_)
                            response_.Dispose();
                    }
                }
            }
            finally
            {
                // This branch is never taken while disposeClient_ is false, so the shared client
                // outlives every call.
                if (disposeClient_)
                    client_.Dispose();
            }
        }

        /// <param name="id">id</param>
        /// <param name="parentId">parentId</param>
        /// <param name="clientId">clientId</param>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual global::System.Threading.Tasks.Task DeleteTimeAccrualsByParentIdDetailsByIdAsync(int id, int parentId, string clientId)
        {
            // Forwards with CancellationToken.None, so this form cannot be cancelled and waits for
            // the server or the client timeout.
            return DeleteTimeAccrualsByParentIdDetailsByIdAsync(id, parentId, clientId, global::System.Threading.CancellationToken.None);
        }

        /// <param name="id">id</param>
        /// <param name="parentId">parentId</param>
        /// <param name="clientId">clientId</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async global::System.Threading.Tasks.Task DeleteTimeAccrualsByParentIdDetailsByIdAsync(int id, int parentId, string clientId, global::System.Threading.CancellationToken cancellationToken)
        {
            // Deletes one accrual detail under its parent; it returns no data, and success means
            // the server replied 204.
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");
                    
                    request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
                    
                    // No Accept header is added here, unlike the reading and updating methods,
                    // because no body is parsed on success.
                    request_.Method = new global::System.Net.Http.HttpMethod("DELETE");
                    
                    // The delete path takes no query values, so no question mark is added and no
                    // trailing character has to be trimmed; for parentId 5 and id 7 the URL is
                    // time/accruals/5/details/7.
                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    // compute path
                    urlBuilder_.Append("time/accruals/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(parentId, global::System.Globalization.CultureInfo.InvariantCulture)));
                    urlBuilder_.Append("/details/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)));
                    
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
                        // Exactly 204 is treated as success; a 200 reply, even one with a body,
                        // ends in an ApiException in the else branch.
                        if (status_ == 204)
                        {
                            return;
                        }
                        else
                        {
                            // The error body is read as text only on failure; on success the body
                            // is never read and is released when the response is disposed.
                            var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseData_, headers_, null);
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

        /// <param name="id">id</param>
        /// <param name="parentId">parentId</param>
        /// <param name="clientId">clientId</param>
        /// <param name="body">Request body.</param>
        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual global::System.Threading.Tasks.Task<TimeAccrualDetail> PutTimeAccrualsByParentIdDetailsByIdAsync(int id, int parentId, string clientId, TimeAccrualDetail body)
        {
            // Forwards the full replacement update with CancellationToken.None, so it cannot be
            // cancelled by the caller.
            return PutTimeAccrualsByParentIdDetailsByIdAsync(id, parentId, clientId, body, global::System.Threading.CancellationToken.None);
        }

        /// <param name="id">id</param>
        /// <param name="parentId">parentId</param>
        /// <param name="clientId">clientId</param>
        /// <param name="body">Request body.</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async global::System.Threading.Tasks.Task<TimeAccrualDetail> PutTimeAccrualsByParentIdDetailsByIdAsync(int id, int parentId, string clientId, TimeAccrualDetail body, global::System.Threading.CancellationToken cancellationToken)
        {
            // The body is checked before the client or request exists, so a null body throws
            // ArgumentNullException without creating anything that needs disposal; the clientId
            // check below comes later.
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
                    
                    // The whole TimeAccrualDetail is serialized with Newtonsoft.Json using the
                    // class's JsonSerializerSettings, so property naming and null handling follow
                    // those settings.
                    var json = global::Newtonsoft.Json.JsonConvert.SerializeObject(body, JsonSerializerSettings);
                    var content = new global::System.Net.Http.StringContent(json);
                    // StringContent is created with a text/plain type by default; replacing it
                    // with application/json tells the server how to read the body.
                    content.Headers.ContentType = global::System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    // Attaching the content to the request means the request's using block also
                    // disposes it.
                    request_.Content = content;
                    // PUT sends the complete object; the server's reply on 200 is deserialized
                    // into a new TimeAccrualDetail rather than the body passed in being returned.
                    request_.Method = new global::System.Net.Http.HttpMethod("PUT");
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));
                    
                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    // compute path
                    urlBuilder_.Append("time/accruals/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(parentId, global::System.Globalization.CultureInfo.InvariantCulture)));
                    urlBuilder_.Append("/details/");
                    // Update, patch and delete share the same two-segment path shape and add no
                    // query string, so only the HTTP method and body tell these calls apart.
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)));
                    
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
                        // Success for the replacement update is 200 with a non-null object in the
                        // body; any other status throws before the body is parsed.
                        if (status_ == 200)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<TimeAccrualDetail>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        {
                            var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseData_, headers_, null);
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

        /// <param name="id">id</param>
        /// <param name="parentId">parentId</param>
        /// <param name="clientId">clientId</param>
        /// <param name="body">Request body.</param>
        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual global::System.Threading.Tasks.Task<TimeAccrualDetail> PatchTimeAccrualsByParentIdDetailsByIdAsync(int id, int parentId, string clientId, System.Collections.Generic.IEnumerable<PatchOperation> body)
        {
            // Forwards the partial update with CancellationToken.None.
            return PatchTimeAccrualsByParentIdDetailsByIdAsync(id, parentId, clientId, body, global::System.Threading.CancellationToken.None);
        }

        /// <param name="id">id</param>
        /// <param name="parentId">parentId</param>
        /// <param name="clientId">clientId</param>
        /// <param name="body">Request body.</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async global::System.Threading.Tasks.Task<TimeAccrualDetail> PatchTimeAccrualsByParentIdDetailsByIdAsync(int id, int parentId, string clientId, System.Collections.Generic.IEnumerable<PatchOperation> body, global::System.Threading.CancellationToken cancellationToken)
        {
            // A null list of operations throws at once; an empty sequence is not rejected here and
            // is sent as an empty JSON array.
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
                    
                    // The operations are serialized as one JSON array in enumeration order, so the
                    // order of the sequence given is the order the server receives them; a lazily
                    // built sequence is enumerated at this point.
                    var json = global::Newtonsoft.Json.JsonConvert.SerializeObject(body, JsonSerializerSettings);
                    var content = new global::System.Net.Http.StringContent(json);
                    content.Headers.ContentType = global::System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content;
                    // PATCH applies the listed operations to the stored record, and on 200 the
                    // reply is read as the resulting TimeAccrualDetail.
                    request_.Method = new global::System.Net.Http.HttpMethod("PATCH");
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));
                    
                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    // compute path
                    urlBuilder_.Append("time/accruals/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(parentId, global::System.Globalization.CultureInfo.InvariantCulture)));
                    urlBuilder_.Append("/details/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)));
                    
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
                        if (status_ == 200)
                        {
                            // The patched record is read from the reply rather than rebuilt from
                            // the operations, so the result reflects what the server stored.
                            var objectResponse_ = await ReadObjectResponseAsync<TimeAccrualDetail>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        {
                            var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseData_, headers_, null);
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

        /// <param name="parentId">parentId</param>
        /// <param name="conditions">conditions</param>
        /// <param name="childConditions">childConditions</param>
        /// <param name="customFieldConditions">customFieldConditions</param>
        /// <param name="orderBy">orderBy</param>
        /// <param name="fields">fields</param>
        /// <param name="page">page</param>
        /// <param name="pageSize">pageSize</param>
        /// <param name="pageId">pageId</param>
        /// <param name="clientId">clientId</param>
        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual global::System.Threading.Tasks.Task<Count> GetTimeAccrualsByParentIdDetailsCountAsync(int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId)
        {
            // Forwards the count of details under one parent with CancellationToken.None.
            return GetTimeAccrualsByParentIdDetailsCountAsync(parentId, conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, global::System.Threading.CancellationToken.None);
        }

        /// <param name="parentId">parentId</param>
        /// <param name="conditions">conditions</param>
        /// <param name="childConditions">childConditions</param>
        /// <param name="customFieldConditions">customFieldConditions</param>
        /// <param name="orderBy">orderBy</param>
        /// <param name="fields">fields</param>
        /// <param name="page">page</param>
        /// <param name="pageSize">pageSize</param>
        /// <param name="pageId">pageId</param>
        /// <param name="clientId">clientId</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async global::System.Threading.Tasks.Task<Count> GetTimeAccrualsByParentIdDetailsCountAsync(int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, global::System.Threading.CancellationToken cancellationToken)
        {
            // Counts the details under one parent accrual; the same optional filters as the
            // single-record read are sent, and the reply is read as a Count object.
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
                    // compute path
                    urlBuilder_.Append("time/accruals/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(parentId, global::System.Globalization.CultureInfo.InvariantCulture)));
                    // The count endpoint is a fixed segment after details, so for parentId 5 with
                    // no filters the final URL is time/accruals/5/details/count.
                    urlBuilder_.Append("/details/count");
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
                    // Paging values are sent here only when not null, the same as in the other
                    // queries, even though the reply is a single count.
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
                    // With conditions set and all else null,
                    // time/accruals/5/details/count?conditions=x& is trimmed to
                    // time/accruals/5/details/count?conditions=x.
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
                        if (status_ == 200)
                        {
                            // The reply is deserialized as Count; a 200 carrying no object still
                            // raises ApiException through the null check below.
                            var objectResponse_ = await ReadObjectResponseAsync<Count>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        {
                            var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseData_, headers_, null);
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

        /// <param name="conditions">conditions</param>
        /// <param name="childConditions">childConditions</param>
        /// <param name="customFieldConditions">customFieldConditions</param>
        /// <param name="orderBy">orderBy</param>
        /// <param name="fields">fields</param>
        /// <param name="page">page</param>
        /// <param name="pageSize">pageSize</param>
        /// <param name="pageId">pageId</param>
        /// <param name="clientId">clientId</param>
        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual global::System.Threading.Tasks.Task<Count> GetTimeAccrualsCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId)
        {
            // Forwards the count across all accruals with CancellationToken.None.
            return GetTimeAccrualsCountAsync(conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, global::System.Threading.CancellationToken.None);
        }

        /// <param name="conditions">conditions</param>
        /// <param name="childConditions">childConditions</param>
        /// <param name="customFieldConditions">customFieldConditions</param>
        /// <param name="orderBy">orderBy</param>
        /// <param name="fields">fields</param>
        /// <param name="page">page</param>
        /// <param name="pageSize">pageSize</param>
        /// <param name="pageId">pageId</param>
        /// <param name="clientId">clientId</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async global::System.Threading.Tasks.Task<Count> GetTimeAccrualsCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, global::System.Threading.CancellationToken cancellationToken)
        {
            // Counts accruals with no parent in the path; the filters go only in the query string,
            // so without any the request is plain time/accruals/count.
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
                    // compute path
                    urlBuilder_.Append("time/accruals/count");
                    // As in the other queries, this question mark is removed again by the length
                    // decrement when no filter follows it.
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
                    // The removed character is the trailing ampersand when at least one filter was
                    // added; for example time/accruals/count?pageSize=10& becomes
                    // time/accruals/count?pageSize=10.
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
                        if (status_ == 200)
                        {
                            // Success needs both status 200 and a non-null Count; the raw body
                            // text is kept in objectResponse_.Text for the error case.
                            var objectResponse_ = await ReadObjectResponseAsync<Count>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        {
                            var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseData_, headers_, null);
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

        /// <param name="conditions">conditions</param>
        /// <param name="childConditions">childConditions</param>
        /// <param name="customFieldConditions">customFieldConditions</param>
        /// <param name="orderBy">orderBy</param>
        /// <param name="fields">fields</param>
        /// <param name="page">page</param>
        /// <param name="pageSize">pageSize</param>
        /// <param name="pageId">pageId</param>
        /// <param name="clientId">clientId</param>
        /// <returns>Success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual global::System.Threading.Tasks.Task<System.Collections.Generic.ICollection<ActivityStopwatch>> GetTimeActivitystopwatchesAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId)
        {
            // Forwards the stopwatch listing query with all its filters unchanged and
            // CancellationToken.None, so it cannot be cancelled by the caller.
            return GetTimeActivitystopwatchesAsync(conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, global::System.Threading.CancellationToken.None);
        }
    }
}

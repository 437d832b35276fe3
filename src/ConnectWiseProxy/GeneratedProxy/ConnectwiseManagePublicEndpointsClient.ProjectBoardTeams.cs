
/*
 * Sends HTTP requests for the team entries under a project board: create, fetch one, replace,
 * patch, delete, fetch an info view, and a count call. Each async method that builds a request
 * does it the same way. It checks required arguments, sets a clientId header and, where a JSON
 * body is sent or expected, the body and the vendor Accept header. It builds a relative path from
 * parentId and id and lets PrepareRequest adjust the request and URL builder. It sends through the
 * shared _httpClient and hands the response to ProcessResponse. Exactly one expected status counts
 * as success: that status is deserialized through ReadObjectResponseAsync, or simply returns for
 * delete, and any other status becomes an ApiException carrying the status, body text and merged
 * headers.
 */
namespace ConnectWiseProxy.GeneratedProxy {
    public partial class ConnectwiseManagePublicEndpointsClient : global::ConnectWiseProxy.GeneratedProxy.IConnectwiseManagePublicEndpointsClient
    {
        /// <returns>Created</returns>
        /// <exception cref="global::ConnectWiseProxy.GeneratedProxy.ApiException">A server side error occurred.</exception>
        public virtual async global::System.Threading.Tasks.Task<global::ConnectWiseProxy.GeneratedProxy.ProjectBoardTeam> PostProjectBoardsByParentIdTeamsAsync(int parentId, string clientId, global::ConnectWiseProxy.GeneratedProxy.ProjectBoardTeam body, global::System.Threading.CancellationToken cancellationToken)
        {
            // body is checked before any request object exists, so a null body throws
            // ArgumentNullException without building a request, serializing anything or touching
            // the client.
            if (body == null)
                throw new global::System.ArgumentNullException(nameof(body));
            // The client comes from the shared _httpClient field and disposeClient_ stays false,
            // so the outer finally leaves the client open for every later call made through this
            // instance.
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                // The using block disposes the request, and with it the JSON content attached
                // below, whether the send succeeds, the status check throws or the clientId check
                // throws.
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // clientId is required and travels as a request header rather than in the URL;
                    // a null value throws here, before serialization or sending.
                    // TryAddWithoutValidation adds the value without the header parser's format
                    // checks.
                    if (clientId == null)
                        throw new global::System.ArgumentNullException(nameof(clientId));
                    else
                        request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));

                    // The body is serialized with the class's shared JsonSerializerSettings, so
                    // that one settings object decides property naming, null handling and the like
                    // for every body this class sends.
                    var json_ = global::Newtonsoft.Json.JsonConvert.SerializeObject(body, JsonSerializerSettings);
                    var content_ = new global::System.Net.Http.StringContent(json_);
                    // StringContent starts out with a text/plain media type; replacing the header
                    // makes the server see application/json, and the parsed value carries no
                    // charset parameter.
                    content_.Headers.ContentType = global::System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                    request_.Method = new global::System.Net.Http.HttpMethod("POST");
                    // The Accept header asks for the vendor JSON media type with a version
                    // parameter, so the reply is requested in that media type and version rather
                    // than plain JSON.
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));
                    
                    // The path is relative, with no leading slash, and is kept in a StringBuilder
                    // so that PrepareRequest can still change it before it becomes a Uri.
                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    urlBuilder_.Append("project/boards/");
                    // parentId is converted with the invariant culture and then escaped as one
                    // path segment; if it converts to 5 the path becomes project/boards/5/teams.
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(parentId, global::System.Globalization.CultureInfo.InvariantCulture)));
                    urlBuilder_.Append("/teams");

                    // PrepareRequest runs after the method, headers, content and path are set but
                    // before RequestUri exists, so any edit it makes to the builder reaches the
                    // final URL.
                    PrepareRequest(client_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    // RelativeOrAbsolute accepts the relative path as it stands; HttpClient
                    // resolves a relative RequestUri against its BaseAddress when sending.
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    // ResponseHeadersRead makes SendAsync return as soon as the headers arrive,
                    // leaving the body unread; that is why the response is disposed in the finally
                    // below. Cancelling the token aborts the wait.
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    // disposeResponse_ is set true and not changed afterwards, so every exit from
                    // the try block, a return or a throw, disposes the response.
                    var disposeResponse_ = true;
                    try
                    {
                        // Headers are copied into a dictionary keyed by name so they can travel
                        // with an ApiException or go to ReadObjectResponseAsync independently of
                        // the response object.
                        var headers_ = global::System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                        // Content headers such as Content-Type sit in a separate collection;
                        // merging them through the indexer lets a content header overwrite a
                        // same-named response header instead of throwing as Add would.
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        // ProcessResponse sees the response before the status is examined, so it
                        // runs for successful and failed calls alike.
                        ProcessResponse(client_, response_);

                        var status_ = (int)response_.StatusCode;
                        // Only 201 counts as success for this create; any other status, even
                        // another 2xx such as 200, falls to the else branch and throws.
                        if (status_ == 201)
                        {
                            // ReadObjectResponseAsync receives the merged headers and the token
                            // and returns both the deserialized object and the text, which the
                            // exception below reports.
                            var objectResponse_ = await ReadObjectResponseAsync<global::ConnectWiseProxy.GeneratedProxy.ProjectBoardTeam>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            // A successful status whose body deserializes to null, such as the
                            // literal JSON null, is still treated as an error, so a caller never
                            // receives a null team from this method.
                            if (objectResponse_.Object == null)
                            {
                                throw new global::ConnectWiseProxy.GeneratedProxy.ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        {
                            // For an unexpected status the whole body is read as a string so it
                            // can be reported; a null Content gives a null response text rather
                            // than an exception.
                            var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            // For a 404 the message reads "The HTTP status code of the response
                            // was not expected (404)."; the exception also holds the status, body
                            // text and headers for the caller to inspect.
                            throw new global::ConnectWiseProxy.GeneratedProxy.ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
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

        /// <returns>OK</returns>
        /// <exception cref="global::ConnectWiseProxy.GeneratedProxy.ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<global::ConnectWiseProxy.GeneratedProxy.ProjectBoardTeam> GetProjectBoardsByParentIdTeamsByIdAsync(int id, int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId)
        {
            // Passes CancellationToken.None to the overload below, so a call made through this one
            // cannot be cancelled by the caller.
            return GetProjectBoardsByParentIdTeamsByIdAsync(id, parentId, conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, global::System.Threading.CancellationToken.None);
        }

        /// <returns>OK</returns>
        /// <exception cref="global::ConnectWiseProxy.GeneratedProxy.ApiException">A server side error occurred.</exception>
        public virtual async global::System.Threading.Tasks.Task<global::ConnectWiseProxy.GeneratedProxy.ProjectBoardTeam> GetProjectBoardsByParentIdTeamsByIdAsync(int id, int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, global::System.Threading.CancellationToken cancellationToken)
        {
            // There is no body to check for a read, so the first argument failure possible here is
            // the clientId check inside the using block.
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    if (clientId == null)
                        throw new global::System.ArgumentNullException(nameof(clientId));
                    else
                        request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));

                    // GET carries no content; only the method, the clientId header and the Accept
                    // header are set on the request.
                    request_.Method = new global::System.Net.Http.HttpMethod("GET");
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));
                    
                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    urlBuilder_.Append("project/boards/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(parentId, global::System.Globalization.CultureInfo.InvariantCulture)));
                    // The id follows as its own escaped segment; if the ids convert to 5 and 7 the
                    // path reads project/boards/5/teams/7. Escaping each segment on its own keeps
                    // a converted value from adding path separators.
                    urlBuilder_.Append("/teams/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)));
                    // The '?' is always appended; each non-null query parameter then adds
                    // name=value&, so exactly one trailing character is left for the trim below.
                    urlBuilder_.Append('?');
                    // Each filter is sent only when non-null; an empty string is not null, so it
                    // still produces a parameter such as conditions= with an empty value.
                    if (conditions != null)
                    {
                        // Name and value are both escaped, so spaces, quotes, '=' and '&' inside a
                        // condition text are percent-encoded and cannot split or break the query
                        // string.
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
                    // The nullable paging values are left out entirely when null, and are
                    // converted with the invariant culture when present.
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
                    // Removing one character drops either the last '&' or, when every parameter
                    // was null, the lone '?'. If conditions is "a b" and page converts to 2, the
                    // builder holds ...teams/7?conditions=a%20b&page=2& and ends as
                    // ...teams/7?conditions=a%20b&page=2; with nothing set, ...teams/7? becomes
                    // ...teams/7.
                    urlBuilder_.Length--;

                    // PrepareRequest sees the already trimmed builder, so anything it appends
                    // comes after the last parameter added here, with no stray separator in
                    // between.
                    PrepareRequest(client_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    // ConfigureAwait(false) lets the rest of the method continue without returning
                    // to the caller's synchronization context.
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
                        // A read treats only 200 as success; a 204 or any other status that
                        // reaches this point throws an ApiException.
                        if (status_ == 200)
                        {
                            // The reply is read as a single ProjectBoardTeam even though paging
                            // and filter parameters may be sent; how they affect this call is up
                            // to the server.
                            var objectResponse_ = await ReadObjectResponseAsync<global::ConnectWiseProxy.GeneratedProxy.ProjectBoardTeam>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new global::ConnectWiseProxy.GeneratedProxy.ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        {
                            // Reading the body as text here happens only on the failure path; the
                            // success path hands the body to ReadObjectResponseAsync instead.
                            var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new global::ConnectWiseProxy.GeneratedProxy.ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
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

        /// <returns>No content</returns>
        /// <exception cref="global::ConnectWiseProxy.GeneratedProxy.ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task DeleteProjectBoardsByParentIdTeamsByIdAsync(int id, int parentId, string clientId)
        {
            // Passes CancellationToken.None, so this form of delete cannot be cancelled by the
            // caller.
            return DeleteProjectBoardsByParentIdTeamsByIdAsync(id, parentId, clientId, global::System.Threading.CancellationToken.None);
        }

        /// <returns>No content</returns>
        /// <exception cref="global::ConnectWiseProxy.GeneratedProxy.ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task DeleteProjectBoardsByParentIdTeamsByIdAsync(int id, int parentId, string clientId, global::System.Threading.CancellationToken cancellationToken)
        {
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // A delete needs only the ids and clientId; a null clientId still throws
                    // before anything is sent.
                    if (clientId == null)
                        throw new global::System.ArgumentNullException(nameof(clientId));
                    else
                        request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));

                    // DELETE sends no body and sets no Accept header, since nothing is
                    // deserialized from its reply.
                    request_.Method = new global::System.Net.Http.HttpMethod("DELETE");
                    
                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    urlBuilder_.Append("project/boards/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(parentId, global::System.Globalization.CultureInfo.InvariantCulture)));
                    urlBuilder_.Append("/teams/");
                    // Same path as the single-item read but with no query string, so no '?' is
                    // appended and no trim is needed.
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)));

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
                        // Success is exactly 204; the method returns without reading the body and
                        // the finally still disposes the response. A 200 reply, with or without a
                        // body, throws.
                        if (status_ == 204)
                        {
                            return;
                        }
                        else
                        {
                            // On failure the body text is still read and attached, so a refusal
                            // from the server reaches the caller through ApiException.
                            var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new global::ConnectWiseProxy.GeneratedProxy.ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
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

        /// <returns>OK</returns>
        /// <exception cref="global::ConnectWiseProxy.GeneratedProxy.ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<global::ConnectWiseProxy.GeneratedProxy.ProjectBoardTeam> PutProjectBoardsByParentIdTeamsByIdAsync(int id, int parentId, string clientId, global::ConnectWiseProxy.GeneratedProxy.ProjectBoardTeam body)
        {
            // Passes CancellationToken.None to the overload that does the work.
            return PutProjectBoardsByParentIdTeamsByIdAsync(id, parentId, clientId, body, global::System.Threading.CancellationToken.None);
        }

        /// <returns>OK</returns>
        /// <exception cref="global::ConnectWiseProxy.GeneratedProxy.ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<global::ConnectWiseProxy.GeneratedProxy.ProjectBoardTeam> PutProjectBoardsByParentIdTeamsByIdAsync(int id, int parentId, string clientId, global::ConnectWiseProxy.GeneratedProxy.ProjectBoardTeam body, global::System.Threading.CancellationToken cancellationToken)
        {
            // A replace needs a full ProjectBoardTeam; a null body throws before the request or
            // its content is created.
            if (body == null)
                throw new global::System.ArgumentNullException(nameof(body));
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    if (clientId == null)
                        throw new global::System.ArgumentNullException(nameof(clientId));
                    else
                        request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));

                    // The whole object is serialized and sent as the new state of the team with
                    // this id; compare the patch call below, which sends only a list of
                    // operations.
                    var json_ = global::Newtonsoft.Json.JsonConvert.SerializeObject(body, JsonSerializerSettings);
                    var content_ = new global::System.Net.Http.StringContent(json_);
                    content_.Headers.ContentType = global::System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                    // PUT goes to the same path as the read and delete calls,
                    // project/boards/{parentId}/teams/{id}, only the method and body differ.
                    request_.Method = new global::System.Net.Http.HttpMethod("PUT");
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));
                    
                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    urlBuilder_.Append("project/boards/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(parentId, global::System.Globalization.CultureInfo.InvariantCulture)));
                    urlBuilder_.Append("/teams/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)));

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
                        // Replace succeeds only on 200, and the updated team is read back from the
                        // reply body; a 204 reply throws even though nothing went wrong on the
                        // wire.
                        if (status_ == 200)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<global::ConnectWiseProxy.GeneratedProxy.ProjectBoardTeam>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new global::ConnectWiseProxy.GeneratedProxy.ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        {
                            var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new global::ConnectWiseProxy.GeneratedProxy.ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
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

        /// <returns>OK</returns>
        /// <exception cref="global::ConnectWiseProxy.GeneratedProxy.ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<global::ConnectWiseProxy.GeneratedProxy.ProjectBoardTeam> PatchProjectBoardsByParentIdTeamsByIdAsync(int id, int parentId, string clientId, System.Collections.Generic.IEnumerable<global::ConnectWiseProxy.GeneratedProxy.PatchOperation> body)
        {
            // Passes CancellationToken.None; the operations sequence is handed over unchanged.
            return PatchProjectBoardsByParentIdTeamsByIdAsync(id, parentId, clientId, body, global::System.Threading.CancellationToken.None);
        }

        /// <returns>OK</returns>
        /// <exception cref="global::ConnectWiseProxy.GeneratedProxy.ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<global::ConnectWiseProxy.GeneratedProxy.ProjectBoardTeam> PatchProjectBoardsByParentIdTeamsByIdAsync(int id, int parentId, string clientId, System.Collections.Generic.IEnumerable<global::ConnectWiseProxy.GeneratedProxy.PatchOperation> body, global::System.Threading.CancellationToken cancellationToken)
        {
            // body is a sequence of patch operations; null throws, but an empty sequence passes
            // this check and is sent as the JSON array [].
            if (body == null)
                throw new global::System.ArgumentNullException(nameof(body));
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    if (clientId == null)
                        throw new global::System.ArgumentNullException(nameof(clientId));
                    else
                        request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));

                    // Newtonsoft.Json writes the IEnumerable as a JSON array, enumerating it once
                    // here, so a lazily built sequence is evaluated at this point, still inside
                    // the using block.
                    var json_ = global::Newtonsoft.Json.JsonConvert.SerializeObject(body, JsonSerializerSettings);
                    var content_ = new global::System.Net.Http.StringContent(json_);
                    content_.Headers.ContentType = global::System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                    // PATCH is created from its method name string, the same way as the other
                    // verbs in this class.
                    request_.Method = new global::System.Net.Http.HttpMethod("PATCH");
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));
                    
                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    urlBuilder_.Append("project/boards/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(parentId, global::System.Globalization.CultureInfo.InvariantCulture)));
                    urlBuilder_.Append("/teams/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)));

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
                        // Like replace, patch expects 200 and returns the team as the server
                        // reports it after applying the operations.
                        if (status_ == 200)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<global::ConnectWiseProxy.GeneratedProxy.ProjectBoardTeam>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new global::ConnectWiseProxy.GeneratedProxy.ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        {
                            var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new global::ConnectWiseProxy.GeneratedProxy.ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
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

        /// <returns>OK</returns>
        /// <exception cref="global::ConnectWiseProxy.GeneratedProxy.ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<global::ConnectWiseProxy.GeneratedProxy.ProjectBoardTeamInfo> GetProjectBoardsByParentIdTeamsByIdInfoAsync(int id, int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId)
        {
            // Passes CancellationToken.None with every filter and paging argument unchanged.
            return GetProjectBoardsByParentIdTeamsByIdInfoAsync(id, parentId, conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, global::System.Threading.CancellationToken.None);
        }

        /// <returns>OK</returns>
        /// <exception cref="global::ConnectWiseProxy.GeneratedProxy.ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<global::ConnectWiseProxy.GeneratedProxy.ProjectBoardTeamInfo> GetProjectBoardsByParentIdTeamsByIdInfoAsync(int id, int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, global::System.Threading.CancellationToken cancellationToken)
        {
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // The info call takes the same arguments as the single-item read and fails the
                    // same way on a null clientId.
                    if (clientId == null)
                        throw new global::System.ArgumentNullException(nameof(clientId));
                    else
                        request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));

                    request_.Method = new global::System.Net.Http.HttpMethod("GET");
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));
                    
                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    urlBuilder_.Append("project/boards/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(parentId, global::System.Globalization.CultureInfo.InvariantCulture)));
                    urlBuilder_.Append("/teams/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)));
                    // The info view adds an /info segment after the id, so with ids converting to
                    // 5 and 7 the path is project/boards/5/teams/7/info before the query string.
                    urlBuilder_.Append("/info");
                    // The query string is built exactly as in the single-item read: '?', then
                    // name=value& for each non-null argument, then a one-character trim.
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
                    // Trims the trailing '&', or the bare '?' when no filter or paging value was
                    // given, so the URL never ends in a separator.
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
                            // The reply is deserialized into ProjectBoardTeamInfo rather than
                            // ProjectBoardTeam; the null check that follows applies in the same
                            // way.
                            var objectResponse_ = await ReadObjectResponseAsync<global::ConnectWiseProxy.GeneratedProxy.ProjectBoardTeamInfo>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new global::ConnectWiseProxy.GeneratedProxy.ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        {
                            var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            // As elsewhere, the status code is embedded in the message and the
                            // body text and headers travel with the exception.
                            throw new global::ConnectWiseProxy.GeneratedProxy.ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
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

        /// <returns>OK</returns>
        /// <exception cref="global::ConnectWiseProxy.GeneratedProxy.ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<global::ConnectWiseProxy.GeneratedProxy.Count> GetProjectBoardsByParentIdTeamsByIdInfoCountAsync(int id, int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId)
        {
            // Forwards every argument to the overload that takes a CancellationToken, passing
            // None, and returns its Count result unchanged.
            return GetProjectBoardsByParentIdTeamsByIdInfoCountAsync(id, parentId, conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, global::System.Threading.CancellationToken.None);
        }

    }
}

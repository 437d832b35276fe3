/*
 * Wraps REST calls for sales teams, their members, holiday lists with their holidays, and service
 * priorities behind typed async methods on a partial client class that shares one HttpClient field
 * and one set of JSON serializer settings. Overloads without a CancellationToken forward to the
 * full overload with CancellationToken.None. The full overloads check their arguments, set the
 * clientId and Accept headers, and build a relative URL from escaped path segments plus any
 * non-null query values. They hand the request to PrepareRequest before the URL is fixed, send it,
 * collect the response headers and call ProcessResponse. They then return the deserialized body
 * for status 200 or throw ApiException for anything else.
 */
namespace ConnectWiseProxy.GeneratedProxy
{
    using System = global::System;

    public partial class ConnectwiseManagePublicEndpointsClient : IConnectwiseManagePublicEndpointsClient
    {
        /// <summary>
        /// Sends a JSON array of patch operations as a PATCH to one member of one sales team and
        /// returns the updated member from a 200 reply. The team id goes into the path before the
        /// member id, so swapping parentId and id addresses a different record without any error
        /// from this code. Because the method is async, the ArgumentNullExceptions below reach the
        /// caller through the faulted task rather than at call time.
        /// </summary>
        public virtual async global::System.Threading.Tasks.Task<SalesTeamMember> PatchSalesSalesTeamsByParentIdMembersByIdAsync(int id, int parentId, string clientId, global::System.Collections.Generic.IEnumerable<PatchOperation> body, global::System.Threading.CancellationToken cancellationToken)
        {
            // body is checked before any request object exists, so a null body fails without
            // touching the network; an empty sequence is allowed and is still serialized and sent.
            if (body == null)
                throw new global::System.ArgumentNullException("body");

            // The class-wide HttpClient sends the request; per-call headers go on the request
            // message rather than on the shared client, so concurrent calls do not see each
            // other's clientId.
            var client_ = _httpClient;
            var disposeClient_ = false;
            try {
                // The using block disposes the request, including its content, whether the send
                // succeeds, fails or is cancelled, and also when the clientId check below throws.
                using (var request_ = new global::System.Net.Http.HttpRequestMessage()) {

                    // clientId is required and null throws; any non-null value is added without
                    // header validation, so characters the header parser would reject are not
                    // caught here.
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");
                    else
                        request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
                    // The whole operation list is serialized to one string up front with the
                    // class's shared Newtonsoft settings, so the request body is fully in memory
                    // before sending.
                    var content_ = new global::System.Net.Http.StringContent(global::Newtonsoft.Json.JsonConvert.SerializeObject(body, JsonSerializerSettings));
                    // StringContent labels itself text/plain by default; replacing the
                    // Content-Type with application/json lets the server parse the body as JSON,
                    // while the bytes keep StringContent's default UTF-8 encoding.
                    content_.Headers.ContentType = global::System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                    // The verb is built from its name string, giving PATCH for this request.
                    request_.Method = new global::System.Net.Http.HttpMethod("PATCH");
                    // The Accept header asks for the vendor JSON media type with a version
                    // parameter; every request method here sends the same value, so changing it in
                    // one place alone would make that endpoint differ from the others.
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));


                    // The URL is built relative, without a leading slash, so it resolves against
                    // the HttpClient's BaseAddress; for parentId 7 and id 42 it becomes
                    // sales/salesTeams/7/members/42.
                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    urlBuilder_.Append("sales/salesTeams/");
                    // Each id is turned to text with the invariant culture and then escaped, so
                    // whatever text the conversion yields stays inside one path segment and cannot
                    // add slashes or a query string.
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(parentId, global::System.Globalization.CultureInfo.InvariantCulture)));
                    urlBuilder_.Append("/members/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)));

                    // PrepareRequest receives the builder before ToString is called, so any change
                    // it makes to the URL text is part of the final address; it also gets the
                    // client and the request.
                    PrepareRequest(client_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    // RelativeOrAbsolute accepts the relative path built above; HttpClient then
                    // combines it with its BaseAddress, and a client without one rejects a
                    // relative address at send time.
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);
                    // ResponseHeadersRead makes SendAsync return once headers arrive, leaving the
                    // body to be streamed later, which is why the response must stay open until
                    // the body has been read below. Cancellation during the send surfaces as an
                    // exception from this await.
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    // The try/finally releases the response and its connection on every exit path,
                    // including both ApiException throws and a successful return.
                    try {
                        // Response headers and content headers are merged into one dictionary for
                        // ApiException and the reader; content headers are copied second, so on a
                        // repeated key their value replaces the earlier one.
                        var headers_ = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        // Content or its header collection may be null, in which case only the
                        // response headers are collected.
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        // ProcessResponse runs before the status is inspected, so it sees every
                        // response, error ones included, while the body is still unread.
                        ProcessResponse(client_, response_);

                        // The enum is cast to int so the comparison and the exception carry the
                        // raw numeric code, including values HttpStatusCode does not name.
                        var status_ = (int)response_.StatusCode;
                        // Only 200 counts as success; 201, 204 or any other code, even in the 2xx
                        // range, goes to the error branch.
                        if (status_ == 200)
                        {
                            // ReadObjectResponseAsync yields both the deserialized Object and the
                            // raw Text, and the Text is what ends up in the exception if the
                            // object is missing.
                            var objectResponse_ = await ReadObjectResponseAsync<SalesTeamMember>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            // A 200 reply that yields no object is treated as a failure rather
                            // than handed back as null, so callers can rely on a non-null result.
                            if (objectResponse_.Object == null)
                            {
                                // The raw Text is kept in the exception so the unexpected body can
                                // still be inspected after the response is disposed.
                                throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        {
                            // The error body is read as plain text so the exception carries
                            // whatever the server sent; with no content the text is null.
                            var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            // The status goes into the message and is also passed separately, with
                            // the raw text and merged headers, so callers can branch on the number
                            // without parsing text; a 404 gives the message ending "(404).".
                            throw new ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
                        }
                    }
                    finally {
                        // Disposing here also runs after the error branch has thrown, so the
                        // exception keeps the text already read but not the live response.
                        response_.Dispose();
                    }
                }
            }
            finally {
                // disposeClient_ stays false in this method, so the shared client is not disposed
                // here and remains usable for the next call.
                if (disposeClient_)
                    client_.Dispose();
            }
        }

        /// <summary>
        /// Convenience overload that counts a sales team's members with CancellationToken.None, so
        /// the caller has no way to cancel the request once it starts.
        /// </summary>
        public virtual global::System.Threading.Tasks.Task<Count> GetSalesSalesTeamsByParentIdMembersCountAsync(int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId)
        {
            return GetSalesSalesTeamsByParentIdMembersCountAsync(parentId, conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, global::System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Asks how many members of sales team parentId match the optional filters and returns the
        /// Count from a 200 reply. A null filter or paging argument leaves its parameter out of the
        /// URL entirely, while clientId remains required.
        /// </summary>
        public virtual async global::System.Threading.Tasks.Task<Count> GetSalesSalesTeamsByParentIdMembersCountAsync(int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, global::System.Threading.CancellationToken cancellationToken)
        {
            var client_ = _httpClient;
            var disposeClient_ = false;
            try {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage()) {

                    // With no request body here, clientId is the only argument that can fail
                    // validation before sending.
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");
                    else
                        request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
                    request_.Method = new global::System.Net.Http.HttpMethod("GET");
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));


                    // For parentId 7 the path reaches sales/salesTeams/7/members/count before any
                    // query text.
                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    urlBuilder_.Append("sales/salesTeams/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(parentId, global::System.Globalization.CultureInfo.InvariantCulture)));
                    urlBuilder_.Append("/members/count");
                    // The '?' is appended even when no query parameter follows; the length trim
                    // after the last parameter removes it again in that case.
                    urlBuilder_.Append('?');
                    // Parameters are appended in a fixed order, each as name=value followed by
                    // '&', so the text always ends with exactly one separator character that must
                    // be dropped.
                    if (conditions != null)
                    {
                        // Name and value are both escaped with Uri.EscapeDataString, so a
                        // condition containing spaces, quotes or an ampersand is sent
                        // percent-encoded and cannot split into extra parameters.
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
                    // Paging values are nullable ints: only null omits them, so an explicit 0 is
                    // still sent as page=0.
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
                    // Drops the last character, either the trailing '&' or the lone '?'; with only
                    // conditions set to x, sales/salesTeams/7/members/count?conditions=x& becomes
                    // ...?conditions=x, and with nothing set ...count? becomes ...count.
                    urlBuilder_.Length--;

                    // Same order as the PATCH method: the hook gets the builder first, and the
                    // string is produced only afterwards.
                    PrepareRequest(client_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);
                    // Passing the caller's token lets cancellation abort the send; the same token
                    // is handed to the body reader below.
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    try {
                        var headers_ = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        // ProcessResponse sees the response before the 200 check here too.
                        ProcessResponse(client_, response_);

                        var status_ = (int)response_.StatusCode;
                        // A 200 with a Count body is the only success path; other statuses raise
                        // ApiException with the body text.
                        if (status_ == 200)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Count>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            // A missing Count is not replaced by a default of zero; it raises
                            // ApiException, so a returned Count is never null.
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
                    finally {
                        // Released on every path, as in the PATCH method.
                        response_.Dispose();
                    }
                }
            }
            finally {
                // The shared client survives, since the flag stays false.
                if (disposeClient_)
                    client_.Dispose();
            }
        }

        /// <summary>
        /// Forwards to the token-taking overload with CancellationToken.None to count sales teams.
        /// </summary>
        public virtual global::System.Threading.Tasks.Task<Count> GetSalesSalesTeamsCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId)
        {
            return GetSalesSalesTeamsCountAsync(conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, global::System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Counts sales teams across the whole collection rather than under one parent, so no id
        /// appears in the path; query building and response handling match the member count.
        /// </summary>
        public virtual async global::System.Threading.Tasks.Task<Count> GetSalesSalesTeamsCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, global::System.Threading.CancellationToken cancellationToken)
        {
            var client_ = _httpClient;
            var disposeClient_ = false;
            try {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage()) {

                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");
                    else
                        request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
                    request_.Method = new global::System.Net.Http.HttpMethod("GET");
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));


                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    // No parent segment: the path is the fixed text sales/salesTeams/count.
                    urlBuilder_.Append("sales/salesTeams/count");
                    // The '?' goes in unconditionally and is removed by the length trim when no
                    // parameter follows.
                    urlBuilder_.Append('?');
                    // Null filters are skipped rather than sent empty, so passing null and leaving
                    // a filter out have the same effect on the URL.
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
                    // No check ties page, pageSize and pageId together; any mix of set and unset
                    // values is passed through as given.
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
                    // With conditions a and page 2, the text
                    // sales/salesTeams/count?conditions=a&page=2& loses its final '&' here.
                    urlBuilder_.Length--;

                    // The builder goes to PrepareRequest before the URL is frozen, so edits made
                    // there are included.
                    PrepareRequest(client_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    try {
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
                        // Count is returned only for status 200, as in the other count calls.
                        if (status_ == 200)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Count>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        {
                            var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            // Any other status, including a redirect the handler did not follow,
                            // raises ApiException with the body text and merged headers.
                            throw new ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
                        }
                    }
                    finally {
                        response_.Dispose();
                    }
                }
            }
            finally {
                // Leaves the shared HttpClient open for reuse.
                if (disposeClient_)
                    client_.Dispose();
            }
        }

        /// <summary>
        /// Shortcut without a cancellation token for counting holiday entries under one holiday
        /// list.
        /// </summary>
        public virtual global::System.Threading.Tasks.Task<Count> GetSalesScheduleHolidaylistsByParentIdHolidaysInfoCountAsync(int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId)
        {
            return GetSalesScheduleHolidaylistsByParentIdHolidaysInfoCountAsync(parentId, conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, global::System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Counts holiday info records belonging to holiday list parentId, with the same optional
        /// filters and paging arguments as the sales team counts and the same 200-or-ApiException
        /// handling.
        /// </summary>
        public virtual async global::System.Threading.Tasks.Task<Count> GetSalesScheduleHolidaylistsByParentIdHolidaysInfoCountAsync(int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, global::System.Threading.CancellationToken cancellationToken)
        {
            var client_ = _httpClient;
            var disposeClient_ = false;
            try {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage()) {

                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");
                    else
                        request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
                    request_.Method = new global::System.Net.Http.HttpMethod("GET");
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));


                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    // The holiday list id is escaped into its own segment between holidaylists and
                    // holidays.
                    urlBuilder_.Append("sales/schedule/holidaylists/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(parentId, global::System.Globalization.CultureInfo.InvariantCulture)));
                    // For parentId 3 the path becomes
                    // sales/schedule/holidaylists/3/holidays/info/count.
                    urlBuilder_.Append("/holidays/info/count");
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
                    // With orderBy name and fields id set, the text ends orderBy=name&fields=id&
                    // and loses only the last '&'.
                    urlBuilder_.Length--;

                    PrepareRequest(client_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);
                    // Awaits the headers only; the Count body is read later while the response is
                    // still open.
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    try {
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
                        // Branches on the integer status; 200 returns the Count and anything else
                        // throws.
                        if (status_ == 200)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Count>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        {
                            var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            // The error body is read in full as text before the exception is
                            // thrown and the response disposed.
                            throw new ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
                        }
                    }
                    finally {
                        response_.Dispose();
                    }
                }
            }
            finally {
                if (disposeClient_)
                    client_.Dispose();
            }
        }

        /// <summary>
        /// Shortcut with CancellationToken.None for counting holiday list info records.
        /// </summary>
        public virtual global::System.Threading.Tasks.Task<Count> GetSalesScheduleHolidaylistsInfoCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId)
        {
            return GetSalesScheduleHolidaylistsInfoCountAsync(conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, global::System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Counts holiday list info records across all lists, with no parent id in the path, using
        /// the same query, header and response handling as the other count calls.
        /// </summary>
        public virtual async global::System.Threading.Tasks.Task<Count> GetSalesScheduleHolidaylistsInfoCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, global::System.Threading.CancellationToken cancellationToken)
        {
            var client_ = _httpClient;
            var disposeClient_ = false;
            try {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage()) {

                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");
                    else
                        request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
                    request_.Method = new global::System.Net.Http.HttpMethod("GET");
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));


                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    // A fixed path, sales/schedule/holidaylists/info/count, followed by the
                    // optional query.
                    urlBuilder_.Append("sales/schedule/holidaylists/info/count");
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
                    // With every optional argument null, the URL is exactly
                    // sales/schedule/holidaylists/info/count once the lone '?' is removed.
                    urlBuilder_.Length--;

                    PrepareRequest(client_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    try {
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
                        // Status 200 is again the single success code.
                        if (status_ == 200)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Count>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        {
                            var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            // Raised for any other status, after the body text has been captured.
                            throw new ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
                        }
                    }
                    finally {
                        response_.Dispose();
                    }
                }
            }
            finally {
                if (disposeClient_)
                    client_.Dispose();
            }
        }

        /// <summary>
        /// Counts service priority info records without a cancellation token by forwarding every
        /// argument to the token-taking overload with CancellationToken.None.
        /// </summary>
        public virtual global::System.Threading.Tasks.Task<Count> GetSalesServicePriorityInfoCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId)
        {
            return GetSalesServicePriorityInfoCountAsync(conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, global::System.Threading.CancellationToken.None);
        }
    }
}

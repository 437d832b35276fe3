
/*
 * Sends HTTP requests for menu entries under the relative path system/menuentries/{id}. The calls
 * cover reading an entry, deleting it, replacing it with PUT, updating it with PATCH from a
 * sequence of PatchOperation values, reading and posting its image, and a location lookup by
 * parent id. Each async method with a token checks required arguments, puts clientId in a request
 * header and builds the URL in a StringBuilder with escaped path and query values. It then passes
 * the builder and request to PrepareRequest, sends through the shared _httpClient, merges response
 * and content headers into one dictionary and calls ProcessResponse. It accepts exactly one status
 * code as success and throws ApiException for any other. Overloads without a CancellationToken
 * forward CancellationToken.None, and the response is disposed on every path while the shared
 * client is left open.
 */
namespace ConnectWiseProxy.GeneratedProxy {
    public partial class ConnectwiseManagePublicEndpointsClient : IConnectwiseManagePublicEndpointsClient {
        /// <summary>
        /// Fetches one menu entry by id and returns it only when the status is exactly 200. Each
        /// filter and paging argument is added to the query only when it is non-null, so leaving an
        /// argument null omits its key from the URL entirely.
        /// </summary>
        public virtual async global::System.Threading.Tasks.Task<MenuEntry> GetSystemMenuentriesByIdAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, global::System.Threading.CancellationToken cancellationToken) {
            // The instance's shared HttpClient is used, and disposeClient_ is never set to true,
            // so the outer finally never disposes it; per-call state lives only in the request and
            // response objects.
            var client_ = _httpClient;
            var disposeClient_ = false;
            try {
                // The using block disposes the request, and with it any content attached to it,
                // once the response has been handled or an exception leaves the block.
                using (var request_ = new global::System.Net.Http.HttpRequestMessage()) {
                    // clientId is checked inside the using, after the request object exists but
                    // before anything is sent, so a null throws ArgumentNullException with no
                    // network traffic.
                    if (clientId == null) {
                        throw new System.ArgumentNullException("clientId");
                    }

                    // TryAddWithoutValidation skips header format checks and its bool result is
                    // ignored, so a value the header collection refuses is dropped without an
                    // error.
                    request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
                    request_.Method = new global::System.Net.Http.HttpMethod("GET");
                    // Only the GET, PUT and PATCH entry calls set this Accept media type; the
                    // DELETE call and both image calls send no Accept header.
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));

                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    // The path has no leading scheme or host, so it is resolved against the
                    // HttpClient's BaseAddress when the request is sent.
                    urlBuilder_.Append("system/menuentries/");
                    // The id is escaped as a path segment, and a '?' is always appended even when
                    // no query parameter follows; the trim before PrepareRequest deals with that.
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture))).Append("?");
                    // Each name and value is escaped separately with Uri.EscapeDataString and
                    // every pair ends with '&'; for example conditions set to id < 5 becomes
                    // conditions=id%20%3C%205&.
                    if (conditions != null) {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("conditions")).Append("=").Append(global::System.Uri.EscapeDataString(ConvertToString(conditions, global::System.Globalization.CultureInfo.InvariantCulture))).Append("&");
                    }
                    if (childConditions != null) {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("childConditions")).Append("=").Append(global::System.Uri.EscapeDataString(ConvertToString(childConditions, global::System.Globalization.CultureInfo.InvariantCulture))).Append("&");
                    }
                    if (customFieldConditions != null) {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("customFieldConditions")).Append("=").Append(global::System.Uri.EscapeDataString(ConvertToString(customFieldConditions, global::System.Globalization.CultureInfo.InvariantCulture))).Append("&");
                    }
                    if (orderBy != null) {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("orderBy")).Append("=").Append(global::System.Uri.EscapeDataString(ConvertToString(orderBy, global::System.Globalization.CultureInfo.InvariantCulture))).Append("&");
                    }
                    if (fields != null) {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("fields")).Append("=").Append(global::System.Uri.EscapeDataString(ConvertToString(fields, global::System.Globalization.CultureInfo.InvariantCulture))).Append("&");
                    }
                    // For the nullable ints only null is skipped, so page 0 is still sent as a
                    // page parameter; every value is converted with the invariant culture so the
                    // text does not follow the current thread's culture.
                    if (page != null) {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("page")).Append("=").Append(global::System.Uri.EscapeDataString(ConvertToString(page, global::System.Globalization.CultureInfo.InvariantCulture))).Append("&");
                    }
                    if (pageSize != null) {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("pageSize")).Append("=").Append(global::System.Uri.EscapeDataString(ConvertToString(pageSize, global::System.Globalization.CultureInfo.InvariantCulture))).Append("&");
                    }
                    if (pageId != null) {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("pageId")).Append("=").Append(global::System.Uri.EscapeDataString(ConvertToString(pageId, global::System.Globalization.CultureInfo.InvariantCulture))).Append("&");
                    }
                    // Drops the last character, which is either the final '&' or, with every
                    // optional argument null, the '?' itself: id 7 with no filters gives
                    // system/menuentries/7? and then system/menuentries/7.
                    urlBuilder_.Length--;

                    // The builder is turned into a string only after PrepareRequest receives it,
                    // so any change PrepareRequest makes to the builder or the request is included
                    // in what is sent.
                    PrepareRequest(client_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    // RelativeOrAbsolute accepts the relative path built here as well as an
                    // absolute URL, should the builder hold one after PrepareRequest.
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    // ResponseHeadersRead lets SendAsync complete as soon as headers arrive,
                    // leaving the body unread on the connection; it is read later inside the try,
                    // which is why the response must stay open until the finally disposes it.
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    // disposeResponse_ is set to true and never changed, so the finally disposes
                    // the response on success, on a status error and on a deserialization failure
                    // alike.
                    var disposeResponse_ = true;
                    try {
                        // Response headers are copied first and content headers second, so a name
                        // present in both keeps the content header's values; the dictionary uses
                        // the default case-sensitive string comparer.
                        var headers_ = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        // Both Content and its Headers are tested for null before content headers
                        // are read.
                        if (response_.Content != null && response_.Content.Headers != null) {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        // ProcessResponse runs after the headers are collected and before the
                        // status is checked, so it is handed every response, error replies
                        // included.
                        ProcessResponse(client_, response_);

                        var status_ = (int)response_.StatusCode;
                        // Only exactly 200 counts as success here; a 201 or 204 reply falls into
                        // the error branch and throws.
                        if (status_ == 200) {
                            // The body is read and deserialized while the response is still open,
                            // and both the resulting object and the raw text are kept for the
                            // checks below.
                            var objectResponse_ = await ReadObjectResponseAsync<MenuEntry>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            // When the read yields no object, the raw body text goes into the
                            // ApiException, so the caller never receives a null MenuEntry.
                            if (objectResponse_.Object == null) {
                                throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }

                            return objectResponse_.Object;
                        }
                        else {
                            // For an unexpected status the body is read as plain text, or left
                            // null when there is no content, and passed on with the status and
                            // headers so the caller can inspect the server's reply.
                            var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseData_, headers_, null);
                        }
                    }
                    finally {
                        if (disposeResponse_) {
                            response_.Dispose();
                        }
                    }
                }
            }
            finally {
                if (disposeClient_) {
                    client_.Dispose();
                }
            }
        }

        /// <returns>Success</returns>
        public virtual System.Threading.Tasks.Task DeleteSystemMenuentriesByIdAsync(int id, string clientId) {
            // Forwards CancellationToken.None, so a call through this overload cannot be cancelled
            // by the caller.
            return DeleteSystemMenuentriesByIdAsync(id, clientId, global::System.Threading.CancellationToken.None);
        }

        /// <returns>Success</returns>
        public virtual async global::System.Threading.Tasks.Task DeleteSystemMenuentriesByIdAsync(int id, string clientId, global::System.Threading.CancellationToken cancellationToken) {

            // Deletes the entry at system/menuentries/{id}. No query string is built, so nothing
            // needs trimming, and success means exactly status 204; a 200 reply throws
            // ApiException.
            var client_ = _httpClient;
            var disposeClient_ = false;
            try {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage()) {
                    if (clientId == null) {
                        throw new System.ArgumentNullException("clientId");
                    }

                    request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
                    // No Accept header and no content are set for this request.
                    request_.Method = new global::System.Net.Http.HttpMethod("DELETE");

                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    urlBuilder_.Append("system/menuentries/");
                    // Unlike the GET, no '?' follows the id, so the URL ends at the escaped id; id
                    // 12 gives system/menuentries/12.
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)));

                    PrepareRequest(client_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try {
                        var headers_ = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        if (response_.Content != null && response_.Content.Headers != null) {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        ProcessResponse(client_, response_);

                        var status_ = (int)response_.StatusCode;
                        // Returns without reading any body; the finally still disposes the
                        // response.
                        if (status_ == 204) {
                            return;
                        }
                        else {
                            var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseData_, headers_, null);
                        }
                    }
                    finally {
                        if (disposeResponse_) {
                            response_.Dispose();
                        }
                    }
                }
            }
            finally {
                if (disposeClient_) {
                    client_.Dispose();
                }
            }
        }

        /// <returns>Success</returns>
        public virtual System.Threading.Tasks.Task<MenuEntry> PutSystemMenuentriesByIdAsync(int id, string clientId, MenuEntry body) {
            // Forwards CancellationToken.None to the cancellable overload with the same id,
            // clientId and body.
            return PutSystemMenuentriesByIdAsync(id, clientId, body, global::System.Threading.CancellationToken.None);
        }

        /// <returns>Success</returns>
        public virtual async global::System.Threading.Tasks.Task<MenuEntry> PutSystemMenuentriesByIdAsync(int id, string clientId, MenuEntry body, global::System.Threading.CancellationToken cancellationToken) {
            // body is checked before the request exists and before clientId, so a call with both
            // null throws naming body first.
            if (body == null) {
                throw new System.ArgumentNullException("body");
            }

            var client_ = _httpClient;
            var disposeClient_ = false;
            try {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage()) {
                    if (clientId == null) {
                        throw new System.ArgumentNullException("clientId");
                    }

                    request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
                    // The whole MenuEntry is serialized with the instance's
                    // JsonSerializerSettings, so the JSON sent follows whatever those settings
                    // specify.
                    var json_ = global::Newtonsoft.Json.JsonConvert.SerializeObject(body, JsonSerializerSettings);
                    // StringContent created from a string alone defaults to text/plain with a
                    // UTF-8 charset; the next line replaces that type with a bare
                    // application/json, which also removes the charset parameter.
                    var content_ = new global::System.Net.Http.StringContent(json_);
                    content_.Headers.ContentType = global::System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                    // Setting the method after the content has no effect on the result, since
                    // nothing is sent until SendAsync.
                    request_.Method = new global::System.Net.Http.HttpMethod("PUT");
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));

                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    urlBuilder_.Append("system/menuentries/");
                    // No query string follows the id, so the builder needs no trim before
                    // PrepareRequest.
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)));

                    PrepareRequest(client_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try {
                        var headers_ = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        if (response_.Content != null && response_.Content.Headers != null) {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        ProcessResponse(client_, response_);

                        var status_ = (int)response_.StatusCode;
                        // A successful PUT must answer 200 with a MenuEntry body, which is
                        // returned to the caller as the server sent it; a 204 reply with no body
                        // throws.
                        if (status_ == 200) {
                            var objectResponse_ = await ReadObjectResponseAsync<MenuEntry>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null) {
                                throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }

                            return objectResponse_.Object;
                        }
                        else {
                            var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseData_, headers_, null);
                        }
                    }
                    finally {
                        if (disposeResponse_) {
                            response_.Dispose();
                        }
                    }
                }
            }
            finally {
                if (disposeClient_) {
                    client_.Dispose();
                }
            }
        }
        /// <returns>Success</returns>
        public virtual System.Threading.Tasks.Task<MenuEntry> PatchSystemMenuentriesByIdAsync(int id, string clientId, System.Collections.Generic.IEnumerable<PatchOperation> body) {
            // Forwards CancellationToken.None to the cancellable PATCH overload.
            return PatchSystemMenuentriesByIdAsync(id, clientId, body, global::System.Threading.CancellationToken.None);
        }

        /// <returns>Success</returns>
        public virtual async global::System.Threading.Tasks.Task<MenuEntry> PatchSystemMenuentriesByIdAsync(int id, string clientId, System.Collections.Generic.IEnumerable<PatchOperation> body, global::System.Threading.CancellationToken cancellationToken) {
            // Only a null sequence is rejected; an empty sequence passes this check and is
            // serialized and sent.
            if (body == null) {
                throw new System.ArgumentNullException("body");
            }

            var client_ = _httpClient;
            var disposeClient_ = false;
            try {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage()) {
                    if (clientId == null) {
                        throw new System.ArgumentNullException("clientId");
                    }

                    request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
                    // The whole sequence of operations is serialized in one call into a single
                    // JSON request body, using the same settings as the PUT.
                    var json_ = global::Newtonsoft.Json.JsonConvert.SerializeObject(body, JsonSerializerSettings);
                    var content_ = new global::System.Net.Http.StringContent(json_);
                    content_.Headers.ContentType = global::System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                    request_.Method = new global::System.Net.Http.HttpMethod("PATCH");
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));

                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    urlBuilder_.Append("system/menuentries/");
                    // The id is the only path segment after system/menuentries/, and no query
                    // string is added.
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)));

                    PrepareRequest(client_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try {
                        var headers_ = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        if (response_.Content != null && response_.Content.Headers != null) {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        ProcessResponse(client_, response_);

                        var status_ = (int)response_.StatusCode;
                        // As with PUT, only 200 with a non-null MenuEntry counts as success, and
                        // the returned entry is what the server sent back after applying the
                        // operations.
                        if (status_ == 200) {
                            var objectResponse_ = await ReadObjectResponseAsync<MenuEntry>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null) {
                                throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }

                            return objectResponse_.Object;
                        }
                        else {
                            var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseData_, headers_, null);
                        }
                    }
                    finally {
                        if (disposeResponse_) {
                            response_.Dispose();
                        }
                    }
                }
            }
            finally {
                if (disposeClient_) {
                    client_.Dispose();
                }
            }
        }

        /// <returns>Success</returns>
        public virtual System.Threading.Tasks.Task GetSystemMenuentriesByIdImageAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, string lastmodified, bool largeFlag) {
            // Forwards CancellationToken.None; unlike the other filter arguments, lastmodified may
            // not be null and largeFlag has no null state.
            return GetSystemMenuentriesByIdImageAsync(id, conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, lastmodified, largeFlag, global::System.Threading.CancellationToken.None);
        }

        /// <returns>Success</returns>
        public virtual async global::System.Threading.Tasks.Task GetSystemMenuentriesByIdImageAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, string lastmodified, bool largeFlag, global::System.Threading.CancellationToken cancellationToken) {
            // lastmodified is required and checked before clientId and before the request is
            // created, so a null throws ArgumentNullException with nothing sent.
            if (lastmodified == null) {
                throw new System.ArgumentNullException("lastmodified");
            }

            var client_ = _httpClient;
            var disposeClient_ = false;
            try {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage()) {
                    if (clientId == null) {
                        throw new System.ArgumentNullException("clientId");
                    }

                    request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
                    // No Accept header is set for the image read.
                    request_.Method = new global::System.Net.Http.HttpMethod("GET");

                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    urlBuilder_.Append("system/menuentries/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)));
                    // The /image suffix is appended after the escaped id and before the '?',
                    // giving system/menuentries/7/image? for id 7.
                    urlBuilder_.Append("/image");
                    urlBuilder_.Append("?");
                    if (conditions != null) {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("conditions")).Append("=").Append(global::System.Uri.EscapeDataString(ConvertToString(conditions, global::System.Globalization.CultureInfo.InvariantCulture))).Append("&");
                    }
                    if (childConditions != null) {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("childConditions")).Append("=").Append(global::System.Uri.EscapeDataString(ConvertToString(childConditions, global::System.Globalization.CultureInfo.InvariantCulture))).Append("&");
                    }
                    if (customFieldConditions != null) {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("customFieldConditions")).Append("=").Append(global::System.Uri.EscapeDataString(ConvertToString(customFieldConditions, global::System.Globalization.CultureInfo.InvariantCulture))).Append("&");
                    }
                    if (orderBy != null) {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("orderBy")).Append("=").Append(global::System.Uri.EscapeDataString(ConvertToString(orderBy, global::System.Globalization.CultureInfo.InvariantCulture))).Append("&");
                    }
                    if (fields != null) {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("fields")).Append("=").Append(global::System.Uri.EscapeDataString(ConvertToString(fields, global::System.Globalization.CultureInfo.InvariantCulture))).Append("&");
                    }
                    if (page != null) {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("page")).Append("=").Append(global::System.Uri.EscapeDataString(ConvertToString(page, global::System.Globalization.CultureInfo.InvariantCulture))).Append("&");
                    }
                    if (pageSize != null) {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("pageSize")).Append("=").Append(global::System.Uri.EscapeDataString(ConvertToString(pageSize, global::System.Globalization.CultureInfo.InvariantCulture))).Append("&");
                    }
                    if (pageId != null) {
                        urlBuilder_.Append(global::System.Uri.EscapeDataString("pageId")).Append("=").Append(global::System.Uri.EscapeDataString(ConvertToString(pageId, global::System.Globalization.CultureInfo.InvariantCulture))).Append("&");
                    }
                    // lastmodified and largeFlag are appended on every call, so the query always
                    // holds at least these two pairs and the final trim removes an '&', never the
                    // '?'.
                    urlBuilder_.Append(global::System.Uri.EscapeDataString("lastmodified")).Append("=").Append(global::System.Uri.EscapeDataString(ConvertToString(lastmodified, global::System.Globalization.CultureInfo.InvariantCulture))).Append("&");
                    // largeFlag is a plain bool, so false is sent as a parameter as well and is
                    // not omitted like the null filters.
                    urlBuilder_.Append(global::System.Uri.EscapeDataString("largeFlag")).Append("=").Append(global::System.Uri.EscapeDataString(ConvertToString(largeFlag, global::System.Globalization.CultureInfo.InvariantCulture))).Append("&");
                    // Removes the trailing "&" after the last parameter.
                    // For example, "system/menuentries/7/image?pageSize=25&largeFlag=true&" becomes
                    // "system/menuentries/7/image?pageSize=25&largeFlag=true".
                    urlBuilder_.Length--;

                    PrepareRequest(client_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try {
                        var headers_ = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        if (response_.Content != null && response_.Content.Headers != null) {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        ProcessResponse(client_, response_);

                        var status_ = (int)response_.StatusCode;
                        // The method returns a plain Task, so on status 200 the body is never read
                        // and is released when the finally disposes the response.
                        if (status_ == 200) {
                            return;
                        }
                        else {
                            // Any status other than 200 reads the body as text for the
                            // ApiException, the same as the entry reads.
                            var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseData_, headers_, null);
                        }
                    }
                    finally {
                        if (disposeResponse_) {
                            response_.Dispose();
                        }
                    }
                }
            }
            finally {
                if (disposeClient_) {
                    client_.Dispose();
                }
            }
        }

        /// <returns>Success</returns>
        public virtual System.Threading.Tasks.Task PostSystemMenuentriesByIdImageAsync(int id, string clientId) {
            // Forwards CancellationToken.None to the cancellable image POST overload.
            return PostSystemMenuentriesByIdImageAsync(id, clientId, global::System.Threading.CancellationToken.None);
        }

        /// <returns>Success</returns>
        public virtual async global::System.Threading.Tasks.Task PostSystemMenuentriesByIdImageAsync(int id, string clientId, global::System.Threading.CancellationToken cancellationToken) {

            // Posts to system/menuentries/{id}/image with no query string and an empty body;
            // success means exactly status 204.
            var client_ = _httpClient;
            var disposeClient_ = false;
            try {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage()) {
                    if (clientId == null) {
                        throw new System.ArgumentNullException("clientId");
                    }

                    request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
                    // The content is an empty UTF-8 string typed as application/json, so the
                    // request carries a Content-Type header with zero-length content rather than
                    // no content at all.
                    request_.Content = new global::System.Net.Http.StringContent(string.Empty, global::System.Text.Encoding.UTF8, "application/json");
                    request_.Method = new global::System.Net.Http.HttpMethod("POST");

                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    urlBuilder_.Append("system/menuentries/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)));
                    // With no query string appended, the URL ends at /image and needs no trim.
                    urlBuilder_.Append("/image");

                    PrepareRequest(client_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try {
                        var headers_ = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        if (response_.Content != null && response_.Content.Headers != null) {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        ProcessResponse(client_, response_);

                        var status_ = (int)response_.StatusCode;
                        // Returns without reading a body on 204; a 200 or any other status throws
                        // ApiException.
                        if (status_ == 204) {
                            return;
                        }
                        else {
                            var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseData_, headers_, null);
                        }
                    }
                    finally {
                        if (disposeResponse_) {
                            response_.Dispose();
                        }
                    }
                }
            }
            finally {
                if (disposeClient_) {
                    client_.Dispose();
                }
            }
        }

        /// <returns>Success</returns>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<MenuEntryLocation>> GetSystemMenuEntriesByParentIdLocationsAsync(int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId) {
            // Forwards CancellationToken.None along with every filter argument; parentId
            // identifies the parent whose locations are returned as a collection of
            // MenuEntryLocation.
            return GetSystemMenuEntriesByParentIdLocationsAsync(parentId, conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, global::System.Threading.CancellationToken.None);
        }
    }
}

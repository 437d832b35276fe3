/*
 * Calls the remote sales activity types endpoints over HTTP, covering list, create, fetch by id,
 * delete, full replace and partial patch, plus a forwarding overload for a usages lookup. Every
 * full method follows the same path: validate arguments, build an HttpRequestMessage with a
 * clientId header, append a relative URL and query string, let PrepareRequest adjust the request,
 * send it through the shared _httpClient, gather the response headers, let ProcessResponse inspect
 * the response, then map one expected status code to a result and turn any other status into an
 * ApiException. The only state the methods share is the client, JsonSerializerSettings and the
 * helper methods of this partial class.
 */
namespace ConnectWiseProxy.GeneratedProxy
{
    using System = global::System;

    public partial class ConnectwiseManagePublicEndpointsClient : IConnectwiseManagePublicEndpointsClient
    {
        /// <returns>OK</returns>
        public virtual async global::System.Threading.Tasks.Task<global::System.Collections.Generic.ICollection<ActivityType>> GetSalesActivitiesTypesAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, global::System.Threading.CancellationToken cancellationToken)
        {
            // The request goes through the instance-level HttpClient rather than a new one, so
            // connection reuse and any base address come from whatever that field holds.
            var client_ = _httpClient;
            // The flag stays false in this method, so the outer finally block never disposes the
            // shared client and later calls can keep using it.
            var disposeClient_ = false;
            try
            {
                // The using block disposes the request message on every exit path, including the
                // ArgumentNullException thrown just below and any exception from sending.
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    {
                        // The clientId check runs inside the using block but before the method,
                        // URL or any network work is set up, so a null clientId fails fast with
                        // nothing sent.
                        var clientId_ = clientId;
                        if (clientId_ == null)
                            throw new global::System.ArgumentNullException("clientId");
                        // TryAddWithoutValidation puts the value in the header as given without
                        // format checks, and its boolean result is ignored, so a value the header
                        // collection refuses is dropped silently rather than raising an error.
                        request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId_, global::System.Globalization.CultureInfo.InvariantCulture));
                    }

                    request_.Method = new global::System.Net.Http.HttpMethod("GET");
                    // The Accept header asks for the vendor JSON media type with a version
                    // parameter, so the server can pick the representation the models in this
                    // client expect.
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));

                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    // The path has no leading slash and is later made a relative URI, so the final
                    // address depends on the base address of the client or on changes made in
                    // PrepareRequest.
                    urlBuilder_.Append("sales/activities/types");
                    // The question mark is appended unconditionally; the Length decrement further
                    // down removes it again when no query parameter was added.
                    urlBuilder_.Append('?');
                    // Only null skips a parameter; an empty string is still written, producing
                    // "conditions=&" in the query.
                    if (conditions != null)
                    {
                        // Both the name and the value pass through Uri.EscapeDataString, so
                        // characters such as spaces, quotes, equals signs and ampersands inside a
                        // condition are percent-encoded and cannot split the query into extra
                        // parameters.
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
                        // The nullable int is converted with the invariant culture, so page 2
                        // becomes "page=2" regardless of the thread culture's digit or sign
                        // settings.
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
                    // Drops the last character, which is either the trailing ampersand of the last
                    // parameter or the lone question mark; for example conditions "a" and page 2
                    // give "sales/activities/types?conditions=a&page=2&", trimmed to "...page=2",
                    // while no parameters give "sales/activities/types?" trimmed to
                    // "sales/activities/types".
                    urlBuilder_.Length--;

                    // PrepareRequest receives the builder before the string is taken from it, so
                    // anything it changes in the builder ends up in the request URI, and anything
                    // it sets on the request is in place before sending.
                    PrepareRequest(client_, request_, urlBuilder_);
                    var url_ = urlBuilder_.ToString();
                    // RelativeOrAbsolute lets the URI be relative here, and it is then resolved
                    // against the client's base address when sent, or used as is if PrepareRequest
                    // made it absolute.
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);
                    // ResponseHeadersRead makes SendAsync complete once the headers arrive,
                    // leaving the body unread on the connection, which is why the response must be
                    // disposed in the finally block below; ConfigureAwait(false) keeps the
                    // continuation off any captured synchronization context.
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    // Stays true throughout this method, so the response and its content stream
                    // are always released when the block exits, whether by return or by exception.
                    var disposeResponse_ = true;
                    try
                    {
                        // Collects response headers into a plain dictionary handed to
                        // ReadObjectResponseAsync and to any ApiException, so callers can inspect
                        // them after the response has been disposed.
                        var headers_ = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            // Content headers are added after the response headers using the
                            // indexer, so a key present in both overwrites the earlier entry
                            // instead of throwing a duplicate key error.
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        // ProcessResponse runs after the headers are gathered and before the
                        // status is examined, so it sees every response, including ones that will
                        // be turned into an ApiException.
                        ProcessResponse(client_, response_);

                        var status_ = (int)response_.StatusCode;
                        // Only status 200 yields a result here; any other code, including other
                        // 2xx codes, falls through to the exception below.
                        switch (status_)
                        {
                            case 200:
                                {
                                    // The deserialized result exposes both the object and the raw
                                    // Text, and the text is what gets attached to the exception
                                    // when the object comes back null.
                                    var objectResponse_ = await ReadObjectResponseAsync<global::System.Collections.Generic.ICollection<ActivityType>>(response_, headers_, cancellationToken).ConfigureAwait(false);
                                    // A 200 response whose body deserializes to null, such as a
                                    // literal JSON null, is treated as an error rather than
                                    // returned as a null collection.
                                    if (objectResponse_.Object == null)
                                    {
                                        throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                                    }
                                    return objectResponse_.Object;
                                }
                            default:
                                break;
                        }

                        // The body of an unexpected response is read as a string only when content
                        // exists, so the exception can carry the server's error text; with no
                        // content the text is null.
                        var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        // The message embeds the numeric status, for example a 404 gives "The HTTP
                        // status code of the response was not expected (404).", and the exception
                        // also carries the status, body text and collected headers.
                        throw new ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
                    }
                    finally
                    {
                        // Runs after the return or the throw above has been evaluated, so the
                        // object or text has already been read from the stream before it is
                        // closed.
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
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual global::System.Threading.Tasks.Task<ActivityType> PostSalesActivitiesTypesAsync(string clientId, ActivityType body)
        {
            // Forwards with CancellationToken.None, so a call made through this overload cannot be
            // cancelled by the caller.
            return PostSalesActivitiesTypesAsync(clientId, body, global::System.Threading.CancellationToken.None);
        }

        /// <returns>OK</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async global::System.Threading.Tasks.Task<ActivityType> PostSalesActivitiesTypesAsync(string clientId, ActivityType body, global::System.Threading.CancellationToken cancellationToken)
        {
            // The body check comes before the client is even read, so a null body throws
            // ArgumentNullException before clientId is checked and before any request object
            // exists.
            if (body == null)
                throw new global::System.ArgumentNullException("body");
            
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    {
                        var clientId_ = clientId;
                        if (clientId_ == null)
                            throw new global::System.ArgumentNullException("clientId");
                        request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId_, global::System.Globalization.CultureInfo.InvariantCulture));
                    }

                    // The body is serialized with Newtonsoft.Json using the shared
                    // JsonSerializerSettings, so property naming, null handling and converters
                    // follow whatever those settings define.
                    var content_ = new global::System.Net.Http.StringContent(global::Newtonsoft.Json.JsonConvert.SerializeObject(body, JsonSerializerSettings));
                    // Replaces the default text/plain type that StringContent assigns, leaving
                    // "application/json" with no charset parameter while the bytes stay UTF-8
                    // encoded.
                    content_.Headers.ContentType = global::System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    // Assigning the content to the request means disposing the request in the
                    // using block also disposes this content.
                    request_.Content = content_;
                    request_.Method = new global::System.Net.Http.HttpMethod("POST");
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));

                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    // Create takes no query parameters, so the bare path is used and no question
                    // mark or Length adjustment is needed.
                    urlBuilder_.Append("sales/activities/types");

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
                        switch (status_)
                        {
                            // Only 201 counts as success for creation; a server that answers 200
                            // would reach the unexpected-status exception even with a valid body.
                            case 201:
                                {
                                    var objectResponse_ = await ReadObjectResponseAsync<ActivityType>(response_, headers_, cancellationToken).ConfigureAwait(false);
                                    if (objectResponse_.Object == null)
                                    {
                                        // A 201 with a null deserialized body is rejected, so a
                                        // caller always gets a non-null created ActivityType or an
                                        // exception.
                                        throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                                    }
                                    return objectResponse_.Object;
                                }
                            default:
                                break;
                        }

                        var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        // Any status other than 201 ends here with the response text attached, so
                        // validation errors from the server surface through ApiException.
                        throw new ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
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
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual global::System.Threading.Tasks.Task<ActivityType> GetSalesActivitiesTypesByIdAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId)
        {
            // Supplies CancellationToken.None and otherwise passes every filter and paging
            // argument through unchanged.
            return GetSalesActivitiesTypesByIdAsync(id, conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, global::System.Threading.CancellationToken.None);
        }

        /// <returns>OK</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async global::System.Threading.Tasks.Task<ActivityType> GetSalesActivitiesTypesByIdAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, global::System.Threading.CancellationToken cancellationToken)
        {
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    {
                        var clientId_ = clientId;
                        if (clientId_ == null)
                            throw new global::System.ArgumentNullException("clientId");
                        request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId_, global::System.Globalization.CultureInfo.InvariantCulture));
                    }

                    request_.Method = new global::System.Net.Http.HttpMethod("GET");
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));

                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    // The trailing slash is part of the literal, so the id is appended directly
                    // after it.
                    urlBuilder_.Append("sales/activities/types/");
                    // The id is formatted with the invariant culture and escaped, so id 42 gives
                    // "sales/activities/types/42" and -5 gives "sales/activities/types/-5", since
                    // the hyphen is not percent-encoded.
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)));
                    // Query parameters for the single-item lookup follow the id segment, built
                    // exactly as in the list method.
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
                    // Removes the trailing ampersand or, with no parameters, the question mark, so
                    // id 7 with only fields "name" ends as "sales/activities/types/7?fields=name".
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
                        switch (status_)
                        {
                            // A single ActivityType is expected on 200; any other status,
                            // including a not-found response, becomes an ApiException.
                            case 200:
                                {
                                    var objectResponse_ = await ReadObjectResponseAsync<ActivityType>(response_, headers_, cancellationToken).ConfigureAwait(false);
                                    if (objectResponse_.Object == null)
                                    {
                                        // A 200 with a body that deserializes to null is treated
                                        // as an error, so the caller never receives a null item
                                        // from this method.
                                        throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                                    }
                                    return objectResponse_.Object;
                                }
                            default:
                                break;
                        }

                        var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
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

        /// <returns>No Content</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual global::System.Threading.Tasks.Task DeleteSalesActivitiesTypesByIdAsync(int id, string clientId)
        {
            // Passes CancellationToken.None, so deletes started through this overload cannot be
            // cancelled.
            return DeleteSalesActivitiesTypesByIdAsync(id, clientId, global::System.Threading.CancellationToken.None);
        }

        /// <returns>No Content</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async global::System.Threading.Tasks.Task DeleteSalesActivitiesTypesByIdAsync(int id, string clientId, global::System.Threading.CancellationToken cancellationToken)
        {
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    {
                        var clientId_ = clientId;
                        if (clientId_ == null)
                            throw new global::System.ArgumentNullException("clientId");
                        request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId_, global::System.Globalization.CultureInfo.InvariantCulture));
                    }

                    // No Accept header is added for delete, since the success response carries no
                    // body to negotiate.
                    request_.Method = new global::System.Net.Http.HttpMethod("DELETE");

                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    urlBuilder_.Append("sales/activities/types/");
                    // The id is the only part of the URL; delete sends no query string and no
                    // content.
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
                        switch (status_)
                        {
                            // Returns on 204 without reading the body, and the finally block then
                            // disposes the response.
                            case 204:
                                {
                                    return;
                                }
                            default:
                                break;
                        }

                        var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        // Any other status, including a 200 with a body, is treated as a failure
                        // and thrown with the response text and headers.
                        throw new ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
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
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual global::System.Threading.Tasks.Task<ActivityType> PutSalesActivitiesTypesByIdAsync(int id, string clientId, ActivityType body)
        {
            // Passes CancellationToken.None along with the id, clientId and replacement body.
            return PutSalesActivitiesTypesByIdAsync(id, clientId, body, global::System.Threading.CancellationToken.None);
        }

        /// <returns>OK</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async global::System.Threading.Tasks.Task<ActivityType> PutSalesActivitiesTypesByIdAsync(int id, string clientId, ActivityType body, global::System.Threading.CancellationToken cancellationToken)
        {
            // A null replacement body throws before any request is built, so clientId is not yet
            // checked.
            if (body == null)
                throw new global::System.ArgumentNullException("body");
            
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    {
                        var clientId_ = clientId;
                        if (clientId_ == null)
                            throw new global::System.ArgumentNullException("clientId");
                        request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId_, global::System.Globalization.CultureInfo.InvariantCulture));
                    }

                    // The whole ActivityType is serialized as the replacement; how unset
                    // properties appear in the JSON depends on JsonSerializerSettings.
                    var content_ = new global::System.Net.Http.StringContent(global::Newtonsoft.Json.JsonConvert.SerializeObject(body, JsonSerializerSettings));
                    content_.Headers.ContentType = global::System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                    // PUT sends the full object to the id's URL, in contrast with the PATCH method
                    // below, which sends a list of operations.
                    request_.Method = new global::System.Net.Http.HttpMethod("PUT");
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));

                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    urlBuilder_.Append("sales/activities/types/");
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
                        switch (status_)
                        {
                            // Success for a replacement is 200 with the updated object in the
                            // body; 201 or 204 would be reported as unexpected.
                            case 200:
                                {
                                    var objectResponse_ = await ReadObjectResponseAsync<ActivityType>(response_, headers_, cancellationToken).ConfigureAwait(false);
                                    if (objectResponse_.Object == null)
                                    {
                                        // A 200 whose body deserializes to null throws, so callers
                                        // get either the updated object or an exception.
                                        throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                                    }
                                    return objectResponse_.Object;
                                }
                            default:
                                break;
                        }

                        var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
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
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual global::System.Threading.Tasks.Task<ActivityType> PatchSalesActivitiesTypesByIdAsync(int id, string clientId, global::System.Collections.Generic.IEnumerable<PatchOperation> body)
        {
            // Passes CancellationToken.None together with the operation list.
            return PatchSalesActivitiesTypesByIdAsync(id, clientId, body, global::System.Threading.CancellationToken.None);
        }

        /// <returns>OK</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async global::System.Threading.Tasks.Task<ActivityType> PatchSalesActivitiesTypesByIdAsync(int id, string clientId, global::System.Collections.Generic.IEnumerable<PatchOperation> body, global::System.Threading.CancellationToken cancellationToken)
        {
            // A null operation list is rejected, while an empty list passes this check and is sent
            // as an empty JSON array.
            if (body == null)
                throw new global::System.ArgumentNullException("body");
            
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    {
                        var clientId_ = clientId;
                        if (clientId_ == null)
                            throw new global::System.ArgumentNullException("clientId");
                        request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId_, global::System.Globalization.CultureInfo.InvariantCulture));
                    }

                    // Newtonsoft.Json writes the enumerable of PatchOperation as a JSON array,
                    // enumerating it once at this point, so later changes to the source do not
                    // affect the request.
                    var content_ = new global::System.Net.Http.StringContent(global::Newtonsoft.Json.JsonConvert.SerializeObject(body, JsonSerializerSettings));
                    // The content type is plain "application/json" without charset, the same as
                    // for the create and replace calls.
                    content_.Headers.ContentType = global::System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                    // The HTTP method is built from the string because PATCH has no static
                    // property on HttpMethod in every target framework.
                    request_.Method = new global::System.Net.Http.HttpMethod("PATCH");
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));

                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    urlBuilder_.Append("sales/activities/types/");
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
                        switch (status_)
                        {
                            // The patched object is returned only on 200; any other status ends at
                            // the exception below with the response text.
                            case 200:
                                {
                                    var objectResponse_ = await ReadObjectResponseAsync<ActivityType>(response_, headers_, cancellationToken).ConfigureAwait(false);
                                    if (objectResponse_.Object == null)
                                    {
                                        // A 200 with a null deserialized body is reported as an
                                        // error rather than returned.
                                        throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                                    }
                                    return objectResponse_.Object;
                                }
                            default:
                                break;
                        }

                        var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                        throw new ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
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
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual global::System.Threading.Tasks.Task<global::System.Collections.Generic.ICollection<Usage>> GetSalesActivitiesTypesByIdUsagesAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId)
        {
            // Forwards to the overload that takes a cancellation token, passing
            // CancellationToken.None and every filter and paging argument unchanged.
            return GetSalesActivitiesTypesByIdUsagesAsync(id, conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, global::System.Threading.CancellationToken.None);
        }
    }
}

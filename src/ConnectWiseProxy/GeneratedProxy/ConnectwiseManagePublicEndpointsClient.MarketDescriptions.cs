/*
 * Reads and writes market description records on a remote REST service under the
 * company/marketDescriptions path, through the shared _httpClient: list, create, read by id,
 * replace, patch and delete. Each full operation follows the same path. It checks its arguments,
 * builds an HttpRequestMessage with a clientId header and builds a relative URL in a
 * StringBuilder. It hands both to PrepareRequest, sends, collects response and content headers,
 * calls ProcessResponse, then branches on one exact status code. Parsed success bodies come back
 * as typed results, any other status becomes an ApiException with status, body text and headers,
 * and each overload without a token forwards with CancellationToken.None.
 */
namespace ConnectWiseProxy.GeneratedProxy
{
    using System = global::System;

    public partial class ConnectwiseManagePublicEndpointsClient : IConnectwiseManagePublicEndpointsClient
    {
        /// <summary>
        /// Fetches a collection of market descriptions with a GET on company/marketDescriptions,
        /// sending each non-null filter, sort, field-selection and paging argument as a query
        /// parameter; only a 200 response whose body parses to a non-null collection is returned,
        /// any other outcome throws ApiException, and a null clientId throws ArgumentNullException
        /// before anything is sent.
        /// </summary>
        public virtual async global::System.Threading.Tasks.Task<global::System.Collections.Generic.ICollection<MarketDescription>> GetCompanyMarketDescriptionsAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, global::System.Threading.CancellationToken cancellationToken)
        {
            // The shared client is used directly and disposeClient_ stays false in this method, so
            // the finally block below leaves _httpClient open for later calls.
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // The check sits inside the using block, so the request already created is
                    // disposed as the ArgumentNullException leaves it.
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");
                    // TryAddWithoutValidation skips header format checks and does not throw on
                    // unusual values, so clientId is sent as given after invariant-culture
                    // conversion.
                    request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));

                    request_.Method = new global::System.Net.Http.HttpMethod("GET");
                    // Asks the server for its vendor JSON media type with the version parameter
                    // shown; the string is parsed anew on every call.
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));

                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    urlBuilder_.Append("company/marketDescriptions");
                    // The '?' is added even when every query argument is null; the trim after the
                    // last parameter removes it again in that case.
                    urlBuilder_.Append('?');
                    if (conditions != null)
                    {
                        // Each present argument adds name=value& with the value converted in
                        // invariant culture and percent-escaped, so characters such as '=', '&',
                        // spaces or '>' inside a condition cannot break the query; a null argument
                        // leaves the parameter out entirely.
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
                    // Paging values are nullable ints, so zero or negative numbers are still sent
                    // and only null omits them; page 2 with pageSize 25 adds page=2&pageSize=25&.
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
                    // Dropping the last character removes the trailing '&' of the last parameter
                    // or, when none was added, the lone '?'; conditions "id>5" with page 3 builds
                    // company/marketDescriptions?conditions=id%3E5&page=3& and ends as
                    // company/marketDescriptions?conditions=id%3E5&page=3.
                    urlBuilder_.Length--;

                    // PrepareRequest gets the builder before it is turned into a string, so any
                    // change it makes to the URL still reaches the request.
                    PrepareRequest(client_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    // RelativeOrAbsolute accepts the relative path built above; HttpClient
                    // resolves a relative request URI against its BaseAddress when sending.
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    // ResponseHeadersRead completes as soon as headers arrive and leaves the body
                    // unread on the connection, which is why the response is disposed in the
                    // finally block on every path, thrown ApiExceptions included.
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        // Response headers and content headers go into one dictionary before the
                        // status check, so both the success reader and ApiException get the full
                        // set; on a repeated name the content header wins because it is written
                        // second.
                        var headers_ = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        // ProcessResponse runs before any status branch, so it sees error
                        // responses as well as successful ones.
                        ProcessResponse(client_, response_);

                        var status_ = (int)response_.StatusCode;
                        // Only exactly 200 counts as success here; other 2xx codes such as 204
                        // fall into the error branch.
                        if (status_ == 200)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<global::System.Collections.Generic.ICollection<MarketDescription>>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            // A 200 whose body parses to null is still an error, and the raw text
                            // is kept in the exception for diagnosis.
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        {
                            // For an unexpected status the whole body is read as text so the
                            // server's error message travels with the ApiException; a response
                            // without content gives null text.
                            var responseText_ = (response_.Content == null) ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
                        }
                    }
                    finally
                    {
                        // disposeResponse_ stays true on every path in this method, so the
                        // response and its connection are released whether a result was returned
                        // or an exception was thrown.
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
        /// Forwards with CancellationToken.None, so a create started through this overload cannot
        /// be cancelled.
        /// </summary>
        public virtual global::System.Threading.Tasks.Task<MarketDescription> PostCompanyMarketDescriptionsAsync(string clientId, MarketDescription body)

        {
            return PostCompanyMarketDescriptionsAsync(clientId, body, global::System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Creates a market description with a POST of the JSON-serialized body; only status 201
        /// with a non-null parsed body is returned, so a server answering 200 still produces an
        /// ApiException.
        /// </summary>
        public virtual async global::System.Threading.Tasks.Task<MarketDescription> PostCompanyMarketDescriptionsAsync(string clientId, MarketDescription body, global::System.Threading.CancellationToken cancellationToken)
        {
            // body is checked before any request exists, so a null body fails without allocating
            // anything; clientId is checked later, inside the using block.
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

                    // The body is serialized with the shared JsonSerializerSettings, so whatever
                    // rules those settings hold apply alike to create, replace and patch.
                    var content_ = new global::System.Net.Http.StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(body, JsonSerializerSettings));
                    // StringContent starts out labelled text/plain; replacing its ContentType
                    // labels the body as JSON.
                    content_.Headers.ContentType = global::System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                    request_.Method = new global::System.Net.Http.HttpMethod("POST");
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));

                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    // Create sends no query string, so the builder goes to PrepareRequest without
                    // the '?' and trim steps used by the GET calls.
                    urlBuilder_.Append("company/marketDescriptions");

                    PrepareRequest(client_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    // Cancelling the token stops the wait for the response headers; the serialized
                    // body may by then already have reached the server.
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
                        // 201 is the only success code for create; the value returned is the
                        // record parsed from the response, not the body that was sent.
                        if (status_ == 201)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<MarketDescription>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        {
                            // The error text is read without the token, so cancelling after the
                            // headers arrive does not interrupt this read.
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

        /// <summary>
        /// Forwards with CancellationToken.None, passing every filter and paging argument through
        /// unchanged.
        /// </summary>
        public virtual global::System.Threading.Tasks.Task<MarketDescription> GetCompanyMarketDescriptionsByIdAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId)

        {
            return GetCompanyMarketDescriptionsByIdAsync(id, conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, global::System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Reads one market description by id with a GET on company/marketDescriptions/{id},
        /// sending the same optional query parameters as the list call; only a 200 with a non-null
        /// parsed body is returned.
        /// </summary>
        public virtual async global::System.Threading.Tasks.Task<MarketDescription> GetCompanyMarketDescriptionsByIdAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, global::System.Threading.CancellationToken cancellationToken)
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
                    urlBuilder_.Append("company/marketDescriptions/");
                    // The id is written in invariant culture and escaped as a path segment: id 42
                    // gives company/marketDescriptions/42 and id -7 gives
                    // company/marketDescriptions/-7, because '-' needs no escaping.
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)));
                    // As in the list call, this '?' is removed by the trim below when no query
                    // argument is set, leaving a bare company/marketDescriptions/42.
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
                    // Removes the trailing '&' or, when no parameter was added, the '?' that
                    // follows the id.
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
                        // Any status other than 200, for example 404, goes to the ApiException
                        // branch with its body and headers.
                        if (status_ == 200)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<MarketDescription>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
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

        /// <summary>
        /// Forwards with CancellationToken.None, so a delete started through this overload cannot
        /// be cancelled.
        /// </summary>
        public virtual global::System.Threading.Tasks.Task DeleteCompanyMarketDescriptionsByIdAsync(int id, string clientId)

        {
            return DeleteCompanyMarketDescriptionsByIdAsync(id, clientId, global::System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Deletes one market description by id; success is exactly 204, which returns without
        /// reading a body, and every other status throws ApiException.
        /// </summary>
        public virtual async global::System.Threading.Tasks.Task DeleteCompanyMarketDescriptionsByIdAsync(int id, string clientId, global::System.Threading.CancellationToken cancellationToken)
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

                    // DELETE carries no content and no query string, so the URL is only the path
                    // with the escaped id.
                    request_.Method = new global::System.Net.Http.HttpMethod("DELETE");

                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    urlBuilder_.Append("company/marketDescriptions/");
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
                        // Only 204 returns; a server that answers the delete with 200 still makes
                        // the caller see an ApiException.
                        if (status_ == 204)
                        {
                            return;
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

        /// <summary>
        /// Forwards with CancellationToken.None, so a replace started through this overload cannot
        /// be cancelled.
        /// </summary>
        public virtual global::System.Threading.Tasks.Task<MarketDescription> PutCompanyMarketDescriptionsByIdAsync(int id, string clientId, MarketDescription body)

        {
            return PutCompanyMarketDescriptionsByIdAsync(id, clientId, body, global::System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Replaces a market description by id with a PUT of the whole serialized body; body and
        /// clientId are both required, and only a 200 with a non-null parsed body is returned.
        /// </summary>
        public virtual async global::System.Threading.Tasks.Task<MarketDescription> PutCompanyMarketDescriptionsByIdAsync(int id, string clientId, MarketDescription body, global::System.Threading.CancellationToken cancellationToken)
        {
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

                    // The full MarketDescription object is sent here, unlike the patch call, which
                    // sends only a list of operations.
                    var content_ = new global::System.Net.Http.StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(body, JsonSerializerSettings));
                    content_.Headers.ContentType = global::System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                    request_.Method = new global::System.Net.Http.HttpMethod("PUT");
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));

                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    urlBuilder_.Append("company/marketDescriptions/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)));

                    PrepareRequest(client_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    // PUT goes to the id path alone; unlike the GET by id, no filters or paging
                    // reach the server.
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
                            // The record parsed from the response is returned, so the caller gets
                            // it as the server sent it back rather than the object it passed in.
                            var objectResponse_ = await ReadObjectResponseAsync<MarketDescription>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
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

        /// <summary>
        /// Forwards with CancellationToken.None, so a patch started through this overload cannot be
        /// cancelled.
        /// </summary>
        public virtual global::System.Threading.Tasks.Task<MarketDescription> PatchCompanyMarketDescriptionsByIdAsync(int id, string clientId, System.Collections.Generic.IEnumerable<PatchOperation> body)

        {
            return PatchCompanyMarketDescriptionsByIdAsync(id, clientId, body, global::System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Changes selected fields of one market description with a PATCH whose body is a sequence
        /// of PatchOperation items; the updated record is returned only on a 200 with a non-null
        /// parsed body.
        /// </summary>
        public virtual async global::System.Threading.Tasks.Task<MarketDescription> PatchCompanyMarketDescriptionsByIdAsync(int id, string clientId, System.Collections.Generic.IEnumerable<PatchOperation> body, global::System.Threading.CancellationToken cancellationToken)
        {
            // A null sequence throws here; an empty sequence passes the check and is sent as an
            // empty JSON array.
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

                    // Newtonsoft.Json writes the IEnumerable as a JSON array in enumeration order,
                    // so a lazily built sequence is enumerated here during serialization.
                    var content_ = new global::System.Net.Http.StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(body, JsonSerializerSettings));
                    content_.Headers.ContentType = global::System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                    request_.Method = new global::System.Net.Http.HttpMethod("PATCH");
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));

                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    urlBuilder_.Append("company/marketDescriptions/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)));

                    PrepareRequest(client_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    // Sending, header capture and status handling match the PUT call, so a patch
                    // and a replace fail the same way on an unexpected status.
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
                            var objectResponse_ = await ReadObjectResponseAsync<MarketDescription>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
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

        /// <summary>
        /// Forwards to the overload that takes a CancellationToken, passing CancellationToken.None,
        /// so this read of a MarketDescriptionInfo cannot be cancelled; all filter and paging
        /// arguments pass through unchanged.
        /// </summary>
        public virtual global::System.Threading.Tasks.Task<MarketDescriptionInfo> GetCompanyMarketDescriptionsByIdInfoAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId)

        {
            return GetCompanyMarketDescriptionsByIdInfoAsync(id, conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, global::System.Threading.CancellationToken.None);
        }
    }
}


/*
 * Sends HTTP requests for the invoice setups and opportunity setups of a portal configuration
 * picked by parentId, and turns the replies into typed results. Each async method follows one
 * path: check required arguments, build an HttpRequestMessage with a clientId header and an Accept
 * media type, build a relative URL from the ids and any optional query values, let PrepareRequest
 * see the request and the URL builder, then send it through the instance's _httpClient. After
 * sending, it merges the headers, calls ProcessResponse, and either deserializes a 200 reply with
 * ReadObjectResponseAsync or throws ApiException. The overloads without a token forward to these
 * methods with CancellationToken.None, and the PUT and PATCH methods send a JSON body built with
 * JsonSerializerSettings.
 */
namespace ConnectWiseProxy.GeneratedProxy
{
    public partial class ConnectwiseManagePublicEndpointsClient : IConnectwiseManagePublicEndpointsClient
    {
        /// <summary>
        /// Gets a Count for the invoice setups of the portal configuration given by parentId. Each
        /// query argument that is null is left out of the URL, while clientId is required and
        /// travels as a header, not in the query. A 200 reply returns what ReadObjectResponseAsync
        /// yields, and any other status, or a 200 whose body reads as null, ends in ApiException.
        /// </summary>
        public virtual async global::System.Threading.Tasks.Task<global::ConnectWiseProxy.GeneratedProxy.Count> GetCompanyPortalConfigurationsByParentIdInvoiceSetupsCountAsync(int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, global::System.Nullable<int> page, global::System.Nullable<int> pageSize, global::System.Nullable<int> pageId, string clientId, global::System.Threading.CancellationToken cancellationToken)
        {
            // Every call uses the instance's client, and disposeClient_ stays false, so the
            // finally block at the end leaves the client open for later requests.
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                // The request is disposed when this block ends, including when the clientId check
                // below throws, so nothing built here outlives the call.
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // A null clientId throws before any network work, and TryAddWithoutValidation
                    // stores the value as given instead of letting the header parser reject it.
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");
                    else
                        request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));

                    request_.Method = new global::System.Net.Http.HttpMethod("GET");
                    // Parse throws on a malformed media type string, so this Accept value must
                    // stay a valid media type with its parameter.
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));

                    // The path has no leading slash, so it is resolved against the client's
                    // BaseAddress, and parentId is formatted with the invariant culture and
                    // escaped as one path segment.
                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    urlBuilder_.Append("company/portalConfigurations/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(parentId, global::System.Globalization.CultureInfo.InvariantCulture)));
                    urlBuilder_.Append("/invoiceSetups/count");
                    // The '?' is always added, and each present query value adds "name=value&";
                    // the trim after the last check removes either the lone '?' or the trailing
                    // '&'.
                    urlBuilder_.Append('?');
                    // Values go through Uri.EscapeDataString so that '=', '&' or spaces inside a
                    // condition cannot split the query; for example, conditions "id=5" is sent as
                    // conditions=id%3D5.
                    if (conditions != null)
                    {
                        // The parameter name is escaped too, but for these plain ASCII names the
                        // output equals the input.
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
                    // The nullable paging values are added only when they have a value, and a page
                    // of 0 or a negative size is sent unchanged because no range check is made
                    // here.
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
                    // Removes the last character. With parentId 7, conditions "id=5" and page 2,
                    // the builder holds ...7/invoiceSetups/count?conditions=id%3D5&page=2& and
                    // becomes ...count?conditions=id%3D5&page=2. With every query argument null,
                    // it holds ...count? and becomes ...count.
                    urlBuilder_.Length--;

                    // PrepareRequest gets the builder before it is turned into a string, so the
                    // URI set below reflects whatever state the builder has after this call.
                    PrepareRequest(client_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    // RelativeOrAbsolute accepts the relative path built above, and HttpClient
                    // combines it with BaseAddress when sending; a relative URI with no
                    // BaseAddress set makes SendAsync throw.
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    // ResponseHeadersRead returns as soon as the headers arrive and leaves the
                    // body unread on the connection. The body is read later inside this try, which
                    // is why the response is disposed only in the finally.
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        // Response headers and content headers go into one dictionary that is
                        // passed to ReadObjectResponseAsync and to ApiException. A key present in
                        // both keeps the content header's values, because those are written
                        // second.
                        var headers_ = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        // Content may be null, so content headers are copied only when both the
                        // content and its header collection exist.
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        // ProcessResponse runs before the status check, so it sees every reply,
                        // successful or not.
                        ProcessResponse(client_, response_);

                        var status_ = (int)response_.StatusCode;
                        // Only 200 counts as success; any other code, including other 2xx codes,
                        // falls to the ApiException branch.
                        if (status_ == 200)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<global::ConnectWiseProxy.GeneratedProxy.Count>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            // A 200 whose body yields a null object is treated as an error, and
                            // the exception carries the text returned by the read along with the
                            // status and headers.
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }

                            // Returning inside the try still runs the finally, so the response is
                            // disposed after the object has been read from it.
                            return objectResponse_.Object;
                        }
                        else
                        {
                            // The body is read as a string only to put it in the exception, and
                            // with no content the text passed is null. This read is not given the
                            // cancellation token.
                            var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
                        }
                    }
                    finally
                    {
                        // disposeResponse_ is set to true right after the send and never changed,
                        // so the response is released on every exit, whether by return or by
                        // throw.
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
        /// This overload forwards every argument unchanged and passes CancellationToken.None, so
        /// the call cannot be cancelled.
        /// </summary>
        public virtual System.Threading.Tasks.Task<global::System.Collections.Generic.ICollection<PortalConfigurationOpportunitySetup>> GetCompanyPortalConfigurationsByParentIdOpportunitySetupsAsync(int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, global::System.Nullable<int> page, global::System.Nullable<int> pageSize, global::System.Nullable<int> pageId, string clientId)
        {
            return GetCompanyPortalConfigurationsByParentIdOpportunitySetupsAsync(parentId, conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, global::System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Lists the opportunity setups of the portal configuration given by parentId as an
        /// ICollection, with the same query handling as the count request: each null argument is
        /// omitted, and clientId travels as a header. A 200 whose body reads as null throws
        /// ApiException, so callers get either a collection object or an exception, never null.
        /// </summary>
        public virtual async global::System.Threading.Tasks.Task<global::System.Collections.Generic.ICollection<PortalConfigurationOpportunitySetup>> GetCompanyPortalConfigurationsByParentIdOpportunitySetupsAsync(int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, global::System.Nullable<int> page, global::System.Nullable<int> pageSize, global::System.Nullable<int> pageId, string clientId, global::System.Threading.CancellationToken cancellationToken)
        {
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");
                    else
                        request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));

                    request_.Method = new global::System.Net.Http.HttpMethod("GET");
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));

                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    urlBuilder_.Append("company/portalConfigurations/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(parentId, global::System.Globalization.CultureInfo.InvariantCulture)));
                    // There is no count suffix here, so the same query building targets the
                    // collection itself; for parentId 7 with no query values, the final URL is
                    // company/portalConfigurations/7/opportunitySetups.
                    urlBuilder_.Append("/opportunitySetups");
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
                    // As in the count request, this drops the trailing '&' or, when no query value
                    // was given, the bare '?'.
                    urlBuilder_.Length--;

                    // The builder still holds the trimmed query at this point, so anything
                    // PrepareRequest adds comes after the last parameter.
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
                            // The type argument is the only difference from the single-object
                            // reads in this file, and it sets the type ReadObjectResponseAsync is
                            // asked to produce.
                            var objectResponse_ = await ReadObjectResponseAsync<global::System.Collections.Generic.ICollection<PortalConfigurationOpportunitySetup>>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }

                            return objectResponse_.Object;
                        }
                        else
                        {
                            var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            // A status such as 404 ends here, with the code both in the message
                            // text and as a separate argument, and the headers gathered above are
                            // passed along.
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
        /// This overload for the PUT that replaces the opportunity setup under parentId forwards
        /// body and clientId as given and passes CancellationToken.None.
        /// </summary>
        public virtual System.Threading.Tasks.Task<PortalConfigurationOpportunitySetup> PutCompanyPortalConfigurationsByParentIdOpportunitySetupsAsync(int parentId, string clientId, PortalConfigurationOpportunitySetup body)
        {
            return PutCompanyPortalConfigurationsByParentIdOpportunitySetupsAsync(parentId, clientId, body, global::System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Replaces the opportunity setup under parentId with body using a PUT and returns the
        /// setup from a 200 reply. body is checked before the request object is created and
        /// clientId just after it, and either one being null throws ArgumentNullException with no
        /// request sent.
        /// </summary>
        public virtual async global::System.Threading.Tasks.Task<PortalConfigurationOpportunitySetup> PutCompanyPortalConfigurationsByParentIdOpportunitySetupsAsync(int parentId, string clientId, PortalConfigurationOpportunitySetup body, global::System.Threading.CancellationToken cancellationToken)
        {
            if (body == null)
                throw new global::System.ArgumentNullException("body");

            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // Because body is checked first, a call with both body and clientId null
                    // reports body.
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");
                    else
                        request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));

                    // body is serialized with the instance's JsonSerializerSettings, so naming and
                    // null handling follow those settings, and StringContent encodes the resulting
                    // text as UTF-8.
                    var json_ = global::Newtonsoft.Json.JsonConvert.SerializeObject(body, JsonSerializerSettings);
                    var content_ = new global::System.Net.Http.StringContent(json_);
                    // This replaces the text/plain type that StringContent sets by default, and
                    // the new value carries no charset parameter.
                    content_.Headers.ContentType = global::System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                    request_.Method = new global::System.Net.Http.HttpMethod("PUT");
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));

                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    urlBuilder_.Append("company/portalConfigurations/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(parentId, global::System.Globalization.CultureInfo.InvariantCulture)));
                    // No '?' is appended for the PUT, so, unlike the GET requests, there is
                    // nothing to trim; for parentId 7 the URL is
                    // company/portalConfigurations/7/opportunitySetups.
                    urlBuilder_.Append("/opportunitySetups");

                    // PrepareRequest sees the request with its body already attached, because the
                    // content was set above.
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
                        // The updated setup is expected in a 200 reply, and any other status, even
                        // one whose body carries the saved object, throws ApiException.
                        if (status_ == 200)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<PortalConfigurationOpportunitySetup>(response_, headers_, cancellationToken).ConfigureAwait(false);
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

        public virtual System.Threading.Tasks.Task<PortalConfigurationOpportunitySetup> PatchCompanyPortalConfigurationsByParentIdOpportunitySetupsAsync(int parentId, string clientId, System.Collections.Generic.IEnumerable<PatchOperation> body)
        {
            return PatchCompanyPortalConfigurationsByParentIdOpportunitySetupsAsync(parentId, clientId, body, global::System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Applies a list of PatchOperation items to the opportunity setup under parentId with a
        /// PATCH to the same URL as the PUT, and returns the setup from a 200 reply. A null list
        /// throws before any work, while an empty list is still serialized and sent.
        /// </summary>
        public virtual async global::System.Threading.Tasks.Task<PortalConfigurationOpportunitySetup> PatchCompanyPortalConfigurationsByParentIdOpportunitySetupsAsync(int parentId, string clientId, System.Collections.Generic.IEnumerable<PatchOperation> body, global::System.Threading.CancellationToken cancellationToken)
        {
            if (body == null)
                throw new global::System.ArgumentNullException("body");

            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // As in the PUT, a null body is reported before a null clientId, because the
                    // body check runs first.
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");
                    else
                        request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));

                    // Newtonsoft serializes the enumerable as a JSON array with one element per
                    // PatchOperation, and the sequence is enumerated at this point, so a lazily
                    // built sequence runs here.
                    var json_ = global::Newtonsoft.Json.JsonConvert.SerializeObject(body, JsonSerializerSettings);
                    var content_ = new global::System.Net.Http.StringContent(json_);
                    content_.Headers.ContentType = global::System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                    // The PATCH sends only the listed operations, while the PUT above sends the
                    // whole setup; both use the same path and Accept value.
                    request_.Method = new global::System.Net.Http.HttpMethod("PATCH");
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));

                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    urlBuilder_.Append("company/portalConfigurations/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(parentId, global::System.Globalization.CultureInfo.InvariantCulture)));
                    urlBuilder_.Append("/opportunitySetups");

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
                        // The single-object handling is the same as in the PUT: only a 200 with a
                        // non-null object returns, and everything else throws ApiException.
                        if (status_ == 200)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<PortalConfigurationOpportunitySetup>(response_, headers_, cancellationToken).ConfigureAwait(false);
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
        /// This overload reads one opportunity setup by id and passes CancellationToken.None. id
        /// comes before parentId in the argument list, while parentId comes first in the URL.
        /// </summary>
        public virtual System.Threading.Tasks.Task<PortalConfigurationOpportunitySetup> GetCompanyPortalConfigurationsByParentIdOpportunitySetupsByIdAsync(int id, int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, global::System.Nullable<int> page, global::System.Nullable<int> pageSize, global::System.Nullable<int> pageId, string clientId)
        {
            return GetCompanyPortalConfigurationsByParentIdOpportunitySetupsByIdAsync(id, parentId, conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, global::System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Reads one opportunity setup, picked by id within the portal configuration given by
        /// parentId, and accepts the same optional query values as the list request. clientId is
        /// required, and a reply other than 200, or a 200 with a null object, throws ApiException.
        /// </summary>
        public virtual async global::System.Threading.Tasks.Task<PortalConfigurationOpportunitySetup> GetCompanyPortalConfigurationsByParentIdOpportunitySetupsByIdAsync(int id, int parentId, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, global::System.Nullable<int> page, global::System.Nullable<int> pageSize, global::System.Nullable<int> pageId, string clientId, global::System.Threading.CancellationToken cancellationToken)
        {
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");
                    else
                        request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));

                    request_.Method = new global::System.Net.Http.HttpMethod("GET");
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));

                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    urlBuilder_.Append("company/portalConfigurations/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(parentId, global::System.Globalization.CultureInfo.InvariantCulture)));
                    urlBuilder_.Append("/opportunitySetups/");
                    // id is escaped as its own segment after parentId; for id 3 and parentId 7 the
                    // path is company/portalConfigurations/7/opportunitySetups/3 before the query
                    // is added.
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)));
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
                    // With id 3, parentId 7 and only fields "name" given, the builder ends in
                    // /3?fields=name& and becomes /3?fields=name after this trim.
                    urlBuilder_.Length--;

                    PrepareRequest(client_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    // The same token is passed both to this send and to ReadObjectResponseAsync
                    // below, but not to the string read in the error branch.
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
                            var objectResponse_ = await ReadObjectResponseAsync<PortalConfigurationOpportunitySetup>(response_, headers_, cancellationToken).ConfigureAwait(false);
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
        /// This overload for replacing one opportunity setup by id forwards id, parentId, clientId
        /// and body unchanged and passes CancellationToken.None.
        /// </summary>
        public virtual System.Threading.Tasks.Task<PortalConfigurationOpportunitySetup> PutCompanyPortalConfigurationsByParentIdOpportunitySetupsByIdAsync(int id, int parentId, string clientId, PortalConfigurationOpportunitySetup body)
        {
            return PutCompanyPortalConfigurationsByParentIdOpportunitySetupsByIdAsync(id, parentId, clientId, body, global::System.Threading.CancellationToken.None);
        }
    }
}

/*
 * Wraps the HTTP endpoints for company types: create, read, delete, full replace, partial patch,
 * and listing the usages of one type. Each async operation builds an HttpRequestMessage with a
 * clientId header and, except delete, an Accept header carrying a vendor-specific JSON media type.
 * It then builds a relative URL in a StringBuilder and passes both to PrepareRequest before the
 * URL is fixed. The request goes through the shared _httpClient, the response headers are
 * gathered, and ProcessResponse sees the response. The status code is checked against exactly one
 * expected value; the body is then either deserialized through ReadObjectResponseAsync or turned
 * into an ApiException. The overloads without a CancellationToken forward to the cancellable ones
 * with CancellationToken.None.
 */
namespace ConnectWiseProxy.GeneratedProxy
{
    using System = global::System;

    public partial class ConnectwiseManagePublicEndpointsClient : global::ConnectWiseProxy.GeneratedProxy.IConnectwiseManagePublicEndpointsClient
    {
        /// <summary>
        /// POST Company/CompaniesTypes
        /// </summary>
        /// <returns>success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async global::System.Threading.Tasks.Task<global::ConnectWiseProxy.GeneratedProxy.CompanyType> PostCompanyCompaniesTypesAsync(string clientId, global::ConnectWiseProxy.GeneratedProxy.CompanyType body, global::System.Threading.CancellationToken cancellationToken)
        {
            // The body is checked before clientId, so when both are null the ArgumentNullException
            // names "body". Because the method is async, the exception is stored in the returned
            // task rather than thrown at the call site, and no request object is created.
            if (body == null)
                throw new global::System.ArgumentNullException("body");

            // The null-forgiving operator adds no runtime check, so the field must already hold a
            // client; a null field fails at the SendAsync call further down.
            var client_ = _httpClient!;
            // This flag is set to false and never changed here, so the finally block at the end
            // leaves the shared client alive for later calls.
            var disposeClient_ = false;
            try
            {
                // The using block disposes the request and the StringContent attached to it on
                // every exit path, including the clientId exception thrown just below.
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // clientId travels as a request header, not in the URL. A null value is
                    // rejected inside the using block, so the half-built request is still
                    // disposed. The Boolean result of TryAddWithoutValidation is not checked.
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");
                    else
                        request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));

                    // Serialization uses the class-level JsonSerializerSettings, so any naming or
                    // null-handling options set there shape every request body this class sends.
                    var json_ = global::Newtonsoft.Json.JsonConvert.SerializeObject(body, JsonSerializerSettings);
                    // A StringContent built from a string alone is UTF-8 with a text/plain type.
                    // The next line replaces that type with application/json, which also drops the
                    // charset parameter.
                    var content_ = new global::System.Net.Http.StringContent(json_);
                    // Setting ContentType on the content headers is required here because the
                    // content type belongs to the body, not to the request's own header
                    // collection.
                    content_.Headers.ContentType = global::System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                    request_.Method = new global::System.Net.Http.HttpMethod("POST");
                    // The Accept header asks for the vendor JSON media type with a version
                    // parameter. The same literal is repeated in every method here that sets
                    // Accept, so changing the requested version means editing each one.
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));

                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    urlBuilder_.Append("company/companies/types");

                    // PrepareRequest receives the builder before it is turned into a string, so it
                    // can still rewrite the URL as well as adjust the request; any edit it makes
                    // to the builder ends up in the final URI.
                    PrepareRequest(client_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    // RelativeOrAbsolute accepts either form, so an absolute URL written by
                    // PrepareRequest also works. A relative URI sent by a client with no
                    // BaseAddress makes SendAsync throw InvalidOperationException.
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    // ResponseHeadersRead completes once the headers arrive and leaves the body
                    // unread on the connection. That is why the response must be disposed in the
                    // finally block below. ConfigureAwait(false) avoids resuming on the caller's
                    // synchronization context.
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    // This flag stays true on every path here, so the finally block always
                    // disposes the response, including after the object is returned or an
                    // ApiException is thrown.
                    var disposeResponse_ = true;
                    try
                    {
                        // Response headers are copied first and content headers second. The
                        // indexer overwrites, so if a key appears in both, the content header's
                        // values win. The merged map goes both to deserialization and to any
                        // ApiException.
                        var headers_ = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        // Content is checked for null before its headers are read, so a response
                        // without content still yields a header map from the response headers
                        // alone.
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        // ProcessResponse runs before the status is examined, so it sees every
                        // response, error responses included, while the body is still unread.
                        ProcessResponse(client_, response_);

                        var status_ = (int)response_.StatusCode;
                        // Creation succeeds only on 201. Any other status, even another 2xx such
                        // as 200, falls to the else branch and becomes an ApiException.
                        if (status_ == 201)
                        {
                            // The helper returns a wrapper exposing both the deserialized Object
                            // and the raw Text, so the text can be put into an exception when no
                            // object results.
                            var objectResponse_ = await ReadObjectResponseAsync<global::ConnectWiseProxy.GeneratedProxy.CompanyType>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            // When deserialization yields no object, the call fails rather than
                            // returning null, and the raw response text is kept in the exception
                            // for diagnosis.
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        {
                            // On an unexpected status the whole body is read as a string, if there
                            // is any content, so the server's error message reaches the caller
                            // through the exception.
                            var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            // The status is written into the message: a 400 response gives "The
                            // HTTP status code of the response was not expected (400).", with the
                            // same number also in the exception's status field.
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
        /// GET Company/CompaniesTypes/{id}
        /// </summary>
        /// <returns>success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<global::ConnectWiseProxy.GeneratedProxy.CompanyType> GetCompanyCompaniesTypesByIdAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId)
        {
            // Forwards every argument unchanged with CancellationToken.None, so a call made
            // through this overload cannot be cancelled.
            return GetCompanyCompaniesTypesByIdAsync(id, conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, global::System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// GET Company/CompaniesTypes/{id}
        /// </summary>
        /// <returns>success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async global::System.Threading.Tasks.Task<global::ConnectWiseProxy.GeneratedProxy.CompanyType> GetCompanyCompaniesTypesByIdAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, global::System.Threading.CancellationToken cancellationToken)
        {
            var client_ = _httpClient!;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // Only clientId is required here; id is an int and cannot be null, and every
                    // query parameter may be null, in which case it is left out.
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");
                    else
                        request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));

                    // A GET carries no body, so unlike the create, replace and patch paths no
                    // content or content type is set.
                    request_.Method = new global::System.Net.Http.HttpMethod("GET");
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));

                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    // The trailing slash here must stay, because the id is appended directly after
                    // it.
                    urlBuilder_.Append("company/companies/types/");
                    // The id is formatted with the invariant culture and escaped. For id 42 the
                    // path becomes "company/companies/types/42"; for -1 it becomes
                    // "company/companies/types/-1", since the hyphen is not escaped.
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)));
                    // The question mark is appended unconditionally; if no query parameter
                    // follows, the trim after the parameters removes it again.
                    urlBuilder_.Append('?');
                    // Each string parameter is added only when it is non-null. An empty string is
                    // still sent, producing "conditions=" with no value.
                    if (conditions != null)
                    {
                        // Both name and value go through EscapeDataString, so reserved characters
                        // in a filter cannot split the query. For example "a=b&c" is sent as
                        // "a%3Db%26c". Each pair ends with '&', which the final trim cleans up.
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
                    // Nullable ints are added only when they have a value, so page = 0 is still
                    // sent as "page=0"; only null leaves the parameter out.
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
                    // Dropping the last character removes either the trailing '&' or the lone '?'.
                    // With conditions "x" and page 2, "types/42?conditions=x&page=2&" becomes
                    // "types/42?conditions=x&page=2". With no parameters, "types/42?" becomes
                    // "types/42".
                    urlBuilder_.Length--;

                    // The trim happens before this call, so PrepareRequest sees a well-formed URL
                    // and can append further parameters to it.
                    PrepareRequest(client_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    // Headers-only completion here too, so the body stream stays open until the
                    // response is disposed in the finally block.
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        // The merged header map is built before the status check, so it is
                        // available to both the success path and the exception path.
                        var headers_ = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        // Called with the response still unread, as in the other operations, so it
                        // may inspect status and headers without consuming the body.
                        ProcessResponse(client_, response_);

                        var status_ = (int)response_.StatusCode;
                        // A single record is returned only on 200; a 404 or any other code becomes
                        // an ApiException carrying the body text.
                        if (status_ == 200)
                        {
                            // The body is deserialized as one CompanyType; the query parameters
                            // above only shape what the server returns.
                            var objectResponse_ = await ReadObjectResponseAsync<global::ConnectWiseProxy.GeneratedProxy.CompanyType>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        {
                            // The body is read only on this failure path; on success the
                            // deserialization helper consumes it instead.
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
        /// DELETE Company/CompaniesTypes/{id}
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task DeleteCompanyCompaniesTypesByIdAsync(int id, string clientId)
        {
            // Forwards unchanged with CancellationToken.None, so the delete cannot be cancelled
            // through this overload.
            return DeleteCompanyCompaniesTypesByIdAsync(id, clientId, global::System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// DELETE Company/CompaniesTypes/{id}
        /// </summary>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async global::System.Threading.Tasks.Task DeleteCompanyCompaniesTypesByIdAsync(int id, string clientId, global::System.Threading.CancellationToken cancellationToken)
        {
            var client_ = _httpClient!;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // clientId is the only argument that can be null here, and it is rejected
                    // before anything is sent.
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");
                    else
                        request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));

                    // No Accept header is added and no body is attached. The request carries only
                    // what PrepareRequest or the client's default headers supply beyond clientId.
                    request_.Method = new global::System.Net.Http.HttpMethod("DELETE");

                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    // There is no query string on this path, so no question mark or
                    // trailing-character trim is needed, and the id ends the URL.
                    urlBuilder_.Append("company/companies/types/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)));

                    PrepareRequest(client_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    // Although no body is expected on success, the response is still read with
                    // headers-only completion and disposed in the finally block.
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        // On the success path this header map is not used; it only feeds the
                        // ApiException when the status is unexpected.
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
                        // Deletion succeeds only on 204 No Content. A 200 with a body, for
                        // instance, is reported as an unexpected status.
                        if (status_ == 204)
                        {
                            // Returning here skips reading any body; the finally block still
                            // disposes the response.
                            return;
                        }
                        else
                        {
                            var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            // The message, status, body text and merged headers go into the
                            // exception, so a caller catching it can tell a missing record from
                            // other failures by the status.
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
        /// PUT Company/CompaniesTypes/{id}
        /// </summary>
        /// <returns>success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<global::ConnectWiseProxy.GeneratedProxy.CompanyType> PutCompanyCompaniesTypesByIdAsync(int id, string clientId, global::ConnectWiseProxy.GeneratedProxy.CompanyType body)
        {
            // Forwards unchanged with CancellationToken.None; the cancellable overload does all
            // the checking.
            return PutCompanyCompaniesTypesByIdAsync(id, clientId, body, global::System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// PUT Company/CompaniesTypes/{id}
        /// </summary>
        /// <returns>success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async global::System.Threading.Tasks.Task<global::ConnectWiseProxy.GeneratedProxy.CompanyType> PutCompanyCompaniesTypesByIdAsync(int id, string clientId, global::ConnectWiseProxy.GeneratedProxy.CompanyType body, global::System.Threading.CancellationToken cancellationToken)
        {
            // As in create, the body is validated first, so a null body is reported even when
            // clientId is also null.
            if (body == null)
                throw new global::System.ArgumentNullException("body");

            var client_ = _httpClient!;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");
                    else
                        request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));

                    // The whole CompanyType is serialized and sent, so the server receives every
                    // property the settings emit, not just changed ones.
                    var json_ = global::Newtonsoft.Json.JsonConvert.SerializeObject(body, JsonSerializerSettings);
                    var content_ = new global::System.Net.Http.StringContent(json_);
                    content_.Headers.ContentType = global::System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                    // The verb is set after the content but before sending, so the order of these
                    // assignments has no effect on the request.
                    request_.Method = new global::System.Net.Http.HttpMethod("PUT");
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));

                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    urlBuilder_.Append("company/companies/types/");
                    // The id goes into the path exactly as in the read and delete paths,
                    // invariant-formatted and escaped.
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)));

                    PrepareRequest(client_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    // The response is read with headers-only completion, so it has to be disposed
                    // in the finally block below.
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
                        // Replacement succeeds only on 200. A 201 or 204 from the server is
                        // treated as unexpected.
                        if (status_ == 200)
                        {
                            // The updated record is read back from the response and returned
                            // instead of the body that was sent.
                            var objectResponse_ = await ReadObjectResponseAsync<global::ConnectWiseProxy.GeneratedProxy.CompanyType>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        {
                            // As elsewhere, the error body is read as text only when the status
                            // did not match.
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
        /// PATCH Company/CompaniesTypes/{id}
        /// </summary>
        /// <returns>success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<global::ConnectWiseProxy.GeneratedProxy.CompanyType> PatchCompanyCompaniesTypesByIdAsync(int id, string clientId, global::System.Collections.Generic.IEnumerable<global::ConnectWiseProxy.GeneratedProxy.PatchOperation> body)
        {
            // Forwards unchanged with CancellationToken.None, so a patch issued through this
            // overload cannot be cancelled.
            return PatchCompanyCompaniesTypesByIdAsync(id, clientId, body, global::System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// PATCH Company/CompaniesTypes/{id}
        /// </summary>
        /// <returns>success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async global::System.Threading.Tasks.Task<global::ConnectWiseProxy.GeneratedProxy.CompanyType> PatchCompanyCompaniesTypesByIdAsync(int id, string clientId, global::System.Collections.Generic.IEnumerable<global::ConnectWiseProxy.GeneratedProxy.PatchOperation> body, global::System.Threading.CancellationToken cancellationToken)
        {
            // Only a null sequence is rejected. An empty sequence passes and is serialized as
            // "[]", so a request with no operations is still sent.
            if (body == null)
                throw new global::System.ArgumentNullException("body");

            var client_ = _httpClient!;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");
                    else
                        request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));

                    // The operations are serialized as a JSON array with the shared settings. A
                    // lazily produced sequence is enumerated here, once, while the body is built.
                    var json_ = global::Newtonsoft.Json.JsonConvert.SerializeObject(body, JsonSerializerSettings);
                    var content_ = new global::System.Net.Http.StringContent(json_);
                    // The patch document is labelled application/json, the same as the other
                    // bodies in this class.
                    content_.Headers.ContentType = global::System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                    // The verb is built from the string "PATCH" in the same way as the others, so
                    // the request uses the standard PATCH method name.
                    request_.Method = new global::System.Net.Http.HttpMethod("PATCH");
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));

                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    urlBuilder_.Append("company/companies/types/");
                    // The target id is in the path; the operations in the body describe what to
                    // change on that record.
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
                        // A successful patch is 200, and the patched record is expected back in
                        // the body.
                        if (status_ == 200)
                        {
                            // The result is deserialized as a CompanyType, exactly as for read and
                            // replace.
                            var objectResponse_ = await ReadObjectResponseAsync<global::ConnectWiseProxy.GeneratedProxy.CompanyType>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        {
                            // On any other status the body text is kept for the exception, as in
                            // the other operations.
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
        /// GET Company/CompaniesTypes/{id}/Usages
        /// </summary>
        /// <returns>success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<global::ConnectWiseProxy.GeneratedProxy.Usage>> GetCompanyCompaniesTypesByIdUsagesAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId)
        {
            // Forwards unchanged with CancellationToken.None to the cancellable overload.
            return GetCompanyCompaniesTypesByIdUsagesAsync(id, conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, global::System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// GET Company/CompaniesTypes/{id}/Usages
        /// </summary>
        /// <returns>success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async global::System.Threading.Tasks.Task<System.Collections.Generic.ICollection<global::ConnectWiseProxy.GeneratedProxy.Usage>> GetCompanyCompaniesTypesByIdUsagesAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, global::System.Threading.CancellationToken cancellationToken)
        {
            var client_ = _httpClient!;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // Only clientId is required. All filter and paging arguments are optional, and
                    // each is left out of the query when null.
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");
                    else
                        request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));

                    request_.Method = new global::System.Net.Http.HttpMethod("GET");
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));

                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    urlBuilder_.Append("company/companies/types/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)));
                    // The usages segment follows the escaped id, giving for id 7 the path
                    // "company/companies/types/7/usages" before any query string.
                    urlBuilder_.Append("/usages");
                    // As in the single-record read, the question mark is added now and removed
                    // later if no parameter follows.
                    urlBuilder_.Append('?');
                    // The parameters are added in a fixed order. For conditions "x" and pageSize
                    // 25 the query is "?conditions=x&pageSize=25&" before the trim.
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
                        // Paging values are invariant-formatted. page 3 becomes "page=3", and 0 or
                        // negative values are sent as given, with no range check here.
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
                    // The trim turns "usages?conditions=x&pageSize=25&" into
                    // "usages?conditions=x&pageSize=25", or "usages?" into "usages" when nothing
                    // was set.
                    urlBuilder_.Length--;

                    PrepareRequest(client_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    // The usages response is read with headers-only completion as well, so the
                    // finally block must dispose it.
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
                        // The list is returned only on 200; any other status raises ApiException
                        // with the body text.
                        if (status_ == 200)
                        {
                            // The body is deserialized as a collection of Usage. An empty
                            // collection is not null, so it passes the check below and is returned
                            // as is.
                            var objectResponse_ = await ReadObjectResponseAsync<System.Collections.Generic.ICollection<global::ConnectWiseProxy.GeneratedProxy.Usage>>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        {
                            var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            // The unexpected status is reported the same way as in every other
                            // operation, with the merged headers attached.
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
        /// GET Company/CompaniesTypes/{id}/Usages
        /// </summary>
        /// <returns>success</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<global::ConnectWiseProxy.GeneratedProxy.Usage>> GetCompanyCompaniesTypesByIdUsagesListAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId)
        {
            // Forwards every argument unchanged with CancellationToken.None, so a call made
            // through this overload cannot be cancelled.
            return GetCompanyCompaniesTypesByIdUsagesListAsync(id, conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, global::System.Threading.CancellationToken.None);
        }
    }
}

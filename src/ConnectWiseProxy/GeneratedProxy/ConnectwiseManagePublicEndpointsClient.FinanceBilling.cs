namespace ConnectWiseProxy.GeneratedProxy
{
	using System = global::System;

    public partial class ConnectwiseManagePublicEndpointsClient : IConnectwiseManagePublicEndpointsClient
    {
        #pragma warning disable 8603, 8604, 8625

        /// <summary>Get a count of the number of billing statuses that match the specified conditions.  Case Sensitive Fields: +string, +$referenceId.</summary>
        /// <remarks>Get the count of billing statuses</remarks>
        /// <param name="conditions">You can use conditions to filter the result set (e.g. GET /sales/opportunities?conditions=closedFlag=false and expectedCloseDate = [2017-10-10])</param>
        /// <param name="childConditions">You can use childConditions to filter collection attributes (e.g., GET /company/companies?childConditions=invoices/id in (1,2,3))</param>
        /// <param name="customFieldConditions">You can use customFieldConditions to filter CustomField Attributes.  ( e.g. GET /company/companies?customFieldConditions=2891 contains &amp;apos;Disa&amp;apos;)</param>
        /// <param name="orderBy">You can use order by to sort results by any field (e.g. GET /sales/opportunities?orderBy=expectedCloseDate desc,displayOrder asc).</param>
        /// <param name="fields">You can limit the fields returned (e.g. GET /sales/opportunities?fields=id,name)</param>
        /// <param name="page">Specifies which page (by the page size) is returned from a query</param>
        /// <param name="pageSize">Specifies the page size (the results that are returned from a query). The maximum page size is 1000 for most endpoints.</param>
        /// <param name="pageId">The ID of the first object in the current page.</param>
        /// <param name="clientId">This is not being used, placeholder in for backwards compatibility.</param>
        /// <returns>OK</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async global::System.Threading.Tasks.Task<Count> GetFinanceBillingStatusesCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, global::System.Threading.CancellationToken cancellationToken)
        {
            // disposeClient_ is always false here, so the shared _httpClient is never disposed by
            // this call. The finally below exists only for that flag.
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // clientId is checked inside the request's using block, so a null value throws
                    // ArgumentNullException before anything is sent. The request is still disposed
                    // on the way out.
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");
                    // TryAddWithoutValidation sends the value as given, without header-format
                    // checks. A value the header collection rejects is dropped silently and raises
                    // no error.
                    request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));

                    request_.Method = new global::System.Net.Http.HttpMethod("GET");
                    // The versioned vendor media type in Accept chooses the API version the server
                    // answers with. The models deserialized below assume that version.
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));
                    
                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    urlBuilder_.Append("finance/billingStatuses/count"); 
                    urlBuilder_.Append('?');
                    if (conditions != null)
                    {
                        // Both the name and the value are percent-escaped, so the spaces, '=', '&'
                        // and brackets in condition expressions reach the server as a single
                        // value. For example, "closedFlag=false" is sent as
                        // "conditions=closedFlag%3Dfalse".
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
                        // ConvertToString with InvariantCulture keeps numbers free of
                        // culture-specific formatting. For example, page 2 is sent as "page=2".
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
                    // Every query parameter is written with a trailing '&'; dropping the last
                    // character removes that separator. When no parameter was added, it removes
                    // the '?' appended above, leaving just "finance/billingStatuses/count". Any
                    // new parameter has to keep the trailing '&' or this line will cut into its
                    // value.
                    urlBuilder_.Length--;
            
                    // PrepareRequest gets the builder before it is turned into a string, so it can
                    // still change the relative URL. The Uri is made from the builder's text
                    // afterwards, so edits made there take effect.
                    PrepareRequest(client_, request_, urlBuilder_);
                    var url_ = urlBuilder_.ToString();
                    // RelativeOrAbsolute accepts the relative path as it stands. When the request
                    // is sent, HttpClient resolves it against its BaseAddress.
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    // ResponseHeadersRead returns once the headers arrive, so the body is still
                    // streaming from the connection. The response must stay undisposed until the
                    // body has been read further down, which is why disposal happens in the inner
                    // finally and not right here.
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        // Response and content headers are merged into one dictionary so that
                        // ApiException and ReadObjectResponseAsync see them all. Content headers
                        // are written second, so on a duplicate name the content header's value
                        // replaces the response header's.
                        var headers_ = global::System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        // ProcessResponse runs after the headers are collected and before the
                        // status is checked, on every response including errors.
                        ProcessResponse(client_, response_);

                        var status_ = (int)response_.StatusCode;

                        // Only 200 counts as success. Any other status, including other 2xx codes,
                        // throws ApiException with the raw body text.
                        if (status_ == 200)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Count>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            // A 200 reply whose body deserializes to null, such as the literal
                            // "null", is treated as an error rather than returned to the caller.
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        {
                            // The body is read as text only to go into the exception. A null
                            // Content yields a null body text instead of an exception.
                            var responseText_ = ( response_.Content == null ) ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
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

        /// <summary>Lists billing statuses that match the specified conditions.  Case Sensitive Fields: +string, +$referenceId.</summary>
        /// <remarks>List the billing status</remarks>
        /// <param name="conditions">You can use conditions to filter the result set (e.g. GET /sales/opportunities?conditions=closedFlag=false and expectedCloseDate = [2017-10-10])</param>
        /// <param name="childConditions">You can use childConditions to filter collection attributes (e.g., GET /company/companies?childConditions=invoices/id in (1,2,3))</param>
        /// <param name="customFieldConditions">You can use customFieldConditions to filter CustomField Attributes.  ( e.g. GET /company/companies?customFieldConditions=2891 contains &amp;apos;Disa&amp;apos;)</param>
        /// <param name="orderBy">You can use order by to sort results by any field (e.g. GET /sales/opportunities?orderBy=expectedCloseDate desc,displayOrder asc).</param>
        /// <param name="fields">You can limit the fields returned (e.g. GET /sales/opportunities?fields=id,name)</param>
        /// <param name="page">Specifies which page (by the page size) is returned from a query</param>
        /// <param name="pageSize">Specifies the page size (the results that are returned from a query). The maximum page size is 1000 for most endpoints.</param>
        /// <param name="pageId">The ID of the first object in the current page.</param>
        /// <param name="clientId">This is not being used, placeholder in for backwards compatibility.</param>
        /// <returns>OK</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BillingStatusInfo>> GetFinanceBillingStatusesInfoAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId)
        {
            // This overload passes CancellationToken.None, so the request cannot be cancelled by
            // the caller.
            return GetFinanceBillingStatusesInfoAsync(conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, global::System.Threading.CancellationToken.None);
        }

        /// <summary>Lists billing statuses that match the specified conditions.  Case Sensitive Fields: +string, +$referenceId.</summary>
        /// <remarks>List the billing status</remarks>
        /// <param name="conditions">You can use conditions to filter the result set (e.g. GET /sales/opportunities?conditions=closedFlag=false and expectedCloseDate = [2017-10-10])</param>
        /// <param name="childConditions">You can use childConditions to filter collection attributes (e.g., GET /company/companies?childConditions=invoices/id in (1,2,3))</param>
        /// <param name="customFieldConditions">You can use customFieldConditions to filter CustomField Attributes.  ( e.g. GET /company/companies?customFieldConditions=2891 contains &amp;apos;Disa&amp;apos;)</param>
        /// <param name="orderBy">You can use order by to sort results by any field (e.g. GET /sales/opportunities?orderBy=expectedCloseDate desc,displayOrder asc).</param>
        /// <param name="fields">You can limit the fields returned (e.g. GET /sales/opportunities?fields=id,name)</param>
        /// <param name="page">Specifies which page (by the page size) is returned from a query</param>
        /// <param name="pageSize">Specifies the page size (the results that are returned from a query). The maximum page size is 1000 for most endpoints.</param>
        /// <param name="pageId">The ID of the first object in the current page.</param>
        /// <param name="clientId">This is not being used, placeholder in for backwards compatibility.</param>
        /// <returns>OK</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async global::System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BillingStatusInfo>> GetFinanceBillingStatusesInfoAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, global::System.Threading.CancellationToken cancellationToken)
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
                    // This builds the same query as the count call, but the 200 body is read as a
                    // collection of BillingStatusInfo.
                    urlBuilder_.Append("finance/billingStatuses/info"); 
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
                    // This removes the final '&', or the lone '?' when every filter is null.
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
                            // Deserialization happens only on the 200 path. An empty JSON array is
                            // not null, so it is returned as an empty collection.
                            var objectResponse_ = await ReadObjectResponseAsync<System.Collections.Generic.ICollection<BillingStatusInfo>>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        {
                            var responseText_ = ( response_.Content == null ) ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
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

        /// <summary>Get a count of the number of billing status infos that match the specified conditions.  Case Sensitive Fields: +string, +$referenceId.</summary>
        /// <param name="conditions">You can use conditions to filter the result set (e.g. GET /sales/opportunities?conditions=closedFlag=false and expectedCloseDate = [2017-10-10])</param>
        /// <param name="childConditions">You can use childConditions to filter collection attributes (e.g., GET /company/companies?childConditions=invoices/id in (1,2,3))</param>
        /// <param name="customFieldConditions">You can use customFieldConditions to filter CustomField Attributes.  ( e.g. GET /company/companies?customFieldConditions=2891 contains &amp;apos;Disa&amp;apos;)</param>
        /// <param name="orderBy">You can use order by to sort results by any field (e.g. GET /sales/opportunities?orderBy=expectedCloseDate desc,displayOrder asc).</param>
        /// <param name="fields">You can limit the fields returned (e.g. GET /sales/opportunities?fields=id,name)</param>
        /// <param name="page">Specifies which page (by the page size) is returned from a query</param>
        /// <param name="pageSize">Specifies the page size (the results that are returned from a query). The maximum page size is 1000 for most endpoints.</param>
        /// <param name="pageId">The ID of the first object in the current page.</param>
        /// <param name="clientId">This is not being used, placeholder in for backwards compatibility.</param>
        /// <returns>OK</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Count> GetFinanceBillingStatusesInfoCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId)
        {
            return GetFinanceBillingStatusesInfoCountAsync(conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, global::System.Threading.CancellationToken.None);
        }

        /// <summary>Get a count of the number of billing status infos that match the specified conditions.  Case Sensitive Fields: +string, +$referenceId.</summary>
        /// <param name="conditions">You can use conditions to filter the result set (e.g. GET /sales/opportunities?conditions=closedFlag=false and expectedCloseDate = [2017-10-10])</param>
        /// <param name="childConditions">You can use childConditions to filter collection attributes (e.g., GET /company/companies?childConditions=invoices/id in (1,2,3))</param>
        /// <param name="customFieldConditions">You can use customFieldConditions to filter CustomField Attributes.  ( e.g. GET /company/companies?customFieldConditions=2891 contains &amp;apos;Disa&amp;apos;)</param>
        /// <param name="orderBy">You can use order by to sort results by any field (e.g. GET /sales/opportunities?orderBy=expectedCloseDate desc,displayOrder asc).</param>
        /// <param name="fields">You can limit the fields returned (e.g. GET /sales/opportunities?fields=id,name)</param>
        /// <param name="page">Specifies which page (by the page size) is returned from a query</param>
        /// <param name="pageSize">Specifies the page size (the results that are returned from a query). The maximum page size is 1000 for most endpoints.</param>
        /// <param name="pageId">The ID of the first object in the current page.</param>
        /// <param name="clientId">This is not being used, placeholder in for backwards compatibility.</param>
        /// <returns>OK</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async global::System.Threading.Tasks.Task<Count> GetFinanceBillingStatusesInfoCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, global::System.Threading.CancellationToken cancellationToken)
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
                    // The "info/count" path returns a Count over billing status infos, separate
                    // from "finance/billingStatuses/count".
                    urlBuilder_.Append("finance/billingStatuses/info/count"); 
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
                    // The same trailing-separator trim applies here. With no filters the URL is
                    // just "finance/billingStatuses/info/count".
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
                            var objectResponse_ = await ReadObjectResponseAsync<Count>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        {
                            var responseText_ = ( response_.Content == null ) ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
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

        /// <summary>Lists billing terms that match the specified conditions.  Case Sensitive Fields: +string, +$referenceId.</summary>
        /// <remarks>List the billing terms</remarks>
        /// <param name="conditions">You can use conditions to filter the result set (e.g. GET /sales/opportunities?conditions=closedFlag=false and expectedCloseDate = [2017-10-10])</param>
        /// <param name="childConditions">You can use childConditions to filter collection attributes (e.g., GET /company/companies?childConditions=invoices/id in (1,2,3))</param>
        /// <param name="customFieldConditions">You can use customFieldConditions to filter CustomField Attributes.  ( e.g. GET /company/companies?customFieldConditions=2891 contains &amp;apos;Disa&amp;apos;)</param>
        /// <param name="orderBy">You can use order by to sort results by any field (e.g. GET /sales/opportunities?orderBy=expectedCloseDate desc,displayOrder asc).</param>
        /// <param name="fields">You can limit the fields returned (e.g. GET /sales/opportunities?fields=id,name)</param>
        /// <param name="page">Specifies which page (by the page size) is returned from a query</param>
        /// <param name="pageSize">Specifies the page size (the results that are returned from a query). The maximum page size is 1000 for most endpoints.</param>
        /// <param name="pageId">The ID of the first object in the current page.</param>
        /// <param name="clientId">This is not being used, placeholder in for backwards compatibility.</param>
        /// <returns>OK</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BillingTerm>> GetFinanceBillingTermsAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId)
        {
            return GetFinanceBillingTermsAsync(conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, global::System.Threading.CancellationToken.None);
        }

        /// <summary>Lists billing terms that match the specified conditions.  Case Sensitive Fields: +string, +$referenceId.</summary>
        /// <remarks>List the billing terms</remarks>
        /// <param name="conditions">You can use conditions to filter the result set (e.g. GET /sales/opportunities?conditions=closedFlag=false and expectedCloseDate = [2017-10-10])</param>
        /// <param name="childConditions">You can use childConditions to filter collection attributes (e.g., GET /company/companies?childConditions=invoices/id in (1,2,3))</param>
        /// <param name="customFieldConditions">You can use customFieldConditions to filter CustomField Attributes.  ( e.g. GET /company/companies?customFieldConditions=2891 contains &amp;apos;Disa&amp;apos;)</param>
        /// <param name="orderBy">You can use order by to sort results by any field (e.g. GET /sales/opportunities?orderBy=expectedCloseDate desc,displayOrder asc).</param>
        /// <param name="fields">You can limit the fields returned (e.g. GET /sales/opportunities?fields=id,name)</param>
        /// <param name="page">Specifies which page (by the page size) is returned from a query</param>
        /// <param name="pageSize">Specifies the page size (the results that are returned from a query). The maximum page size is 1000 for most endpoints.</param>
        /// <param name="pageId">The ID of the first object in the current page.</param>
        /// <param name="clientId">This is not being used, placeholder in for backwards compatibility.</param>
        /// <returns>OK</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async global::System.Threading.Tasks.Task<System.Collections.Generic.ICollection<BillingTerm>> GetFinanceBillingTermsAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, global::System.Threading.CancellationToken cancellationToken)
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
                    // This lists billing terms using the shared filter, sort and paging
                    // parameters.
                    urlBuilder_.Append("finance/billingTerms"); 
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
                    // This removes the final '&', or the lone '?' when every filter is null.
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
                            var objectResponse_ = await ReadObjectResponseAsync<System.Collections.Generic.ICollection<BillingTerm>>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        {
                            var responseText_ = ( response_.Content == null ) ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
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

        /// <summary>Adds a new billing term. The added billing term will be returned if successful.</summary>
        /// <remarks>Create a billing term</remarks>
        /// <param name="clientId">This is not being used, placeholder in for backwards compatibility.</param>
        /// <returns>OK</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<BillingTerm> PostFinanceBillingTermsAsync(string clientId, BillingTerm body)
        {
            return PostFinanceBillingTermsAsync(clientId, body, global::System.Threading.CancellationToken.None);
        }

        /// <summary>Adds a new billing term. The added billing term will be returned if successful.</summary>
        /// <remarks>Create a billing term</remarks>
        /// <param name="clientId">This is not being used, placeholder in for backwards compatibility.</param>
        /// <returns>OK</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async global::System.Threading.Tasks.Task<BillingTerm> PostFinanceBillingTermsAsync(string clientId, BillingTerm body, global::System.Threading.CancellationToken cancellationToken)
        {
            // body is checked before the client and request are set up, so a null body fails
            // without creating any request.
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

                    // The body is serialized with the class's JsonSerializerSettings, the same
                    // settings used when reading responses. A change there affects both
                    // directions.
                    var json_ = Newtonsoft.Json.JsonConvert.SerializeObject(body, JsonSerializerSettings);
                    var content_ = new global::System.Net.Http.StringContent(json_);
                    // The request body is declared as plain application/json. The versioned vendor
                    // type is used only in Accept.
                    content_.Headers.ContentType = global::System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                    request_.Method = new global::System.Net.Http.HttpMethod("POST");
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));
                    
                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    // A POST carries no query string, so no '?' is added and no trim is needed.
                    urlBuilder_.Append("finance/billingTerms"); 
            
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

                        // Only 201 is accepted for creation. A 200 from the server would throw
                        // ApiException even if a term was created.
                        if (status_ == 201)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<BillingTerm>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        {
                            var responseText_ = ( response_.Content == null ) ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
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

        /// <summary>Gets the billing term with the specified identifier.  Case Sensitive Fields: +string, +$referenceId.</summary>
        /// <remarks>Get a billing term</remarks>
        /// <param name="conditions">You can use conditions to filter the result set (e.g. GET /sales/opportunities?conditions=closedFlag=false and expectedCloseDate = [2017-10-10])</param>
        /// <param name="childConditions">You can use childConditions to filter collection attributes (e.g., GET /company/companies?childConditions=invoices/id in (1,2,3))</param>
        /// <param name="customFieldConditions">You can use customFieldConditions to filter CustomField Attributes.  ( e.g. GET /company/companies?customFieldConditions=2891 contains &amp;apos;Disa&amp;apos;)</param>
        /// <param name="orderBy">You can use order by to sort results by any field (e.g. GET /sales/opportunities?orderBy=expectedCloseDate desc,displayOrder asc).</param>
        /// <param name="fields">You can limit the fields returned (e.g. GET /sales/opportunities?fields=id,name)</param>
        /// <param name="page">Specifies which page (by the page size) is returned from a query</param>
        /// <param name="pageSize">Specifies the page size (the results that are returned from a query). The maximum page size is 1000 for most endpoints.</param>
        /// <param name="pageId">The ID of the first object in the current page.</param>
        /// <param name="clientId">This is not being used, placeholder in for backwards compatibility.</param>
        /// <returns>OK</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<BillingTerm> GetFinanceBillingTermsByIdAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId)
        {
            // This overload passes CancellationToken.None. id and the filter parameters go
            // unchanged to the cancellable overload.
            return GetFinanceBillingTermsByIdAsync(id, conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, global::System.Threading.CancellationToken.None);
        }
    }
}

#pragma warning disable 114
namespace ConnectWiseProxy.GeneratedProxy
{
    #pragma warning restore 108
    public partial class ConnectwiseManagePublicEndpointsClient : IConnectwiseManagePublicEndpointsClient
    {
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>OK</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<System.Collections.Generic.ICollection<ChargeCodeExpenseType>> GetTimeInfoChargeCodeExpenseTypesAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken)
        {
            // The shared _httpClient is borrowed rather than owned. disposeClient_ stays false, so
            // the finally block below never disposes it, and the same client can serve later
            // calls.
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // A null clientId throws ArgumentNullException before anything is sent. An
                    // empty string passes this check and is sent as an empty header value.
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");
                    else
                        request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
                    
                    request_.Method = new global::System.Net.Http.HttpMethod("GET");
                    // The Accept header pins the response media type and version. Changing it can
                    // change which response shape the server returns for ChargeCodeExpenseType.
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));
                    
                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    // The path is relative. Because of UriKind.RelativeOrAbsolute below,
                    // HttpClient resolves it against its BaseAddress when the request is sent.
                    urlBuilder_.Append("time/info/chargeCodeExpenseTypes");
                    // Operation Query Parameters
                    urlBuilder_.Append('?');
                    // Each query parameter is appended only when it is non-null, and every pair
                    // ends with '&'. Both the name and the value are escaped, so a condition such
                    // as id=5 goes out as conditions=id%3D5.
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
                    // The nullable ints are formatted with InvariantCulture, so page 2 always
                    // becomes "2" whatever the thread's culture is. A zero or negative value is
                    // not rejected here and is sent as given.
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
                    // This drops the last character, which is either the trailing '&' of the last
                    // pair or the lone '?' when no parameters were given. For example,
                    // "...Types?page=2&" becomes "...Types?page=2", and "...Types?" becomes
                    // "...Types". Removing this line would leave a dangling separator on every
                    // URL.
                    urlBuilder_.Length--;
                    
                    // PrepareRequest receives the builder before it is turned into a string, so
                    // any change it makes to the URL is included in the request.
                    PrepareRequest(client_, request_, urlBuilder_);
                    
                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);
                    
                    // ResponseHeadersRead returns once the headers arrive and leaves the body
                    // unbuffered. The response therefore holds the connection until it is disposed
                    // in the finally block below.
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        // The response headers and the content headers are merged into one
                        // dictionary that is passed to the reader and to ApiException. When a key
                        // appears in both, the content header's value wins because it is written
                        // second.
                        var headers_ = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }
                        
                        // ProcessResponse runs before the status is examined, so it sees every
                        // response, including those that will throw.
                        ProcessResponse(client_, response_);

                        var status_ = (int)response_.StatusCode;
                        // Only 200 counts as success. Any other code, including other 2xx codes,
                        // falls through to the ApiException branch.
                        if (status_ == 200)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<System.Collections.Generic.ICollection<ChargeCodeExpenseType>>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            // A 200 whose body deserializes to null, such as a literal null, is
                            // treated as an error rather than returned. An empty JSON array is not
                            // null and is returned as an empty collection.
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        {
                            // A missing content object yields null text instead of throwing.
                            // Otherwise the raw body is read so that ApiException carries the
                            // server's error payload.
                            var responseText_ = await (response_.Content == null ? global::System.Threading.Tasks.Task.FromResult<string>(null) : response_.Content.ReadAsStringAsync()).ConfigureAwait(false);
                            throw new ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
                        }
                    }
                    finally
                    {
                        // disposeResponse_ is never cleared here, so the response is always
                        // disposed. This happens after the body has been read or the exception has
                        // been built.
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
        /// getTimeInfoChargeCodeExpenseTypesCount
        /// </summary>
        /// <param name="conditions">
        /// ### Conditions
        /// `Operators: 'startswith', '&gt;', '&lt;', '&gt;=', '&lt;=', 'contains', '!=', '='`
        /// ### Child Conditions
        /// `Not Supported Yet`
        /// 
        /// </param>
        /// <param name="childConditions"></param>
        /// <param name="customFieldConditions"></param>
        /// <param name="orderBy">
        /// #### Sample Usage
        /// ?orderBy=fieldname1 asc, fieldname2 desc
        /// If not declared 'asc' will be used as default ordering
        /// </param>
        /// <param name="fields">
        /// #### Sample Usage
        /// ?fields=field1,field2,field3
        /// #### Available Fields
        /// - **id** `integer`     *The record id*
        /// - **recordType** `string`     *This is a unique ID that represents the type of resource you are connecting to. Example: ServiceTicket, ProjectTicket, SalesOpportunity, Company, Contact, Activity, Agreement, etc.*
        /// - **billableOption** `string`     *Indicates if this is Billable, DoNotBill, NoCharge or NoDefault. NoDefault indicates that the Company's billing preference should be used. Please note that if Billable and Attached Invoice (BillableOption) are changed and a pre-invoice exists, a transaction will be posted against the pre-invoice to update the amounts. Billing type of "Unapproved" is allowed for Add requests but not for Edit requests or Update transactions.*
        /// - **hourlyCost** `number`     *The expected hourly expense pay for this charge code.*
        /// - **hourlyRate** `number`     *The expected hourly pay for this charge code.*
        /// - **name** `string`     *The name assigned to this type of time entry. Please limit this to no more than 250 characters.*
        /// - **notes** `string`     *Any notes about the time entry type that you would like to be noted within the system.*
        /// - **prorateRate** `boolean`     *When checked the prorate rate is used to enter time.*
        /// - **workType** `string`     *Designates if this work type is used for Time - Charges only, Time - Charges + Expense Additions, Time - Charges + Expense Deletions, Time Expense only*
        /// - **workRole** `ProjectTeamWorkRole`     *Many to one relationship with the WorkRole table. This represents the work role typically assigned to employees when they work on tickets. Please note that if the work role on a pre-invoiced time entry is changed, a pre-invoice transaction will be created with a zero dollar amount and new work role name in the description. Also, the total amount in the invoice preview (if not finalized) will be the original invoiced amount plus the rate for the new More... work role.*
        ///   - **recordType** `string`     *This is a unique ID that represents the type of resource you are connecting to. Example: ServiceTicket, ProjectTicket, SalesOpportunity, Company, Contact, Activity, Agreement, etc.*
        /// - **workRate** `ProjectTeamWorkRate`     *Many to one relationship with the WorkRate table. This represents the work rate typically assigned to employees when they work on tickets. Please note that if the work rate on a pre-invoiced time entry is changed, a pre-invoice transaction will be created with a zero dollar amount and new work role name in the description. Also, the total amount in the invoice preview (if not finalized) will be the original invoiced amount plus the rate for the new work role.*
        ///   - **recordType** `string`     *This is a unique ID that represents the type of resource you are connecting to. Example: ServiceTicket, ProjectTicket, SalesOpportunity, Company, Contact, Activity, Agreement, etc.*
        /// - **businessUnit** `ObjectReference`     *The object reference object of this expense entry.*
        /// - **locationId** `integer`     *The id of the location assigned to this type of expense charge*
        /// - **_info** `ObjectReference`     *The _info custom object*
        /// </param>
        /// <param name="page">The current page object to be retrieved</param>
        /// <param name="pageSize">The maximum number of results to retrieve per page</param>
        /// <param name="pageId">The page id to use for "next" queries. Available for entities using indexed paging.</param>
        /// <param name="clientId">This is a unique identifier that applications are required to present in order to successfully make API calls.</param>
        /// <returns>OK</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Count> GetTimeInfoChargeCodeExpenseTypesCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId)
        {
            // This overload passes CancellationToken.None, so the call cannot be cancelled by the
            // caller.
            return GetTimeInfoChargeCodeExpenseTypesCountAsync(conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, System.Threading.CancellationToken.None);
        }
    
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>OK</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<Count> GetTimeInfoChargeCodeExpenseTypesCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken)
        {
            // The client is borrowed and never disposed here, as in the other operations.
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // A null clientId throws before any request is sent. The header is added
                    // without validation, so an unusual value is not rejected locally.
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");
                    else
                        request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
                    
                    request_.Method = new global::System.Net.Http.HttpMethod("GET");
                    // This uses the same pinned Accept media type and version as the list call.
                    // The Count shape depends on it.
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));
                    
                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    // This count endpoint accepts the same query parameters as the list call. Any
                    // paging values given here are still sent.
                    urlBuilder_.Append("time/info/chargeCodeExpenseTypes/count");
                    // Operation Query Parameters
                    urlBuilder_.Append('?');
                    // Parameters are appended in a fixed order, and a null argument omits that
                    // parameter entirely rather than sending an empty value.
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
                    // This strips the trailing '&', or the '?' when no filters were given. For
                    // example, "count?conditions=x&" becomes "count?conditions=x".
                    urlBuilder_.Length--;
                    
                    // The URL is finalized only after PrepareRequest has had a chance to alter the
                    // builder.
                    PrepareRequest(client_, request_, urlBuilder_);
                    
                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);
                    
                    // The response body is read lazily, so disposal in the finally block below is
                    // what releases the connection.
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        // Content headers overwrite response headers that have the same name when
                        // the two are merged.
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
                        // Success is 200 only, and a null Count in the body is rejected.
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
                            // The error body is captured as text, which is null when the response
                            // has no content.
                            var responseText_ = await (response_.Content == null ? global::System.Threading.Tasks.Task.FromResult<string>(null) : response_.Content.ReadAsStringAsync()).ConfigureAwait(false);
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
                // This stays false, so the borrowed client survives the call.
                if (disposeClient_)
                    client_.Dispose();
            }
        }
    
        /// <summary>
        /// getTimeSchedulestopwatches
        /// </summary>
        /// <param name="conditions">
        /// ### Conditions
        /// `Operators: 'startswith', '&gt;', '&lt;', '&gt;=', '&lt;=', 'contains', '!=', '='`
        /// ### Child Conditions
        /// `Not Supported Yet`
        /// 
        /// </param>
        /// <param name="childConditions"></param>
        /// <param name="customFieldConditions"></param>
        /// <param name="orderBy">
        /// #### Sample Usage
        /// ?orderBy=fieldname1 asc, fieldname2 desc
        /// If not declared 'asc' will be used as default ordering
        /// </param>
        /// <param name="fields">
        /// #### Sample Usage
        /// ?fields=field1,field2,field3
        /// #### Available Fields
        /// - **id** `integer`     *The record id*
        /// - **recordType** `string`     *This is a unique ID that represents the type of resource you are connecting to. Example: ServiceTicket, ProjectTicket, SalesOpportunity, Company, Contact, Activity, Agreement, etc.*
        /// - **scheduleEntryId** `integer`     *ScheduleEntry Id for which to get the remaining time for*
        /// - **timeStart** `string`     *The time the schedule stopwatch was started*
        /// - **timeEnd** `string`     *The time the schedule stopwatch was ended*
        /// - **scheduleEntry** `ScheduleStopwatchScheduleEntry`     *Object of the ScheduleEntry Entity*
        ///   - **id** `integer`     *The ID of the ScheduleEntry*
        /// - **_info** `ObjectReference`     *The _info custom object*
        /// </param>
        /// <param name="page">The current page object to be retrieved</param>
        /// <param name="pageSize">The maximum number of results to retrieve per page</param>
        /// <param name="pageId">The page id to use for "next" queries. Available for entities using indexed paging.</param>
        /// <param name="clientId">This is a unique identifier that applications are required to present in order to successfully make API calls.</param>
        /// <returns>OK</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<ScheduleStopwatch>> GetTimeSchedulestopwatchesAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId)
        {
            // This overload passes CancellationToken.None and forwards all filters unchanged.
            return GetTimeSchedulestopwatchesAsync(conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, System.Threading.CancellationToken.None);
        }
    
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>OK</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<System.Collections.Generic.ICollection<ScheduleStopwatch>> GetTimeSchedulestopwatchesAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken)
        {
            // The client is borrowed, and the disposal flag stays false.
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // clientId is required. Null throws ArgumentNullException before the request
                    // is built any further.
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");
                    else
                        request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
                    
                    request_.Method = new global::System.Net.Http.HttpMethod("GET");
                    // The Accept header pins the same media type and version as the other
                    // operations.
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));
                    
                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    // This is the same relative path as the POST operation. Only the method and
                    // the query string differ.
                    urlBuilder_.Append("time/schedulestopwatches");
                    // Operation Query Parameters
                    urlBuilder_.Append('?');
                    // The query string is built from the non-null arguments only, each one
                    // escaped. For example, orderBy "timeStart desc" becomes
                    // orderBy=timeStart%20desc.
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
                    // This removes the final '&', or the bare '?' when every argument was null.
                    urlBuilder_.Length--;
                    
                    // Hooks may rewrite the URL here, before ToString is called.
                    PrepareRequest(client_, request_, urlBuilder_);
                    
                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);
                    
                    // Headers are read first and the body is streamed, so the response must be
                    // disposed in every path.
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        // The merged header dictionary lets content headers take precedence on
                        // duplicate keys.
                        var headers_ = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }
                        
                        // ProcessResponse observes the response before any status handling.
                        ProcessResponse(client_, response_);

                        var status_ = (int)response_.StatusCode;
                        // Only 200 is accepted. A null deserialized collection throws, while an
                        // empty array is returned as an empty collection.
                        if (status_ == 200)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<System.Collections.Generic.ICollection<ScheduleStopwatch>>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        {
                            // On an unexpected status, the body text, or null, is attached to
                            // ApiException.
                            var responseText_ = await (response_.Content == null ? global::System.Threading.Tasks.Task.FromResult<string>(null) : response_.Content.ReadAsStringAsync()).ConfigureAwait(false);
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
                // The borrowed client is not disposed here.
                if (disposeClient_)
                    client_.Dispose();
            }
        }
    
        /// <summary>
        /// postTimeSchedulestopwatches
        /// </summary>
        /// <param name="clientId">This is a unique identifier that applications are required to present in order to successfully make API calls.</param>
        /// <param name="body">
        /// ### Available Fields
        /// - **id** `integer`     *The record id*
        /// - **recordType** `string`     *This is a unique ID that represents the type of resource you are connecting to. Example: ServiceTicket, ProjectTicket, SalesOpportunity, Company, Contact, Activity, Agreement, etc.*
        /// - **scheduleEntryId** `integer`     *ScheduleEntry Id for which to get the remaining time for*
        /// - **timeStart** `string`     *The time the schedule stopwatch was started*
        /// - **timeEnd** `string`     *The time the schedule stopwatch was ended*
        /// - **scheduleEntry** `ScheduleStopwatchScheduleEntry`     *Object of the ScheduleEntry Entity*
        ///   - **id** `integer`     *The ID of the ScheduleEntry*
        /// - **_info** `ObjectReference`     *The _info custom object*
        /// </param>
        /// <returns>Created</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<ScheduleStopwatch> PostTimeSchedulestopwatchesAsync(string clientId, ScheduleStopwatch body)
        {
            // This overload passes CancellationToken.None, so the POST cannot be cancelled by the
            // caller.
            return PostTimeSchedulestopwatchesAsync(clientId, body, System.Threading.CancellationToken.None);
        }
    
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Created</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<ScheduleStopwatch> PostTimeSchedulestopwatchesAsync(string clientId, ScheduleStopwatch body, System.Threading.CancellationToken cancellationToken)
        {
            // body is checked before the clientId check and before any request object exists, so a
            // null body fails first even when clientId is also null.
            if (body == null)
                throw new System.ArgumentNullException("body");
    
            // The client is borrowed and never disposed by this method.
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // A null clientId throws inside the using block, so the request message is
                    // disposed on the way out.
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");
                    else
                        request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
                    
                    // Serialization uses the shared JsonSerializerSettings, so how null members
                    // and names are written is decided there and not here.
                    var json_ = global::Newtonsoft.Json.JsonConvert.SerializeObject(body, JsonSerializerSettings);
                    // StringContent would otherwise carry a text/plain content type. The next line
                    // replaces it with application/json.
                    var content_ = new global::System.Net.Http.StringContent(json_);
                    content_.Headers.ContentType = global::System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                    request_.Method = new global::System.Net.Http.HttpMethod("POST");
                    // The Accept header requests the versioned vendor media type for the created
                    // stopwatch in the reply.
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));
                    
                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    // No query string is built for the POST, so there is no '?' to trim.
                    urlBuilder_.Append("time/schedulestopwatches");
                    
                    // PrepareRequest sees the request with its body and headers already set.
                    PrepareRequest(client_, request_, urlBuilder_);
                    
                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);
                    
                    // Headers are read before the body is streamed. The response is disposed in
                    // the finally block below.
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        // The merged headers go to the reader and to any ApiException, with
                        // content headers winning on duplicate keys.
                        var headers_ = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }
                        
                        // ProcessResponse runs before the status check.
                        ProcessResponse(client_, response_);

                        var status_ = (int)response_.StatusCode;
                        // Creation must answer 201. A 200 here is treated as an unexpected status
                        // and throws, even if a stopwatch was created.
                        if (status_ == 201)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<ScheduleStopwatch>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            // A 201 with a null body throws, so callers always receive a non-null
                            // ScheduleStopwatch on success.
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        {
                            // The server's error text, or null when there is no content, is
                            // preserved in ApiException.
                            var responseText_ = await (response_.Content == null ? global::System.Threading.Tasks.Task.FromResult<string>(null) : response_.Content.ReadAsStringAsync()).ConfigureAwait(false);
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
                // This stays false, so the shared client is not disposed.
                if (disposeClient_)
                    client_.Dispose();
            }
        }
    
        /// <summary>
        /// getTimeSchedulestopwatchesById
        /// </summary>
        /// <param name="id">id</param>
        /// <param name="conditions">
        /// ### Conditions
        /// `Operators: 'startswith', '&gt;', '&lt;', '&gt;=', '&lt;=', 'contains', '!=', '='`
        /// ### Child Conditions
        /// `Not Supported Yet`
        /// 
        /// </param>
        /// <param name="childConditions"></param>
        /// <param name="customFieldConditions"></param>
        /// <param name="orderBy">
        /// #### Sample Usage
        /// ?orderBy=fieldname1 asc, fieldname2 desc
        /// If not declared 'asc' will be used as default ordering
        /// </param>
        /// <param name="fields">
        /// #### Sample Usage
        /// ?fields=field1,field2,field3
        /// #### Available Fields
        /// - **id** `integer`     *The record id*
        /// - **recordType** `string`     *This is a unique ID that represents the type of resource you are connecting to. Example: ServiceTicket, ProjectTicket, SalesOpportunity, Company, Contact, Activity, Agreement, etc.*
        /// - **scheduleEntryId** `integer`     *ScheduleEntry Id for which to get the remaining time for*
        /// - **timeStart** `string`     *The time the schedule stopwatch was started*
        /// - **timeEnd** `string`     *The time the schedule stopwatch was ended*
        /// - **scheduleEntry** `ScheduleStopwatchScheduleEntry`     *Object of the ScheduleEntry Entity*
        ///   - **id** `integer`     *The ID of the ScheduleEntry*
        /// - **_info** `ObjectReference`     *The _info custom object*
        /// </param>
        /// <param name="page">The current page object to be retrieved</param>
        /// <param name="pageSize">The maximum number of results to retrieve per page</param>
        /// <param name="pageId">The page id to use for "next" queries. Available for entities using indexed paging.</param>
        /// <param name="clientId">This is a unique identifier that applications are required to present in order to successfully make API calls.</param>
        /// <returns>OK</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<ScheduleStopwatch> GetTimeSchedulestopwatchesByIdAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId)
        {
            // This overload passes CancellationToken.None.
            return GetTimeSchedulestopwatchesByIdAsync(id, conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, System.Threading.CancellationToken.None);
        }
    
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>OK</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<ScheduleStopwatch> GetTimeSchedulestopwatchesByIdAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken)
        {
            // The client is borrowed and not disposed.
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // clientId is mandatory for this call, as for every other operation.
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");
                    else
                        request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
                    
                    request_.Method = new global::System.Net.Http.HttpMethod("GET");
                    // The Accept header is pinned to the same vendor version.
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));
                    
                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    // The trailing slash matters because the id is appended directly after it.
                    urlBuilder_.Append("time/schedulestopwatches/");
                    // The id is formatted with InvariantCulture and escaped as one path segment.
                    // For example, 42 gives "time/schedulestopwatches/42", and -1 gives ".../-1",
                    // which is sent as given.
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)));
                    // Operation Query Parameters
                    urlBuilder_.Append('?');
                    // Filter and paging parameters are appended only when non-null, as in the list
                    // call, even though this fetches a single record.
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
                    // This removes the trailing '&', or the '?' when no query parameters were set.
                    // For example, ".../42?" becomes ".../42".
                    urlBuilder_.Length--;
                    
                    // PrepareRequest may still change the URL at this point.
                    PrepareRequest(client_, request_, urlBuilder_);
                    
                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);
                    
                    // Only the headers are buffered, so the finally block must dispose the
                    // response.
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        // Content headers overwrite response headers that share a key.
                        var headers_ = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }
                        
                        // ProcessResponse is called before any status handling.
                        ProcessResponse(client_, response_);

                        var status_ = (int)response_.StatusCode;
                        // Only 200 is success, and a null deserialized stopwatch throws rather
                        // than being returned.
                        if (status_ == 200)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<ScheduleStopwatch>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        {
                            // The error body text, or null, is attached to ApiException.
                            var responseText_ = await (response_.Content == null ? global::System.Threading.Tasks.Task.FromResult<string>(null) : response_.Content.ReadAsStringAsync()).ConfigureAwait(false);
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
                // The borrowed client is left open.
                if (disposeClient_)
                    client_.Dispose();
            }
        }
    
        /// <summary>
        /// deleteTimeSchedulestopwatchesById
        /// </summary>
        /// <param name="id">id</param>
        /// <param name="clientId">This is a unique identifier that applications are required to present in order to successfully make API calls.</param>
        /// <returns>No Content</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task DeleteTimeSchedulestopwatchesByIdAsync(int id, string clientId)
        {
            // This overload passes CancellationToken.None.
            return DeleteTimeSchedulestopwatchesByIdAsync(id, clientId, System.Threading.CancellationToken.None);
        }
    
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>No Content</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task DeleteTimeSchedulestopwatchesByIdAsync(int id, string clientId, System.Threading.CancellationToken cancellationToken)
        {
            // The client is borrowed and never disposed here.
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // A null clientId throws before anything is sent.
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");
                    else
                        request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
                    
                    // No Accept header is set, because a successful delete returns no body to
                    // negotiate.
                    request_.Method = new global::System.Net.Http.HttpMethod("DELETE");
                    
                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    // The trailing slash precedes the id segment appended on the next line.
                    urlBuilder_.Append("time/schedulestopwatches/");
                    // The id is converted with InvariantCulture and escaped as a single path
                    // segment, for example ".../42".
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)));
                    
                    // No query string is used, so nothing needs trimming.
                    PrepareRequest(client_, request_, urlBuilder_);
                    
                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);
                    
                    // The response is disposed in the finally block below, whatever the outcome.
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        // Headers are collected only so they can be attached to ApiException on
                        // failure.
                        var headers_ = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }
                        
                        // ProcessResponse sees the response before the status decides success.
                        ProcessResponse(client_, response_);

                        var status_ = (int)response_.StatusCode;
                        // Only 204 counts as a successful delete. A 200 or a 404 throws
                        // ApiException.
                        if (status_ == 204)
                        {
                            return;
                        }
                        else
                        {
                            // The error body is read as text for the exception, which is null when
                            // the response has no content.
                            var responseText_ = await (response_.Content == null ? global::System.Threading.Tasks.Task.FromResult<string>(null) : response_.Content.ReadAsStringAsync()).ConfigureAwait(false);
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
                // The borrowed client is not disposed.
                if (disposeClient_)
                    client_.Dispose();
            }
        }
    }
}
#pragma warning restore 1591

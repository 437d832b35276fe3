namespace ConnectWiseProxy.GeneratedProxy
{
	using System = global::System;

	public partial class ConnectwiseManagePublicEndpointsClient : IConnectwiseManagePublicEndpointsClient
	{
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <summary>Used to fetch the total conversion count associated with a given 'parentId'.<br>Product types: All</br></summary>
        /// <param name="conditions">You can use conditions and childConditions to select object groups that meet certain criteria.
        /// <b>Conditions</b><br>
        /// <ul>
        /// <li> Example: GET /company/contacts?conditions=lastName="Smith" OR lastName="Jones"</li>
        /// To review all supported conditional operators, see <a href="https://developer.connectwise.com/Manage/Developer_Guide#Conditional_Operators">Conditional Operators</a> 
        /// in the Developer Guide.</ul><br>
        /// <b>Child Conditions</b><br>
        /// Some objects have sub-objects associated with them, such as phone numbers for a contact.<br>
        /// To query for objects based on the criteria of one of their sub-objects, use childConditions.<br>
        /// <ul>
        /// <li> Example: GET /company/contacts?childConditions=communicationItems/value like "611*" If you do not know the name of the sub-object's array field,<br>
        /// first call the API without any conditions and examine how the sub-object array field is named. For the example above, if you did not know the field was called <br>
        /// 'communicationItems', calling the API without childConditions and examining the data returned should help you to determine the field name.</ul>
        /// Keep in mind, it is possible for objects such as companies or contacts to have multiple phone number sub-objects.<br>
        /// In this case, you may need to specify an array index as part of the childCondition path: 
        /// <ul>
        /// <li> Example: GET /company/contacts?childConditions=communicationItems[1]/value like "917*" (returns contacts whose second assigned phone number <br>
        /// begins with the specified value).</ul>
        /// If you specify array indexing without a subscript, all members of the array are evaluated: 
        /// <ul>
        /// <li> Example: GET /company/contacts?childConditions=communicationItems[]/value like "917*". (This would return all contacts with a phone number<br>
        /// that begins with the specified string.)</ul>
        /// For "containing" searches (e.g. child:like:"%217%"), only index-less paths are supported.
        /// <br><br>
        /// <b>customFieldConditions</b><br>
        /// If the queried object has custom fields, you can use the customFieldConditions parameter to filter results based on conditions defining these fields.<br> 
        /// <ul>
        /// <li> Example: GET /company/contacts?customFieldConditions=9=true (returns contacts with custom field #9 set to True)</ul>
        /// Note that this feature does not permit filtering based on custom list type field values. You can use childConditions to filter records containing a<br>
        /// custom list-type field matching specific custom list field IDs.<br>
        /// <ul>
        /// <li> Example: GET /company/contacts?childConditions=customFields/id=3 AND customFields/value like "Mar*"<br>
        /// (returns contacts where the contact has a custom field #3 with a value beginning with "Mar")</ul>
        /// </param>
        /// <param name="childConditions">You can use conditions and childConditions to select object groups that meet certain criteria.
        /// <b>Conditions</b><br>
        /// <ul>
        /// <li> Example: GET /company/contacts?conditions=lastName="Smith" OR lastName="Jones"</li>
        /// To review all supported conditional operators, see <a href="https://developer.connectwise.com/Manage/Developer_Guide#Conditional_Operators">Conditional Operators</a> 
        /// in the Developer Guide.</ul><br>
        /// <b>Child Conditions</b><br>
        /// Some objects have sub-objects associated with them, such as phone numbers for a contact.<br>
        /// To query for objects based on the criteria of one of their sub-objects, use childConditions.<br>
        /// <ul>
        /// <li> Example: GET /company/contacts?childConditions=communicationItems/value like "611*" If you do not know the name of the sub-object's array field,<br>
        /// first call the API without any conditions and examine how the sub-object array field is named. For the example above, if you did not know the field was called <br>
        /// 'communicationItems', calling the API without childConditions and examining the data returned should help you to determine the field name.</ul>
        /// Keep in mind, it is possible for objects such as companies or contacts to have multiple phone number sub-objects.<br>
        /// In this case, you may need to specify an array index as part of the childCondition path: 
        /// <ul>
        /// <li> Example: GET /company/contacts?childConditions=communicationItems[1]/value like "917*" (returns contacts whose second assigned phone number <br>
        /// begins with the specified value).</ul>
        /// If you specify array indexing without a subscript, all members of the array are evaluated: 
        /// <ul>
        /// <li> Example: GET /company/contacts?childConditions=communicationItems[]/value like "917*". (This would return all contacts with a phone number<br>
        /// that begins with the specified string.)</ul>
        /// For "containing" searches (e.g. child:like:"%217%"), only index-less paths are supported.
        /// <br><br>
        /// <b>customFieldConditions</b><br>
        /// If the queried object has custom fields, you can use the customFieldConditions parameter to filter results based on conditions defining these fields.<br> 
        /// <ul>
        /// <li> Example: GET /company/contacts?customFieldConditions=9=true (returns contacts with custom field #9 set to True)</ul>
        /// Note that this feature does not permit filtering based on custom list type field values. You can use childConditions to filter records containing a<br>
        /// custom list-type field matching specific custom list field IDs.<br>
        /// <ul>
        /// <li> Example: GET /company/contacts?childConditions=customFields/id=3 AND customFields/value like "Mar*"<br>
        /// (returns contacts where the contact has a custom field #3 with a value beginning with "Mar")</ul>
        /// </param>
        /// <param name="customFieldConditions">If the queried object has custom fields, you can use the customFieldConditions parameter to filter results based on conditions defining these fields.<br> 
        /// <ul>
        /// <li> Example: GET /company/contacts?customFieldConditions=9=true (returns contacts with custom field #9 set to True)</ul>
        /// Note that this feature does not permit filtering based on custom list type field values. You can use childConditions to filter records containing a<br>
        /// custom list-type field matching specific custom list field IDs.<br>
        /// <ul>
        /// <li> Example: GET /company/contacts?childConditions=customFields/id=3 AND customFields/value like "Mar*"<br>
        /// (returns contacts where the contact has a custom field #3 with a value beginning with "Mar")</ul>
        /// </param>
        /// <param name="orderBy">Request that collections be sorted based on a specified field and direction (asc or desc). If no direction is specified, <b>asc</b> is assumed.<br> 
        /// Multiple fields may be specified to cause data to be sorted based on secondary criteria (if primary values are equal). Subfields may also be specified using /.<br>
        /// <ul>
        /// <li> Example: GET /company/contacts?orderby=lastName desc,firstName asc</li></ul>
        /// You may not order by calculated fields, descendant object fields, or attachment fields.</param>
        /// <param name="fields">The fields parameter identifies the specific JSON fields to be returned.<br>
        /// For example, sending a request with "fields=id,identifier" would return only the identifier and ID fields. 
        /// By default, all fields defined for the queried service are returned in JSON format.</param>
        /// <param name="page">Paging is useful for dealing with large result sets, allowing us to cache data on the server, reduce bandwidth, and make your calls more responsive. <br>  
        /// All endpoints that return actual data support paging. You can check the HTTP response header '<b>Link</b>' to see what paging is available through that response.<br>
        /// <br>
        /// Note the HTTP Response header 'Link' has url links for first, previous, next, and last pages of data as possible.  The presence of these links indicate that paging is available. 
        /// The paging model for Cloud Services REST API is different than what you may be accustomed to working with in other systems. 
        /// Allowing our systems to cache specific pages allows us to improve performance. 
        /// When you request a specific page using the paging parameters, we load the results and cache them for up to 5 minutes. 
        /// The cache is based on your user-specific security along with the request parameters.  
        /// When requesting sequential pages, we actually preload the next page in a background process to further increase performance for sequential paging<br>
        /// <br>
        /// We support two types of paging, page number and page Id.  Page number is the basic paging you are accustomed to but can have performance
        /// limitations due to how databases handle fetching additional "pages" of data. Imagine the scenario where you ask for page 20 and we have to
        /// fetch 19 pages of data before your required page.  On large datasets this can cause considerable performance problems. 
        /// Additionally, page number based paging does not return the 'last' link header because we cannot predict the last page without caching all the data.
        /// The value of last page changes as you create/update/delete data on the system which makes page number based paging subject to missing additional
        /// data in high transactional scenarios.</br>
        /// <br>
        /// In most cases page Id paging is more efficient by querying the data based on the Id values included in the page numbers. 
        /// Page Id based paging allows us to find the appropriate data much more quickly. Page number is the default paging setting, 
        /// but we highly encourage you to use Page Id paging by specifying paging "type" in the headers Accept value (discussed below).  
        /// Use page Id paging by sending HTTP Headers Accept value with information about the paging you are requesting.<br>
        /// <br> 
        /// Example: <i>Accept: application/vnd.connectwise.com+json; version=2019.3; pagingtype=pageId</i></li>
        /// <br>
        /// <b>Important</b>: If your API calls are setting the Paging type to PageId, be sure to pass the 'pageId' parameter instead of 'page' <br>
        /// the next time you call the API to get the next page of data. For example: GET /sales/opportunities?pageId=5&pageSize=1000<br>
        /// </param>
        /// <param name="pageSize">Set the amount of records you want to show on a page.  Default page size is generally 25.  Maximum page size is generally 1000 but there are some endpoints that have a smaller maximum page size (500 for example). 
        /// If you specify a size greater than the maximum, we will use the default page size instead. See the 'Link' header in the HTTP response for first, previous, next, and last links (when available).
        /// </param>
        /// <param name="pageId">All endpoints that return actual data support paging. Please see the page parameter documentation for a full explanation of paging.</param>
        /// <returns>successful retrieve</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<Count> GetProcurementUnitOfMeasuresByParentIdConversionsCountAsync(int parentId, string conditions, string childConditions, string? customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken)
        {
            // The shared _httpClient is borrowed, not owned; disposeClient_ stays false, so the
            // finally block below never disposes it and later calls can reuse it.
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                // The request message is disposed when this block exits, whether the call returns
                // or throws.
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // clientId is required and is checked before anything is sent. A null value
                    // throws ArgumentNullException, and no HTTP traffic happens for that call.
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");
                    
                    // TryAddWithoutValidation sends the value as given. An empty string is still
                    // added as a header, because only null is rejected above.
                    request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));

                    request_.Method = new global::System.Net.Http.HttpMethod("GET");
                    // Every call in this client asks for the same vendor media type with a fixed
                    // version parameter, so the server replies in that one schema whatever its own
                    // default is.
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));

                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    // The parentId segment is escaped after invariant formatting, so 42 becomes
                    // "42" and -5 becomes "-5", with no culture-specific digits or separators.
                    urlBuilder_.Append("procurement/unitOfMeasures/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(parentId, global::System.Globalization.CultureInfo.InvariantCulture)));
                    urlBuilder_.Append("/conversions/count");
                    // The '?' is always appended, even when no query option is set. The trim step
                    // after the option blocks removes it again in that case.
                    urlBuilder_.Append('?');
                    // Each option is added only when it is non-null, so null means "leave it to
                    // the server default". An empty string is not null and is sent as "name=".
                    if (conditions != null)
                    {
                        // Both name and value go through EscapeDataString, so spaces, quotes, '='
                        // and '&' inside a condition cannot split the query. For example,
                        // lastName="Smith" is sent as lastName%3D%22Smith%22.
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
                    // The paging integers are formatted with the invariant culture, so page 1000
                    // is sent as "1000" and never as "1,000" or "1 000".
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
                    // Every option ends with '&', so dropping the last character removes either
                    // that trailing '&' or the bare '?' when nothing was added. For example,
                    // "…/count?pageSize=50&" becomes "…/count?pageSize=50", and "…/count?" becomes
                    // "…/count". Any new option block must also end with '&', or this step cuts
                    // off its last character instead.
                    urlBuilder_.Length--;

                    // PrepareRequest receives the builder before it is turned into a string, so
                    // any change it makes to the path or query is included in the URI. It must
                    // stay before the ToString call.
                    PrepareRequest(client_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    // RelativeOrAbsolute lets a relative path like "procurement/…" resolve against
                    // the HttpClient's BaseAddress, while still allowing an absolute URL if the
                    // builder ends up holding one.
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    // ResponseHeadersRead returns once the headers arrive and leaves the body on
                    // the connection. The response must therefore stay alive until the body is
                    // read, and it is disposed only in the finally block below.
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    // The response is always disposed here. The flag lets a caller-facing path
                    // take over disposal by clearing it.
                    var disposeResponse_ = true;
                    try
                    {
                        // Response headers and content headers are merged into one dictionary for
                        // error reporting and deserialization. A content header with the same key
                        // as a response header overwrites it.
                        var headers_ = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        // Content or its headers can be null, for example on some bodiless
                        // responses, so they are only read when present.
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }
                        
                        // ProcessResponse runs after the headers are collected but before the
                        // status is inspected, so it sees every response, including error ones.
                        ProcessResponse(client_, response_);

                        // The status is compared as text, so only exactly 200 counts as success.
                        // Any other code, including other 2xx codes, takes the error branch and
                        // throws.
                        var status_ = ((int)response_.StatusCode).ToString();
                        if (status_ == "200")
                        {
                            // The body is read and deserialized into Count. The raw text is kept
                            // alongside it so it can be attached to an exception.
                            var objectResponse_ = await ReadObjectResponseAsync<Count>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            // A 200 whose body deserializes to null, such as a literal "null" or
                            // an empty body, is treated as a failure rather than returned to the
                            // caller.
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException("Response was null which was not expected.", (int)response_.StatusCode, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        {
                            // On an unexpected status, the body is read as text when present so
                            // the ApiException carries the server's message, its status code and
                            // the merged headers.
                            var responseText_ = ( response_.Content == null ) ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", (int)response_.StatusCode, responseText_, headers_, null);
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
                // This is never true here because the client is shared. The guard only matters if
                // an owned client is ever created in this method.
                if (disposeClient_)
                    client_.Dispose();
            }
        }
        /// <summary>Used to fetch a total count of @entityName object records.<br>Product types: All</br></summary>
        /// <param name="conditions">You can use conditions and childConditions to select object groups that meet certain criteria.
        /// <b>Conditions</b><br>
        /// <ul>
        /// <li> Example: GET /company/contacts?conditions=lastName="Smith" OR lastName="Jones"</li>
        /// To review all supported conditional operators, see <a href="https://developer.connectwise.com/Manage/Developer_Guide#Conditional_Operators">Conditional Operators</a> 
        /// in the Developer Guide.</ul><br>
        /// <b>Child Conditions</b><br>
        /// Some objects have sub-objects associated with them, such as phone numbers for a contact.<br>
        /// To query for objects based on the criteria of one of their sub-objects, use childConditions.<br>
        /// <ul>
        /// <li> Example: GET /company/contacts?childConditions=communicationItems/value like "611*" If you do not know the name of the sub-object's array field,<br>
        /// first call the API without any conditions and examine how the sub-object array field is named. For the example above, if you did not know the field was called <br>
        /// 'communicationItems', calling the API without childConditions and examining the data returned should help you to determine the field name.</ul>
        /// Keep in mind, it is possible for objects such as companies or contacts to have multiple phone number sub-objects.<br>
        /// In this case, you may need to specify an array index as part of the childCondition path: 
        /// <ul>
        /// <li> Example: GET /company/contacts?childConditions=communicationItems[1]/value like "917*" (returns contacts whose second assigned phone number <br>
        /// begins with the specified value).</ul>
        /// If you specify array indexing without a subscript, all members of the array are evaluated: 
        /// <ul>
        /// <li> Example: GET /company/contacts?childConditions=communicationItems[]/value like "917*". (This would return all contacts with a phone number<br>
        /// that begins with the specified string.)</ul>
        /// For "containing" searches (e.g. child:like:"%217%"), only index-less paths are supported.
        /// <br><br>
        /// <b>customFieldConditions</b><br>
        /// If the queried object has custom fields, you can use the customFieldConditions parameter to filter results based on conditions defining these fields.<br> 
        /// <ul>
        /// <li> Example: GET /company/contacts?customFieldConditions=9=true (returns contacts with custom field #9 set to True)</ul>
        /// Note that this feature does not permit filtering based on custom list type field values. You can use childConditions to filter records containing a<br>
        /// custom list-type field matching specific custom list field IDs.<br>
        /// <ul>
        /// <li> Example: GET /company/contacts?childConditions=customFields/id=3 AND customFields/value like "Mar*"<br>
        /// (returns contacts where the contact has a custom field #3 with a value beginning with "Mar")</ul>
        /// </param>
        /// <param name="childConditions">You can use conditions and childConditions to select object groups that meet certain criteria.
        /// <b>Conditions</b><br>
        /// <ul>
        /// <li> Example: GET /company/contacts?conditions=lastName="Smith" OR lastName="Jones"</li>
        /// To review all supported conditional operators, see <a href="https://developer.connectwise.com/Manage/Developer_Guide#Conditional_Operators">Conditional Operators</a> 
        /// in the Developer Guide.</ul><br>
        /// <b>Child Conditions</b><br>
        /// Some objects have sub-objects associated with them, such as phone numbers for a contact.<br>
        /// To query for objects based on the criteria of one of their sub-objects, use childConditions.<br>
        /// <ul>
        /// <li> Example: GET /company/contacts?childConditions=communicationItems/value like "611*" If you do not know the name of the sub-object's array field,<br>
        /// first call the API without any conditions and examine how the sub-object array field is named. For the example above, if you did not know the field was called <br>
        /// 'communicationItems', calling the API without childConditions and examining the data returned should help you to determine the field name.</ul>
        /// Keep in mind, it is possible for objects such as companies or contacts to have multiple phone number sub-objects.<br>
        /// In this case, you may need to specify an array index as part of the childCondition path: 
        /// <ul>
        /// <li> Example: GET /company/contacts?childConditions=communicationItems[1]/value like "917*" (returns contacts whose second assigned phone number <br>
        /// begins with the specified value).</ul>
        /// If you specify array indexing without a subscript, all members of the array are evaluated: 
        /// <ul>
        /// <li> Example: GET /company/contacts?childConditions=communicationItems[]/value like "917*". (This would return all contacts with a phone number<br>
        /// that begins with the specified string.)</ul>
        /// For "containing" searches (e.g. child:like:"%217%"), only index-less paths are supported.
        /// <br><br>
        /// <b>customFieldConditions</b><br>
        /// If the queried object has custom fields, you can use the customFieldConditions parameter to filter results based on conditions defining these fields.<br> 
        /// <ul>
        /// <li> Example: GET /company/contacts?customFieldConditions=9=true (returns contacts with custom field #9 set to True)</ul>
        /// Note that this feature does not permit filtering based on custom list type field values. You can use childConditions to filter records containing a<br>
        /// custom list-type field matching specific custom list field IDs.<br>
        /// <ul>
        /// <li> Example: GET /company/contacts?childConditions=customFields/id=3 AND customFields/value like "Mar*"<br>
        /// (returns contacts where the contact has a custom field #3 with a value beginning with "Mar")</ul>
        /// </param>
        /// <param name="customFieldConditions">If the queried object has custom fields, you can use the customFieldConditions parameter to filter results based on conditions defining these fields.<br> 
        /// <ul>
        /// <li> Example: GET /company/contacts?customFieldConditions=9=true (returns contacts with custom field #9 set to True)</ul>
        /// Note that this feature does not permit filtering based on custom list type field values. You can use childConditions to filter records containing a<br>
        /// custom list-type field matching specific custom list field IDs.<br>
        /// <ul>
        /// <li> Example: GET /company/contacts?childConditions=customFields/id=3 AND customFields/value like "Mar*"<br>
        /// (returns contacts where the contact has a custom field #3 with a value beginning with "Mar")</ul>
        /// </param>
        /// <param name="orderBy">Request that collections be sorted based on a specified field and direction (asc or desc). If no direction is specified, <b>asc</b> is assumed.<br> 
        /// Multiple fields may be specified to cause data to be sorted based on secondary criteria (if primary values are equal). Subfields may also be specified using /.<br>
        /// <ul>
        /// <li> Example: GET /company/contacts?orderby=lastName desc,firstName asc</li></ul>
        /// You may not order by calculated fields, descendant object fields, or attachment fields.</param>
        /// <param name="fields">The fields parameter identifies the specific JSON fields to be returned.<br>
        /// For example, sending a request with "fields=id,identifier" would return only the identifier and ID fields. 
        /// By default, all fields defined for the queried service are returned in JSON format.</param>
        /// <param name="page">Paging is useful for dealing with large result sets, allowing us to cache data on the server, reduce bandwidth, and make your calls more responsive. <br>  
        /// All endpoints that return actual data support paging. You can check the HTTP response header '<b>Link</b>' to see what paging is available through that response.<br>
        /// <br>
        /// Note the HTTP Response header 'Link' has url links for first, previous, next, and last pages of data as possible.  The presence of these links indicate that paging is available. 
        /// The paging model for Cloud Services REST API is different than what you may be accustomed to working with in other systems. 
        /// Allowing our systems to cache specific pages allows us to improve performance. 
        /// When you request a specific page using the paging parameters, we load the results and cache them for up to 5 minutes. 
        /// The cache is based on your user-specific security along with the request parameters.  
        /// When requesting sequential pages, we actually preload the next page in a background process to further increase performance for sequential paging<br>
        /// <br>
        /// We support two types of paging, page number and page Id.  Page number is the basic paging you are accustomed to but can have performance
        /// limitations due to how databases handle fetching additional "pages" of data. Imagine the scenario where you ask for page 20 and we have to
        /// fetch 19 pages of data before your required page.  On large datasets this can cause considerable performance problems. 
        /// Additionally, page number based paging does not return the 'last' link header because we cannot predict the last page without caching all the data.
        /// The value of last page changes as you create/update/delete data on the system which makes page number based paging subject to missing additional
        /// data in high transactional scenarios.</br>
        /// <br>
        /// In most cases page Id paging is more efficient by querying the data based on the Id values included in the page numbers. 
        /// Page Id based paging allows us to find the appropriate data much more quickly. Page number is the default paging setting, 
        /// but we highly encourage you to use Page Id paging by specifying paging "type" in the headers Accept value (discussed below).  
        /// Use page Id paging by sending HTTP Headers Accept value with information about the paging you are requesting.<br>
        /// <br> 
        /// Example: <i>Accept: application/vnd.connectwise.com+json; version=2019.3; pagingtype=pageId</i></li>
        /// <br>
        /// <b>Important</b>: If your API calls are setting the Paging type to PageId, be sure to pass the 'pageId' parameter instead of 'page' <br>
        /// the next time you call the API to get the next page of data. For example: GET /sales/opportunities?pageId=5&pageSize=1000<br>
        /// </param>
        /// <param name="pageSize">Set the amount of records you want to show on a page.  Default page size is generally 25.  Maximum page size is generally 1000 but there are some endpoints that have a smaller maximum page size (500 for example). 
        /// If you specify a size greater than the maximum, we will use the default page size instead. See the 'Link' header in the HTTP response for first, previous, next, and last links (when available).
        /// </param>
        /// <param name="pageId">All endpoints that return actual data support paging. Please see the page parameter documentation for a full explanation of paging.</param>
        /// <returns>successful retrieve</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Count> GetProcurementUnitOfMeasuresCountAsync(string? conditions, string? childConditions, string? customFieldConditions, string? orderBy, string? fields, int? page, int? pageSize, int? pageId, string clientId)
        {
            // This overload forwards to the one taking a token, with CancellationToken.None, so a
            // call made through it cannot be cancelled.
            return GetProcurementUnitOfMeasuresCountAsync(conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, System.Threading.CancellationToken.None);
        }

        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <summary>Used to fetch a total count of @entityName object records.<br>Product types: All</br></summary>
        /// <param name="conditions">You can use conditions and childConditions to select object groups that meet certain criteria.
        /// <b>Conditions</b><br>
        /// <ul>
        /// <li> Example: GET /company/contacts?conditions=lastName="Smith" OR lastName="Jones"</li>
        /// To review all supported conditional operators, see <a href="https://developer.connectwise.com/Manage/Developer_Guide#Conditional_Operators">Conditional Operators</a> 
        /// in the Developer Guide.</ul><br>
        /// <b>Child Conditions</b><br>
        /// Some objects have sub-objects associated with them, such as phone numbers for a contact.<br>
        /// To query for objects based on the criteria of one of their sub-objects, use childConditions.<br>
        /// <ul>
        /// <li> Example: GET /company/contacts?childConditions=communicationItems/value like "611*" If you do not know the name of the sub-object's array field,<br>
        /// first call the API without any conditions and examine how the sub-object array field is named. For the example above, if you did not know the field was called <br>
        /// 'communicationItems', calling the API without childConditions and examining the data returned should help you to determine the field name.</ul>
        /// Keep in mind, it is possible for objects such as companies or contacts to have multiple phone number sub-objects.<br>
        /// In this case, you may need to specify an array index as part of the childCondition path: 
        /// <ul>
        /// <li> Example: GET /company/contacts?childConditions=communicationItems[1]/value like "917*" (returns contacts whose second assigned phone number <br>
        /// begins with the specified value).</ul>
        /// If you specify array indexing without a subscript, all members of the array are evaluated: 
        /// <ul>
        /// <li> Example: GET /company/contacts?childConditions=communicationItems[]/value like "917*". (This would return all contacts with a phone number<br>
        /// that begins with the specified string.)</ul>
        /// For "containing" searches (e.g. child:like:"%217%"), only index-less paths are supported.
        /// <br><br>
        /// <b>customFieldConditions</b><br>
        /// If the queried object has custom fields, you can use the customFieldConditions parameter to filter results based on conditions defining these fields.<br> 
        /// <ul>
        /// <li> Example: GET /company/contacts?customFieldConditions=9=true (returns contacts with custom field #9 set to True)</ul>
        /// Note that this feature does not permit filtering based on custom list type field values. You can use childConditions to filter records containing a<br>
        /// custom list-type field matching specific custom list field IDs.<br>
        /// <ul>
        /// <li> Example: GET /company/contacts?childConditions=customFields/id=3 AND customFields/value like "Mar*"<br>
        /// (returns contacts where the contact has a custom field #3 with a value beginning with "Mar")</ul>
        /// </param>
        /// <param name="childConditions">You can use conditions and childConditions to select object groups that meet certain criteria.
        /// <b>Conditions</b><br>
        /// <ul>
        /// <li> Example: GET /company/contacts?conditions=lastName="Smith" OR lastName="Jones"</li>
        /// To review all supported conditional operators, see <a href="https://developer.connectwise.com/Manage/Developer_Guide#Conditional_Operators">Conditional Operators</a> 
        /// in the Developer Guide.</ul><br>
        /// <b>Child Conditions</b><br>
        /// Some objects have sub-objects associated with them, such as phone numbers for a contact.<br>
        /// To query for objects based on the criteria of one of their sub-objects, use childConditions.<br>
        /// <ul>
        /// <li> Example: GET /company/contacts?childConditions=communicationItems/value like "611*" If you do not know the name of the sub-object's array field,<br>
        /// first call the API without any conditions and examine how the sub-object array field is named. For the example above, if you did not know the field was called <br>
        /// 'communicationItems', calling the API without childConditions and examining the data returned should help you to determine the field name.</ul>
        /// Keep in mind, it is possible for objects such as companies or contacts to have multiple phone number sub-objects.<br>
        /// In this case, you may need to specify an array index as part of the childCondition path: 
        /// <ul>
        /// <li> Example: GET /company/contacts?childConditions=communicationItems[1]/value like "917*" (returns contacts whose second assigned phone number <br>
        /// begins with the specified value).</ul>
        /// If you specify array indexing without a subscript, all members of the array are evaluated: 
        /// <ul>
        /// <li> Example: GET /company/contacts?childConditions=communicationItems[]/value like "917*". (This would return all contacts with a phone number<br>
        /// that begins with the specified string.)</ul>
        /// For "containing" searches (e.g. child:like:"%217%"), only index-less paths are supported.
        /// <br><br>
        /// <b>customFieldConditions</b><br>
        /// If the queried object has custom fields, you can use the customFieldConditions parameter to filter results based on conditions defining these fields.<br> 
        /// <ul>
        /// <li> Example: GET /company/contacts?customFieldConditions=9=true (returns contacts with custom field #9 set to True)</ul>
        /// Note that this feature does not permit filtering based on custom list type field values. You can use childConditions to filter records containing a<br>
        /// custom list-type field matching specific custom list field IDs.<br>
        /// <ul>
        /// <li> Example: GET /company/contacts?childConditions=customFields/id=3 AND customFields/value like "Mar*"<br>
        /// (returns contacts where the contact has a custom field #3 with a value beginning with "Mar")</ul>
        /// </param>
        /// <param name="customFieldConditions">If the queried object has custom fields, you can use the customFieldConditions parameter to filter results based on conditions defining these fields.<br> 
        /// <ul>
        /// <li> Example: GET /company/contacts?customFieldConditions=9=true (returns contacts with custom field #9 set to True)</ul>
        /// Note that this feature does not permit filtering based on custom list type field values. You can use childConditions to filter records containing a<br>
        /// custom list-type field matching specific custom list field IDs.<br>
        /// <ul>
        /// <li> Example: GET /company/contacts?childConditions=customFields/id=3 AND customFields/value like "Mar*"<br>
        /// (returns contacts where the contact has a custom field #3 with a value beginning with "Mar")</ul>
        /// </param>
        /// <param name="orderBy">Request that collections be sorted based on a specified field and direction (asc or desc). If no direction is specified, <b>asc</b> is assumed.<br> 
        /// Multiple fields may be specified to cause data to be sorted based on secondary criteria (if primary values are equal). Subfields may also be specified using /.<br>
        /// <ul>
        /// <li> Example: GET /company/contacts?orderby=lastName desc,firstName asc</li></ul>
        /// You may not order by calculated fields, descendant object fields, or attachment fields.</param>
        /// <param name="fields">The fields parameter identifies the specific JSON fields to be returned.<br>
        /// For example, sending a request with "fields=id,identifier" would return only the identifier and ID fields. 
        /// By default, all fields defined for the queried service are returned in JSON format.</param>
        /// <param name="page">Paging is useful for dealing with large result sets, allowing us to cache data on the server, reduce bandwidth, and make your calls more responsive. <br>  
        /// All endpoints that return actual data support paging. You can check the HTTP response header '<b>Link</b>' to see what paging is available through that response.<br>
        /// <br>
        /// Note the HTTP Response header 'Link' has url links for first, previous, next, and last pages of data as possible.  The presence of these links indicate that paging is available. 
        /// The paging model for Cloud Services REST API is different than what you may be accustomed to working with in other systems. 
        /// Allowing our systems to cache specific pages allows us to improve performance. 
        /// When you request a specific page using the paging parameters, we load the results and cache them for up to 5 minutes. 
        /// The cache is based on your user-specific security along with the request parameters.  
        /// When requesting sequential pages, we actually preload the next page in a background process to further increase performance for sequential paging<br>
        /// <br>
        /// We support two types of paging, page number and page Id.  Page number is the basic paging you are accustomed to but can have performance
        /// limitations due to how databases handle fetching additional "pages" of data. Imagine the scenario where you ask for page 20 and we have to
        /// fetch 19 pages of data before your required page.  On large datasets this can cause considerable performance problems. 
        /// Additionally, page number based paging does not return the 'last' link header because we cannot predict the last page without caching all the data.
        /// The value of last page changes as you create/update/delete data on the system which makes page number based paging subject to missing additional
        /// data in high transactional scenarios.</br>
        /// <br>
        /// In most cases page Id paging is more efficient by querying the data based on the Id values included in the page numbers. 
        /// Page Id based paging allows us to find the appropriate data much more quickly. Page number is the default paging setting, 
        /// but we highly encourage you to use Page Id paging by specifying paging "type" in the headers Accept value (discussed below).  
        /// Use page Id paging by sending HTTP Headers Accept value with information about the paging you are requesting.<br>
        /// <br> 
        /// Example: <i>Accept: application/vnd.connectwise.com+json; version=2019.3; pagingtype=pageId</i></li>
        /// <br>
        /// <b>Important</b>: If your API calls are setting the Paging type to PageId, be sure to pass the 'pageId' parameter instead of 'page' <br>
        /// the next time you call the API to get the next page of data. For example: GET /sales/opportunities?pageId=5&pageSize=1000<br>
        /// </param>
        /// <param name="pageSize">Set the amount of records you want to show on a page.  Default page size is generally 25.  Maximum page size is generally 1000 but there are some endpoints that have a smaller maximum page size (500 for example). 
        /// If you specify a size greater than the maximum, we will use the default page size instead. See the 'Link' header in the HTTP response for first, previous, next, and last links (when available).
        /// </param>
        /// <param name="pageId">All endpoints that return actual data support paging. Please see the page parameter documentation for a full explanation of paging.</param>
        /// <returns>successful retrieve</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<Count> GetProcurementUnitOfMeasuresCountAsync(string conditions, string childConditions, string? customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken)
        {
            // The shared _httpClient is borrowed and never disposed here, because disposeClient_
            // stays false.
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // A null clientId throws before any request is sent. An empty string passes
                    // this check and is sent as is.
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");
                    
                    request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));

                    request_.Method = new global::System.Net.Http.HttpMethod("GET");
                    // This uses the same fixed vendor media type and version as the other calls,
                    // so responses match the Count schema this code deserializes.
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));

                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    // This count is for the whole collection, so there is no id segment. Only the
                    // query options below narrow it.
                    urlBuilder_.Append("procurement/unitOfMeasures/count");
                    // The '?' is added unconditionally and later removed by the trim step if no
                    // option follows.
                    urlBuilder_.Append('?');
                    // Null options are left out of the query. Non-null values, empty ones
                    // included, are escaped and sent with a trailing '&'.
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
                    // This drops the final '&', or the lone '?' when no option was set. For
                    // example, "count?conditions=a&" becomes "count?conditions=a", and "count?"
                    // becomes "count".
                    urlBuilder_.Length--;

                    // PrepareRequest may still change the builder, so the URI string is taken only
                    // after it returns.
                    PrepareRequest(client_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    // Only the headers are awaited here. The body stays unread until it is
                    // deserialized or read as error text, so the response must not be disposed
                    // before then.
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        // Content headers are copied after response headers and win on a duplicate
                        // key.
                        var headers_ = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }
                        
                        // ProcessResponse sees the response before the status is checked, for both
                        // success and failure.
                        ProcessResponse(client_, response_);

                        var status_ = ((int)response_.StatusCode).ToString();
                        // Only the exact text "200" is accepted; every other status code raises
                        // ApiException.
                        if (status_ == "200")
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Count>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            // A successful status with a null deserialized body still throws, and
                            // the raw text is kept in the exception.
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException("Response was null which was not expected.", (int)response_.StatusCode, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        {
                            // The error body is read only when Content is non-null. Otherwise the
                            // exception carries null text.
                            var responseText_ = ( response_.Content == null ) ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", (int)response_.StatusCode, responseText_, headers_, null);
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
                // The client is not owned here, so it is not disposed.
                if (disposeClient_)
                    client_.Dispose();
            }
        }
        /// <summary>Used to fetch a collection of @entityName object records.<br>Product types: All</br></summary>
        /// <param name="conditions">You can use conditions and childConditions to select object groups that meet certain criteria.
        /// <b>Conditions</b><br>
        /// <ul>
        /// <li> Example: GET /company/contacts?conditions=lastName="Smith" OR lastName="Jones"</li>
        /// To review all supported conditional operators, see <a href="https://developer.connectwise.com/Manage/Developer_Guide#Conditional_Operators">Conditional Operators</a> 
        /// in the Developer Guide.</ul><br>
        /// <b>Child Conditions</b><br>
        /// Some objects have sub-objects associated with them, such as phone numbers for a contact.<br>
        /// To query for objects based on the criteria of one of their sub-objects, use childConditions.<br>
        /// <ul>
        /// <li> Example: GET /company/contacts?childConditions=communicationItems/value like "611*" If you do not know the name of the sub-object's array field,<br>
        /// first call the API without any conditions and examine how the sub-object array field is named. For the example above, if you did not know the field was called <br>
        /// 'communicationItems', calling the API without childConditions and examining the data returned should help you to determine the field name.</ul>
        /// Keep in mind, it is possible for objects such as companies or contacts to have multiple phone number sub-objects.<br>
        /// In this case, you may need to specify an array index as part of the childCondition path: 
        /// <ul>
        /// <li> Example: GET /company/contacts?childConditions=communicationItems[1]/value like "917*" (returns contacts whose second assigned phone number <br>
        /// begins with the specified value).</ul>
        /// If you specify array indexing without a subscript, all members of the array are evaluated: 
        /// <ul>
        /// <li> Example: GET /company/contacts?childConditions=communicationItems[]/value like "917*". (This would return all contacts with a phone number<br>
        /// that begins with the specified string.)</ul>
        /// For "containing" searches (e.g. child:like:"%217%"), only index-less paths are supported.
        /// <br><br>
        /// <b>customFieldConditions</b><br>
        /// If the queried object has custom fields, you can use the customFieldConditions parameter to filter results based on conditions defining these fields.<br> 
        /// <ul>
        /// <li> Example: GET /company/contacts?customFieldConditions=9=true (returns contacts with custom field #9 set to True)</ul>
        /// Note that this feature does not permit filtering based on custom list type field values. You can use childConditions to filter records containing a<br>
        /// custom list-type field matching specific custom list field IDs.<br>
        /// <ul>
        /// <li> Example: GET /company/contacts?childConditions=customFields/id=3 AND customFields/value like "Mar*"<br>
        /// (returns contacts where the contact has a custom field #3 with a value beginning with "Mar")</ul>
        /// </param>
        /// <param name="childConditions">You can use conditions and childConditions to select object groups that meet certain criteria.
        /// <b>Conditions</b><br>
        /// <ul>
        /// <li> Example: GET /company/contacts?conditions=lastName="Smith" OR lastName="Jones"</li>
        /// To review all supported conditional operators, see <a href="https://developer.connectwise.com/Manage/Developer_Guide#Conditional_Operators">Conditional Operators</a> 
        /// in the Developer Guide.</ul><br>
        /// <b>Child Conditions</b><br>
        /// Some objects have sub-objects associated with them, such as phone numbers for a contact.<br>
        /// To query for objects based on the criteria of one of their sub-objects, use childConditions.<br>
        /// <ul>
        /// <li> Example: GET /company/contacts?childConditions=communicationItems/value like "611*" If you do not know the name of the sub-object's array field,<br>
        /// first call the API without any conditions and examine how the sub-object array field is named. For the example above, if you did not know the field was called <br>
        /// 'communicationItems', calling the API without childConditions and examining the data returned should help you to determine the field name.</ul>
        /// Keep in mind, it is possible for objects such as companies or contacts to have multiple phone number sub-objects.<br>
        /// In this case, you may need to specify an array index as part of the childCondition path: 
        /// <ul>
        /// <li> Example: GET /company/contacts?childConditions=communicationItems[1]/value like "917*" (returns contacts whose second assigned phone number <br>
        /// begins with the specified value).</ul>
        /// If you specify array indexing without a subscript, all members of the array are evaluated: 
        /// <ul>
        /// <li> Example: GET /company/contacts?childConditions=communicationItems[]/value like "917*". (This would return all contacts with a phone number<br>
        /// that begins with the specified string.)</ul>
        /// For "containing" searches (e.g. child:like:"%217%"), only index-less paths are supported.
        /// <br><br>
        /// <b>customFieldConditions</b><br>
        /// If the queried object has custom fields, you can use the customFieldConditions parameter to filter results based on conditions defining these fields.<br> 
        /// <ul>
        /// <li> Example: GET /company/contacts?customFieldConditions=9=true (returns contacts with custom field #9 set to True)</ul>
        /// Note that this feature does not permit filtering based on custom list type field values. You can use childConditions to filter records containing a<br>
        /// custom list-type field matching specific custom list field IDs.<br>
        /// <ul>
        /// <li> Example: GET /company/contacts?childConditions=customFields/id=3 AND customFields/value like "Mar*"<br>
        /// (returns contacts where the contact has a custom field #3 with a value beginning with "Mar")</ul>
        /// </param>
        /// <param name="customFieldConditions">If the queried object has custom fields, you can use the customFieldConditions parameter to filter results based on conditions defining these fields.<br> 
        /// <ul>
        /// <li> Example: GET /company/contacts?customFieldConditions=9=true (returns contacts with custom field #9 set to True)</ul>
        /// Note that this feature does not permit filtering based on custom list type field values. You can use childConditions to filter records containing a<br>
        /// custom list-type field matching specific custom list field IDs.<br>
        /// <ul>
        /// <li> Example: GET /company/contacts?childConditions=customFields/id=3 AND customFields/value like "Mar*"<br>
        /// (returns contacts where the contact has a custom field #3 with a value beginning with "Mar")</ul>
        /// </param>
        /// <param name="orderBy">Request that collections be sorted based on a specified field and direction (asc or desc). If no direction is specified, <b>asc</b> is assumed.<br> 
        /// Multiple fields may be specified to cause data to be sorted based on secondary criteria (if primary values are equal). Subfields may also be specified using /.<br>
        /// <ul>
        /// <li> Example: GET /company/contacts?orderby=lastName desc,firstName asc</li></ul>
        /// You may not order by calculated fields, descendant object fields, or attachment fields.</param>
        /// <param name="fields">The fields parameter identifies the specific JSON fields to be returned.<br>
        /// For example, sending a request with "fields=id,identifier" would return only the identifier and ID fields. 
        /// By default, all fields defined for the queried service are returned in JSON format.</param>
        /// <param name="page">Paging is useful for dealing with large result sets, allowing us to cache data on the server, reduce bandwidth, and make your calls more responsive. <br>  
        /// All endpoints that return actual data support paging. You can check the HTTP response header '<b>Link</b>' to see what paging is available through that response.<br>
        /// <br>
        /// Note the HTTP Response header 'Link' has url links for first, previous, next, and last pages of data as possible.  The presence of these links indicate that paging is available. 
        /// The paging model for Cloud Services REST API is different than what you may be accustomed to working with in other systems. 
        /// Allowing our systems to cache specific pages allows us to improve performance. 
        /// When you request a specific page using the paging parameters, we load the results and cache them for up to 5 minutes. 
        /// The cache is based on your user-specific security along with the request parameters.  
        /// When requesting sequential pages, we actually preload the next page in a background process to further increase performance for sequential paging<br>
        /// <br>
        /// We support two types of paging, page number and page Id.  Page number is the basic paging you are accustomed to but can have performance
        /// limitations due to how databases handle fetching additional "pages" of data. Imagine the scenario where you ask for page 20 and we have to
        /// fetch 19 pages of data before your required page.  On large datasets this can cause considerable performance problems. 
        /// Additionally, page number based paging does not return the 'last' link header because we cannot predict the last page without caching all the data.
        /// The value of last page changes as you create/update/delete data on the system which makes page number based paging subject to missing additional
        /// data in high transactional scenarios.</br>
        /// <br>
        /// In most cases page Id paging is more efficient by querying the data based on the Id values included in the page numbers. 
        /// Page Id based paging allows us to find the appropriate data much more quickly. Page number is the default paging setting, 
        /// but we highly encourage you to use Page Id paging by specifying paging "type" in the headers Accept value (discussed below).  
        /// Use page Id paging by sending HTTP Headers Accept value with information about the paging you are requesting.<br>
        /// <br> 
        /// Example: <i>Accept: application/vnd.connectwise.com+json; version=2019.3; pagingtype=pageId</i></li>
        /// <br>
        /// <b>Important</b>: If your API calls are setting the Paging type to PageId, be sure to pass the 'pageId' parameter instead of 'page' <br>
        /// the next time you call the API to get the next page of data. For example: GET /sales/opportunities?pageId=5&pageSize=1000<br>
        /// </param>
        /// <param name="pageSize">Set the amount of records you want to show on a page.  Default page size is generally 25.  Maximum page size is generally 1000 but there are some endpoints that have a smaller maximum page size (500 for example). 
        /// If you specify a size greater than the maximum, we will use the default page size instead. See the 'Link' header in the HTTP response for first, previous, next, and last links (when available).
        /// </param>
        /// <param name="pageId">All endpoints that return actual data support paging. Please see the page parameter documentation for a full explanation of paging.</param>
        /// <returns>successful retrieve</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<WarehouseBin>> GetProcurementWarehouseBinsAsync(string? conditions, string? childConditions, string? customFieldConditions, string? orderBy, string? fields, int? page, int? pageSize, int? pageId, string clientId)
        {
            // This overload passes CancellationToken.None, so the listing cannot be cancelled
            // through it.
            return GetProcurementWarehouseBinsAsync(conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, System.Threading.CancellationToken.None);
        }

        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <summary>Used to fetch a collection of @entityName object records.<br>Product types: All</br></summary>
        /// <param name="conditions">You can use conditions and childConditions to select object groups that meet certain criteria.
        /// <b>Conditions</b><br>
        /// <ul>
        /// <li> Example: GET /company/contacts?conditions=lastName="Smith" OR lastName="Jones"</li>
        /// To review all supported conditional operators, see <a href="https://developer.connectwise.com/Manage/Developer_Guide#Conditional_Operators">Conditional Operators</a> 
        /// in the Developer Guide.</ul><br>
        /// <b>Child Conditions</b><br>
        /// Some objects have sub-objects associated with them, such as phone numbers for a contact.<br>
        /// To query for objects based on the criteria of one of their sub-objects, use childConditions.<br>
        /// <ul>
        /// <li> Example: GET /company/contacts?childConditions=communicationItems/value like "611*" If you do not know the name of the sub-object's array field,<br>
        /// first call the API without any conditions and examine how the sub-object array field is named. For the example above, if you did not know the field was called <br>
        /// 'communicationItems', calling the API without childConditions and examining the data returned should help you to determine the field name.</ul>
        /// Keep in mind, it is possible for objects such as companies or contacts to have multiple phone number sub-objects.<br>
        /// In this case, you may need to specify an array index as part of the childCondition path: 
        /// <ul>
        /// <li> Example: GET /company/contacts?childConditions=communicationItems[1]/value like "917*" (returns contacts whose second assigned phone number <br>
        /// begins with the specified value).</ul>
        /// If you specify array indexing without a subscript, all members of the array are evaluated: 
        /// <ul>
        /// <li> Example: GET /company/contacts?childConditions=communicationItems[]/value like "917*". (This would return all contacts with a phone number<br>
        /// that begins with the specified string.)</ul>
        /// For "containing" searches (e.g. child:like:"%217%"), only index-less paths are supported.
        /// <br><br>
        /// <b>customFieldConditions</b><br>
        /// If the queried object has custom fields, you can use the customFieldConditions parameter to filter results based on conditions defining these fields.<br> 
        /// <ul>
        /// <li> Example: GET /company/contacts?customFieldConditions=9=true (returns contacts with custom field #9 set to True)</ul>
        /// Note that this feature does not permit filtering based on custom list type field values. You can use childConditions to filter records containing a<br>
        /// custom list-type field matching specific custom list field IDs.<br>
        /// <ul>
        /// <li> Example: GET /company/contacts?childConditions=customFields/id=3 AND customFields/value like "Mar*"<br>
        /// (returns contacts where the contact has a custom field #3 with a value beginning with "Mar")</ul>
        /// </param>
        /// <param name="childConditions">You can use conditions and childConditions to select object groups that meet certain criteria.
        /// <b>Conditions</b><br>
        /// <ul>
        /// <li> Example: GET /company/contacts?conditions=lastName="Smith" OR lastName="Jones"</li>
        /// To review all supported conditional operators, see <a href="https://developer.connectwise.com/Manage/Developer_Guide#Conditional_Operators">Conditional Operators</a> 
        /// in the Developer Guide.</ul><br>
        /// <b>Child Conditions</b><br>
        /// Some objects have sub-objects associated with them, such as phone numbers for a contact.<br>
        /// To query for objects based on the criteria of one of their sub-objects, use childConditions.<br>
        /// <ul>
        /// <li> Example: GET /company/contacts?childConditions=communicationItems/value like "611*" If you do not know the name of the sub-object's array field,<br>
        /// first call the API without any conditions and examine how the sub-object array field is named. For the example above, if you did not know the field was called <br>
        /// 'communicationItems', calling the API without childConditions and examining the data returned should help you to determine the field name.</ul>
        /// Keep in mind, it is possible for objects such as companies or contacts to have multiple phone number sub-objects.<br>
        /// In this case, you may need to specify an array index as part of the childCondition path: 
        /// <ul>
        /// <li> Example: GET /company/contacts?childConditions=communicationItems[1]/value like "917*" (returns contacts whose second assigned phone number <br>
        /// begins with the specified value).</ul>
        /// If you specify array indexing without a subscript, all members of the array are evaluated: 
        /// <ul>
        /// <li> Example: GET /company/contacts?childConditions=communicationItems[]/value like "917*". (This would return all contacts with a phone number<br>
        /// that begins with the specified string.)</ul>
        /// For "containing" searches (e.g. child:like:"%217%"), only index-less paths are supported.
        /// <br><br>
        /// <b>customFieldConditions</b><br>
        /// If the queried object has custom fields, you can use the customFieldConditions parameter to filter results based on conditions defining these fields.<br> 
        /// <ul>
        /// <li> Example: GET /company/contacts?customFieldConditions=9=true (returns contacts with custom field #9 set to True)</ul>
        /// Note that this feature does not permit filtering based on custom list type field values. You can use childConditions to filter records containing a<br>
        /// custom list-type field matching specific custom list field IDs.<br>
        /// <ul>
        /// <li> Example: GET /company/contacts?childConditions=customFields/id=3 AND customFields/value like "Mar*"<br>
        /// (returns contacts where the contact has a custom field #3 with a value beginning with "Mar")</ul>
        /// </param>
        /// <param name="customFieldConditions">If the queried object has custom fields, you can use the customFieldConditions parameter to filter results based on conditions defining these fields.<br> 
        /// <ul>
        /// <li> Example: GET /company/contacts?customFieldConditions=9=true (returns contacts with custom field #9 set to True)</ul>
        /// Note that this feature does not permit filtering based on custom list type field values. You can use childConditions to filter records containing a<br>
        /// custom list-type field matching specific custom list field IDs.<br>
        /// <ul>
        /// <li> Example: GET /company/contacts?childConditions=customFields/id=3 AND customFields/value like "Mar*"<br>
        /// (returns contacts where the contact has a custom field #3 with a value beginning with "Mar")</ul>
        /// </param>
        /// <param name="orderBy">Request that collections be sorted based on a specified field and direction (asc or desc). If no direction is specified, <b>asc</b> is assumed.<br> 
        /// Multiple fields may be specified to cause data to be sorted based on secondary criteria (if primary values are equal). Subfields may also be specified using /.<br>
        /// <ul>
        /// <li> Example: GET /company/contacts?orderby=lastName desc,firstName asc</li></ul>
        /// You may not order by calculated fields, descendant object fields, or attachment fields.</param>
        /// <param name="fields">The fields parameter identifies the specific JSON fields to be returned.<br>
        /// For example, sending a request with "fields=id,identifier" would return only the identifier and ID fields. 
        /// By default, all fields defined for the queried service are returned in JSON format.</param>
        /// <param name="page">Paging is useful for dealing with large result sets, allowing us to cache data on the server, reduce bandwidth, and make your calls more responsive. <br>  
        /// All endpoints that return actual data support paging. You can check the HTTP response header '<b>Link</b>' to see what paging is available through that response.<br>
        /// <br>
        /// Note the HTTP Response header 'Link' has url links for first, previous, next, and last pages of data as possible.  The presence of these links indicate that paging is available. 
        /// The paging model for Cloud Services REST API is different than what you may be accustomed to working with in other systems. 
        /// Allowing our systems to cache specific pages allows us to improve performance. 
        /// When you request a specific page using the paging parameters, we load the results and cache them for up to 5 minutes. 
        /// The cache is based on your user-specific security along with the request parameters.  
        /// When requesting sequential pages, we actually preload the next page in a background process to further increase performance for sequential paging<br>
        /// <br>
        /// We support two types of paging, page number and page Id.  Page number is the basic paging you are accustomed to but can have performance
        /// limitations due to how databases handle fetching additional "pages" of data. Imagine the scenario where you ask for page 20 and we have to
        /// fetch 19 pages of data before your required page.  On large datasets this can cause considerable performance problems. 
        /// Additionally, page number based paging does not return the 'last' link header because we cannot predict the last page without caching all the data.
        /// The value of last page changes as you create/update/delete data on the system which makes page number based paging subject to missing additional
        /// data in high transactional scenarios.</br>
        /// <br>
        /// In most cases page Id paging is more efficient by querying the data based on the Id values included in the page numbers. 
        /// Page Id based paging allows us to find the appropriate data much more quickly. Page number is the default paging setting, 
        /// but we highly encourage you to use Page Id paging by specifying paging "type" in the headers Accept value (discussed below).  
        /// Use page Id paging by sending HTTP Headers Accept value with information about the paging you are requesting.<br>
        /// <br> 
        /// Example: <i>Accept: application/vnd.connectwise.com+json; version=2019.3; pagingtype=pageId</i></li>
        /// <br>
        /// <b>Important</b>: If your API calls are setting the Paging type to PageId, be sure to pass the 'pageId' parameter instead of 'page' <br>
        /// the next time you call the API to get the next page of data. For example: GET /sales/opportunities?pageId=5&pageSize=1000<br>
        /// </param>
        /// <param name="pageSize">Set the amount of records you want to show on a page.  Default page size is generally 25.  Maximum page size is generally 1000 but there are some endpoints that have a smaller maximum page size (500 for example). 
        /// If you specify a size greater than the maximum, we will use the default page size instead. See the 'Link' header in the HTTP response for first, previous, next, and last links (when available).
        /// </param>
        /// <param name="pageId">All endpoints that return actual data support paging. Please see the page parameter documentation for a full explanation of paging.</param>
        /// <returns>successful retrieve</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<System.Collections.Generic.ICollection<WarehouseBin>> GetProcurementWarehouseBinsAsync(string conditions, string childConditions, string? customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken)
        {
            // The HttpClient is shared and is left open after the call.
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // A missing clientId fails fast with ArgumentNullException, before the request
                    // gets a method, URI or headers beyond this point.
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");
                    
                    request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));

                    request_.Method = new global::System.Net.Http.HttpMethod("GET");
                    // The fixed Accept media type tells the server which schema version to return,
                    // and the WarehouseBin collection is deserialized against it.
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));

                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    // The bin list has no id segment, so the query options below are the only way
                    // to filter, sort or page it.
                    urlBuilder_.Append("procurement/warehouseBins");
                    urlBuilder_.Append('?');
                    // Each non-null option adds an escaped "name=value&" pair. Options left null
                    // are not sent at all.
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
                    // The page, pageSize and pageId values are all sent if all are given. Choosing
                    // between page and pageId is left to the caller.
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
                    // This removes the trailing '&', or the bare '?' when no options were given.
                    // For example, "warehouseBins?page=2&pageSize=25&" becomes
                    // "warehouseBins?page=2&pageSize=25".
                    urlBuilder_.Length--;

                    // PrepareRequest can still edit the builder, which is why the URI is built
                    // after this call.
                    PrepareRequest(client_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    // Headers are read first and the body is read later, so the response stays
                    // open until the finally block.
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        // The merged header map is passed to deserialization and to any
                        // ApiException. Content headers override response headers that share a
                        // key.
                        var headers_ = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }
                        
                        ProcessResponse(client_, response_);

                        var status_ = ((int)response_.StatusCode).ToString();
                        // Only status 200 is a success; other codes, 2xx included, throw.
                        if (status_ == "200")
                        {
                            // The body is deserialized as a collection of WarehouseBin. An empty
                            // JSON array gives an empty collection, which is returned as is.
                            var objectResponse_ = await ReadObjectResponseAsync<System.Collections.Generic.ICollection<WarehouseBin>>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            // Only a null result, not an empty list, is rejected as an unexpected
                            // response.
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException("Response was null which was not expected.", (int)response_.StatusCode, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        {
                            // On failure, the server's body text is captured for the exception
                            // when there is content.
                            var responseText_ = ( response_.Content == null ) ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", (int)response_.StatusCode, responseText_, headers_, null);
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
                // The borrowed client is never disposed here.
                if (disposeClient_)
                    client_.Dispose();
            }
        }
        /// <summary>Create WarehouseBin object<br>Product types: Manage, Starter</br></summary>
        /// <returns>successful creation</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<WarehouseBin> PostProcurementWarehouseBinsAsync(string clientId, WarehouseBin body)
        {
            // This overload passes CancellationToken.None, so the create call cannot be cancelled
            // through it.
            return PostProcurementWarehouseBinsAsync(clientId, body, System.Threading.CancellationToken.None);
        }

        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <summary>Create WarehouseBin object<br>Product types: Manage, Starter</br></summary>
        /// <returns>successful creation</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<WarehouseBin> PostProcurementWarehouseBinsAsync(string clientId, WarehouseBin body, System.Threading.CancellationToken cancellationToken)
        {
            // The body is checked before the client or request is touched, so a null body throws
            // without creating or sending anything.
            if (body == null)
                throw new global::System.ArgumentNullException("body");
            
            // The shared _httpClient is used and not disposed after the call.
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // clientId is checked after the request is created, and the using block
                    // disposes that request if the check throws.
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");
                    
                    request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
                    // The body is serialized with the client's JsonSerializerSettings, so naming
                    // and null-handling rules there decide the JSON that is sent.
                    var json_ = Newtonsoft.Json.JsonConvert.SerializeObject(body, JsonSerializerSettings);
                    // StringContent encodes the JSON string as the request body text.
                    var content_ = new global::System.Net.Http.StringContent(json_);
                    // StringContent defaults to text/plain, so the content type is replaced with
                    // application/json for the server to parse the body as JSON.
                    content_.Headers.ContentType = global::System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                    request_.Method = new global::System.Net.Http.HttpMethod("POST");
                    // The Accept header is set as on every call, so the created bin comes back in
                    // the same versioned schema.
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));

                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    // A create call has no query string and no trim step, so nothing is removed
                    // from this path.
                    urlBuilder_.Append("procurement/warehouseBins");

                    // PrepareRequest sees the request with its body and headers already set, and
                    // can still change the URL through the builder.
                    PrepareRequest(client_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    // Only the headers are awaited. The created object is read from the body
                    // later, before the response is disposed.
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        // Content headers are merged over response headers for use in
                        // deserialization and errors.
                        var headers_ = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }
                        
                        // ProcessResponse runs on every create response before the status check.
                        ProcessResponse(client_, response_);

                        var status_ = ((int)response_.StatusCode).ToString();
                        // Only 201 counts as a successful create. A 200 or any other status throws
                        // ApiException with the body text.
                        if (status_ == "201")
                        {
                            // The server's echo of the created bin is returned, not the body that
                            // was passed in, so server-assigned fields come from this object.
                            var objectResponse_ = await ReadObjectResponseAsync<WarehouseBin>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            // A 201 with a null or empty body is treated as an error instead of
                            // returning null.
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException("Response was null which was not expected.", (int)response_.StatusCode, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        {
                            // The error body text is attached to the exception when the response
                            // has content.
                            var responseText_ = ( response_.Content == null ) ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", (int)response_.StatusCode, responseText_, headers_, null);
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
                // The shared client stays open after the call.
                if (disposeClient_)
                    client_.Dispose();
            }
        }
        /// <summary>Used to fetch a single instance of '@ENTITYNAME' record based on its '@entityNameId'.<br>Product types: All</br></summary>
        /// <param name="fields">The fields parameter identifies the specific JSON fields to be returned.<br>
        /// For example, sending a request with "fields=id,identifier" would return only the identifier and ID fields. 
        /// By default, all fields defined for the queried service are returned in JSON format.</param>
        /// <returns>successful retrieve</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<WarehouseBin> GetProcurementWarehouseBinsByIdAsync(int id, string? conditions, string? childConditions, string? customFieldConditions, string? orderBy, string? fields, int? page, int? pageSize, int? pageId, string clientId)
        {
            // This overload forwards with CancellationToken.None, so the fetch cannot be cancelled
            // through it.
            return GetProcurementWarehouseBinsByIdAsync(id, conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, System.Threading.CancellationToken.None);
        }

        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <summary>Used to fetch a single instance of '@ENTITYNAME' record based on its '@entityNameId'.<br>Product types: All</br></summary>
        /// <param name="fields">The fields parameter identifies the specific JSON fields to be returned.<br>
        /// For example, sending a request with "fields=id,identifier" would return only the identifier and ID fields. 
        /// By default, all fields defined for the queried service are returned in JSON format.</param>
        /// <returns>successful retrieve</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<WarehouseBin> GetProcurementWarehouseBinsByIdAsync(int id, string? conditions, string? childConditions, string? customFieldConditions, string? orderBy, string? fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken)
        {
            // The HttpClient is borrowed and never disposed by this method.
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // A null clientId throws before sending. The request object is still disposed
                    // by the using block.
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");
                    
                    request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));

                    request_.Method = new global::System.Net.Http.HttpMethod("GET");
                    // The fixed versioned Accept type sets the schema the single WarehouseBin is
                    // parsed against.
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));

                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    // The id goes into the path, not the query, and is formatted invariantly and
                    // escaped. For example, id 7 gives "procurement/warehouseBins/7".
                    urlBuilder_.Append("procurement/warehouseBins/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)));
                    // The '?' follows the id and is trimmed away again when no query option is
                    // set.
                    urlBuilder_.Append('?');
                    // The list options are also accepted for a single-record fetch and are sent
                    // only when non-null.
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
                    // This removes the trailing '&', or the '?' when no options were given. For
                    // example, "warehouseBins/7?" becomes "warehouseBins/7", and
                    // "warehouseBins/7?fields=id&" becomes "warehouseBins/7?fields=id".
                    urlBuilder_.Length--;

                    // PrepareRequest can modify the builder, so the URI is taken after it.
                    PrepareRequest(client_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    // Only the headers are awaited. The body is read after the status check, so
                    // the response stays undisposed until the finally block.
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        // Response and content headers are merged, and content headers win on a
                        // duplicate key.
                        var headers_ = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }
                        
                        // ProcessResponse sees the response before the status decides success or
                        // failure.
                        ProcessResponse(client_, response_);

                        var status_ = ((int)response_.StatusCode).ToString();
                        // Only 200 is success. For example, a response for an id that does not
                        // exist with any other status raises ApiException rather than returning
                        // null.
                        if (status_ == "200")
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<WarehouseBin>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            // A 200 whose body deserializes to null throws, so callers never get a
                            // null bin back.
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException("Response was null which was not expected.", (int)response_.StatusCode, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        {
                            // The error text is read only when there is content to read.
                            var responseText_ = ( response_.Content == null ) ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", (int)response_.StatusCode, responseText_, headers_, null);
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
                // The shared client is left open.
                if (disposeClient_)
                    client_.Dispose();
            }
        }
        /// <summary>Used to delete a '@entityName' object record.<br>Product types: All</br></summary>
        /// <returns>successful deletion</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task DeleteProcurementWarehouseBinsByIdAsync(int id, string clientId)
        {
            // This overload forwards with CancellationToken.None, so the delete cannot be
            // cancelled through it.
            return DeleteProcurementWarehouseBinsByIdAsync(id, clientId, System.Threading.CancellationToken.None);
        }

        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <summary>Used to delete a '@entityName' object record.<br>Product types: All</br></summary>
        /// <returns>successful deletion</returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task DeleteProcurementWarehouseBinsByIdAsync(int id, string clientId, System.Threading.CancellationToken cancellationToken)
        {
            // The shared HttpClient is used and not disposed.
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // A null clientId throws before the DELETE is sent, so nothing is removed on
                    // the server.
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");
                    
                    request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));

                    // The delete call sets no Accept header, unlike the other calls, because it
                    // reads no body on success.
                    request_.Method = new global::System.Net.Http.HttpMethod("DELETE");

                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    // The id is part of the path and is formatted invariantly, so id 12 deletes
                    // "procurement/warehouseBins/12".
                    urlBuilder_.Append("procurement/warehouseBins/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)));

                    // A delete has no query string and no trim step. PrepareRequest can still
                    // change the path through the builder.
                    PrepareRequest(client_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    // Only the headers are awaited, because a successful delete has no body to
                    // read.
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        // The headers are collected so they can be attached to an ApiException on
                        // failure.
                        var headers_ = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }
                        
                        // ProcessResponse runs for every delete response before the status check.
                        ProcessResponse(client_, response_);

                        var status_ = ((int)response_.StatusCode).ToString();
                        // Only 204 counts as a successful delete. A 200 or any other code throws
                        // ApiException, even if the record was removed.
                        if (status_ == "204")
                        {
                            // Nothing is read from the body on success, and the response is still
                            // disposed by the finally block.
                            return;
                        }
                        else
                        {
                            // On failure, the body text is read when present so the exception
                            // carries the server's reason.
                            var responseText_ = ( response_.Content == null ) ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", (int)response_.StatusCode, responseText_, headers_, null);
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

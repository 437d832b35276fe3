namespace ConnectWiseProxy.GeneratedProxy {
	#pragma warning disable 108 // Disable "CS0108 '{derivedDto}.ToJson()' hides inherited member '{dtoBase}.ToJson()'. Use the new keyword if hiding was intended."
	#pragma warning disable 114 // Disable "CS0114 '{derivedDto}.RaisePropertyChanged(String)' hides inherited member 'dtoBase.RaisePropertyChanged(String)'. To make the current member override that implementation, add the override keyword. Otherwise add the new keyword."
	#pragma warning disable 472 // Disable "CS0472 The result of the expression is always 'false' since a value of type 'Int32' is never equal to 'null' of type 'Int32?'
	#pragma warning disable 612 // Disable "CS0612 '...' is obsolete"
	#pragma warning disable 1573 // Disable "CS1573 Parameter '...' has no matching param tag in the XML comment for ...
	#pragma warning disable 1591 // Disable "CS1591 Missing XML comment for publicly visible type or member ..."
	#pragma warning disable 8073 // Disable "CS8073 The result of the expression is always 'false' since a value of type 'int' is never equal to 'null' of type 'int?'"
	#pragma warning disable 3016 // Disable "CS3016 Arrays as attribute arguments is not CLS-compliant"
	#pragma warning disable 8603 // Disable "CS8603 Possible null reference return"
	#pragma warning disable 8604 // Disable "CS8604 Possible null reference argument for parameter"
	#pragma warning disable 8625 // Disable "CS8625 Cannot convert null literal to non-nullable reference type"
	#pragma warning disable 8629 // Disable "CS8629 Nullable value type may be null."

	using System = global::System;

	public partial class ConnectwiseManagePublicEndpointsClient : IConnectwiseManagePublicEndpointsClient
	{
		/// <summary>
		/// Retrieves information about closed Service Tickets.
		/// </summary>
		/// <returns>Success will return a list of Service tickets.</returns>
		/// <exception cref="ApiException">A server side error occurred.</exception>
		/// <remarks>
		/// **Filterable Fields:**
		/// 
		/// ||||||||||
		/// |:--|:--|:--|:--|:--|:--|:--|:--|:--|
		/// |_info.closedFlag_|_info.closedBy_|_info.enteredDate_|_info.lastUpdated_|||||
		/// 
		/// **Valid Operators:**
		/// 
		/// |||||||||
		/// |:--|:--|:--|:--|:--|:--|:--|:--|
		/// |__eq__|_Equals_|__neq__|_Not Equals_|__lt__|_Less Than_|__lte__|_Less Than Or Equal To_|
		/// |__gt__|_Greater Than_|__gte__|_Greater Than Or Equal To_|__like__|_Like_|__contains__|_Contains_|
		/// |__startsWith__|_Starts With_|||||||
		/// 
		/// **Orderable Fields:**
		/// 
		/// ||||||||||
		/// |:--|:--|:--|:--|:--|:--|:--|:--|:--|
		/// |_info.closedFlag_|_info.closedBy_|_info._enteredDate_|_info.lastUpdated_|||||
		/// 
		/// </remarks>
		/// <param name="conditions">Allows you to specify additional filters when retrieving results.</param>
		/// <param name="childConditions">Provides the same filtering ability as `conditions` but for child arrays.</param>
		/// <param name="customFieldConditions">Allows you to filter on custom fields that may be associated with a company.</param>
		/// <param name="orderBy">Specify the field you would like to order by. Default sort order is ascending. For descending order, append "desc" after the field name.  You may list multiple fields in comma separated format. For example, to sort by **ticket.id** in descending and **ticket.datePlaced** in ascending, use **ticket.id desc,ticketdatePlaced**</param>
		/// <param name="fields">A comma separated list of fields to include in the response.</param>
		/// <param name="page">Used in combination with the pageSize field, this field represents the starting record index of a resultset to be returned.</param>
		/// <param name="pageSize">Limits the number of rows returned in the result set.</param>
		/// <param name="pageId">[Paging Only] Entity ID on which to page.  This should represent the **first** entity/row on the page to be returned.  This method of paging requires conditions and sorting fields, and a field to page on (id, for instance).</param>
		/// <param name="clientId">If acting as a consultant, include the Client ID in order to target the request to the Client's data.</param>
		/// <returns>Retrieve information about some number of closed tickets.</returns>
		/// <exception cref="ApiException">A server side error occurred.</exception>
		public virtual async global::System.Threading.Tasks.Task<System.Collections.Generic.ICollection<TicketChangeLog>> GetServiceTicketsChangelogsAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, global::System.Threading.CancellationToken cancellationToken)
		{
	        var client_ = _httpClient;
	        // The client comes from the instance field and is shared across calls, so this flag
	        // stays false and the finally block never disposes it. Disposing here would break
	        // every later call on the same instance.
	        var disposeClient_ = false;
	        try
	        {
				using (var request_ = new global::System.Net.Http.HttpRequestMessage())
				{
	                // Checked inside the using block, so the request object is still disposed when
	                // this throws. Nothing has been sent yet.
	                if (clientId == null)
	                    throw new global::System.ArgumentNullException("clientId");

	                // Sent as a header rather than in the query string on every call.
	                // TryAddWithoutValidation adds the value without header-format checks.
	                request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
					request_.Method = new global::System.Net.Http.HttpMethod("GET");
					// The Accept header pins the API media type and version that the deserialised
					// types expect.
					request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));
					
					var urlBuilder_ = new global::System.Text.StringBuilder();
					urlBuilder_.Append("service/tickets/changelogs");
	                urlBuilder_.Append('?');
	                if (conditions != null)
	                {
	                    // Both the name and the value are percent-encoded, so characters such as
	                    // '=' or '&' inside a conditions expression cannot split the query string.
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
	                    // Integers are formatted with the invariant culture, so the digits do not
	                    // depend on the machine locale. Zero is sent as "page=0"; only null omits
	                    // the parameter.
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
	                // Drops the last character, which is either the trailing '&' after the final
	                // parameter or, when every optional parameter is null, the '?' itself. For
	                // example, only page=2 gives "service/tickets/changelogs?page=2", and no
	                // parameters gives "service/tickets/changelogs". This only works because every
	                // appended pair ends in '&' and the '?' is always appended first.
	                urlBuilder_.Length--;
	
	                // Called after the query string is complete but before it becomes a string, so
	                // the hook may still rewrite the builder and the change will reach the request
	                // URI.
	                PrepareRequest(client_, request_, urlBuilder_);
					
					var url_ = urlBuilder_.ToString();
					// The path is relative, so it resolves against the HttpClient base address.
					// Without one, sending fails for a relative URI.
					request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);
					
	                // ResponseHeadersRead returns as soon as the headers arrive, leaving the body
	                // unread on the connection. That is why the response is disposed in the
	                // finally block below, even when an exception is thrown.
	                var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
	                var disposeResponse_ = true;
	                try
	                {
	                    // Response and content headers go into one map for the ApiException and
	                    // the deserialiser. Content headers are copied second, so they replace a
	                    // response header of the same name.
	                    var headers_ = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.IEnumerable<string>>();
	                    foreach (var item_ in response_.Headers)
	                        headers_[item_.Key] = item_.Value;
	                    if (response_.Content != null && response_.Content.Headers != null)
	                    {
	                        foreach (var item_ in response_.Content.Headers)
	                            headers_[item_.Key] = item_.Value;
	                    }
	
	                    // Runs before the status check, so a hook here sees every response,
	                    // including error responses that are about to be thrown.
	                    ProcessResponse(client_, response_);
	                    
	                    var status_ = (int)response_.StatusCode;
	                    // Only 200 is accepted. Every other status, including other 2xx codes,
	                    // goes to the error branch.
	                    if (status_ == 200)
	                    {
	                        var objectResponse_ = await ReadObjectResponseAsync<System.Collections.Generic.ICollection<TicketChangeLog>>(response_, headers_, cancellationToken).ConfigureAwait(false);
	                        // A 200 whose body deserialises to null, such as a literal JSON null,
	                        // is treated as an error instead of being returned as null. Callers
	                        // therefore never receive a null collection.
	                        if (objectResponse_.Object == null)
	                        {
	                            throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
	                        }
	                        return objectResponse_.Object;
	                    }
	                    else
	                    {
	                        // A missing body is passed on as null text rather than an empty
	                        // string.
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

		/// <summary>
		/// Deletes all Closed Service Tickets that meet the given criteria
		/// </summary>
		/// <returns>No Content</returns>
		/// <exception cref="ApiException">A server side error occurred.</exception>
		/// <remarks>
		/// **Filterable Fields:**
		/// 
		/// ||||||||||
		/// |:--|:--|:--|:--|:--|:--|:--|:--|:--|
		/// |_info.closedFlag_|_info.closedBy_|_info.enteredDate_|_info.lastUpdated_|||||
		/// 
		/// **Valid Operators:**
		/// 
		/// |||||||||
		/// |:--|:--|:--|:--|:--|:--|:--|:--|
		/// |__eq__|_Equals_|__neq__|_Not Equals_|__lt__|_Less Than_|__lte__|_Less Than Or Equal To_|
		/// |__gt__|_Greater Than_|__gte__|_Greater Than Or Equal To_|__like__|_Like_|__contains__|_Contains_|
		/// |__startsWith__|_Starts With_|||||||
		/// 
		/// 
		/// </remarks>
		public virtual System.Threading.Tasks.Task DeleteServiceTicketsChangelogsAsync(string clientId)
		{
		    // Convenience overload that cannot be cancelled.
		    return DeleteServiceTicketsChangelogsAsync(clientId, System.Threading.CancellationToken.None);
		}

		/// <summary>
		/// Deletes all Closed Service Tickets that meet the given criteria
		/// </summary>
		/// <returns>No Content</returns>
		/// <exception cref="ApiException">A server side error occurred.</exception>
		/// <remarks>
		/// **Filterable Fields:**
		/// 
		/// ||||||||||
		/// |:--|:--|:--|:--|:--|:--|:--|:--|:--|
		/// |_info.closedFlag_|_info.closedBy_|_info.enteredDate_|_info.lastUpdated_|||||
		/// 
		/// **Valid Operators:**
		/// 
		/// |||||||||
		/// |:--|:--|:--|:--|:--|:--|:--|:--|
		/// |__eq__|_Equals_|__neq__|_Not Equals_|__lt__|_Less Than_|__lte__|_Less Than Or Equal To_|
		/// |__gt__|_Greater Than_|__gte__|_Greater Than Or Equal To_|__like__|_Like_|__contains__|_Contains_|
		/// |__startsWith__|_Starts With_|||||||
		/// 
		/// 
		/// </remarks>
		public virtual async System.Threading.Tasks.Task DeleteServiceTicketsChangelogsAsync(string clientId, System.Threading.CancellationToken cancellationToken)
		{
	        var client_ = _httpClient;
	        // Same rule as the other calls: the shared HttpClient is not owned by this method and
	        // is left open.
	        var disposeClient_ = false;
	        try
	        {
				using (var request_ = new global::System.Net.Http.HttpRequestMessage())
				{
	                // A null clientId throws before any request is sent. The request object is
	                // still disposed by the using block.
	                if (clientId == null)
	                    throw new global::System.ArgumentNullException("clientId");

	                request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
					request_.Method = new global::System.Net.Http.HttpMethod("DELETE");
					
					var urlBuilder_ = new global::System.Text.StringBuilder();
					// No query string is built, so no parameter in the XML remarks can narrow the
					// request. The DELETE targets the path alone, with only the clientId header.
					urlBuilder_.Append("service/tickets/changelogs");
	
	                // The hook may still edit the path here, because the URI is built from the
	                // builder only after this call.
	                PrepareRequest(client_, request_, urlBuilder_);
					
					var url_ = urlBuilder_.ToString();
					// Relative path; the client's base address supplies the scheme and host.
					request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);
					
	                // Headers-only completion leaves any body on the stream, and the finally block
	                // releases it whatever the status.
	                var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
	                var disposeResponse_ = true;
	                try
	                {
	                    // One combined header map feeds any ApiException. A content header
	                    // overwrites a same-named response header.
	                    var headers_ = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.IEnumerable<string>>();
	                    foreach (var item_ in response_.Headers)
	                        headers_[item_.Key] = item_.Value;
	                    if (response_.Content != null && response_.Content.Headers != null)
	                    {
	                        foreach (var item_ in response_.Content.Headers)
	                            headers_[item_.Key] = item_.Value;
	                    }
	
	                    // The hook runs before the 204 check, so it also sees failing responses.
	                    ProcessResponse(client_, response_);
	                    
	                    var status_ = (int)response_.StatusCode;
	                    // Only 204 counts as success. Any other status, including another 2xx, is
	                    // reported as an ApiException carrying the body text.
	                    if (status_ == 204)
	                    {
							return;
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

		/// <summary>
		/// Retrieves a count of toal Service Ticket records meeting the specified criteria.
		/// </summary>
		/// <returns>Count successfully returned.</returns>
		/// <exception cref="ApiException">A server side error occurred.</exception>
		/// <remarks>
		/// **Filterable Fields:**
		/// 
		/// ||||||||||
		/// |:--|:--|:--|:--|:--|:--|:--|:--|:--|
		/// |_battery.locationId_|_battery.batteryLevel_|_battery.lastToggled_|_battery.timeBatteryLastOut_|||||
		/// |_battery.timeZoneOffset_|_battery.lastDataUpdate_|_battery.lastStatusUpdate_|_battery.batteryStatus_|_battery.inBackupPower_|_battery.manufacturer_|_battery.model_|_battery.serialNumber_|
		/// |_battery.identifier_|_battery.agentId_|_battery.installDate_|_batter.chargeStatus_|_battery.chargeLevel_|_battery.voltage_|_battery.warning_|_battery.critical_|
		/// |_battery.chemistry_|_battery.productCategory_|_battery.quantityNeeded_|_battery.quantityChargingToday_|_battery.quantityDischargingToday_|_battery.quantityDischargingMonth_|_battery.chargeCycles_|_battery.quantityMonthlyLife_|
		/// |_battery.timedAlert_|_battery.thresholdAlert_|_battery.chargeLevels_|_battery.lowMonthlyLife_|_battery.chargingDiff_|_battery.dischargingMonthDiff_|_battery.chargingMinMax_|_battery.dischargingMinMax_|
		/// |_battery.forceSync_|_battery.connectionStatus_|_battery.issueStatus_|_battery.issueCodes_|_battery.faultLogged_|_battery.functionStatus_|_battery.functionCode_|_battery.powerLoss_|
		/// |_battery.batteryAge_|_battery.ranOnBattery_|_battery.fault_|_battery.preFail_|_battery.newIdentifier_|_battery.oldIdentifier_|_battery.assignment_|_battery.calibrationTest_|
		/// |_battery.notInstalled_|_battery.notConnected_|_battery.remainingTimes_|_battery.lastFiveWarnings_|_battery.batteryCount_|_battery.statusCounts_|_battery.monitoredStatusCounts_|_battery.issueCounts_|
		/// |_battery.connectionStatusCounts_|_battery.batteryManufacturerList_|_battery.batteryModelList_|_battery.inBackupPowerCount_|_battery.tools_|_battery.statusHtmlColor_|_battery.connectionStatusHtmlColor__||
		/// |||||||||
		/// | - | - | - | - | - | - | - | - |
		/// |_runtimeBattery.currentDischarge_|_runtimeBattery.dischargeQuantity_|||||||
		/// 
		/// **Valid Operators:**
		/// 
		/// ||||||||||
		/// |:--|:--|:--|:--|:--|:--|:--|:--|
		/// |__eq__|_Equals_|__neq__|_Not Equals_|__lt__|_Less Than_|__lte__|_Less Than Or Equal To_|
		/// |__gt__|_Greater Than_|__gte__|_Greater Than Or Equal To_|__like__|_Like_|__contains__|_Contains_|
		/// |__startsWith__|_Starts With_||||||
		/// 
		/// **Orderable Fields:**
		/// 
		/// ||||||||||
		/// |:--|:--|:--|:--|:--|:--|:--|:--|:--|
		/// |_battery.locationId_|_battery.batteryLevel_|_battery.lastToggled_|_battery.timeBatteryLastOut_|||||
		/// |_battery.timezoneOffset_|_battery.lastDataUpdate_|_battery.lastStatusUpdate_|_battery.batteryStatus_|_battery.inBackupPower_|_battery.manufacturer_|_battery.model_|_battery.serialNumber_|
		/// |_battery.identifier_|_battery.agentId_|_battery.installDate_|_battery.chargeStatus_|_battery.chargeLevel_|_battery.voltage_|_battery.warning_|_battery.critical_|
		/// |_battery.chemistry_|_battery.productCategory_|_battery.quantityNeeded_|_battery.quantityChargingToday_|_battery.quantityDischargingToday_|_battery.quantityDischargingMonth_|_battery.chargeCycles_|_battery.quantityMonthlyLife_|
		/// |_battery.timedAlert_|_battery.thresholdAlert_|_battery.chargeLevels_|_battery.lowMonthlyLife_|_battery.chargingDiff_|_battery.dischargingMonthDiff_|_battery.chargingMinMax_|_battery.dischargingMinMax_|
		/// |_battery.forceSync_|_battery.connectionStatus_|_battery.issueStatus_|_battery.issueCodes_|_battery.faultLogged_|_battery.functionStatus_|_battery.functionCode_|_battery.powerLoss_|
		/// |_battery.batteryAge_|_battery.ranOnBattery_|_battery.fault_|_battery.preFail_|_battery.newIdentifier_|_battery.oldIdentifier_|_battery.assignment_|_battery.calibrationTest_|
		/// |_battery.notInstalled_|_battery.notConnected_|_battery.remainingTimes_|_battery.lastFiveWarnings_|_battery.batteryCount_|_battery.statusCounts_|_battery.monitoredStatusCounts_|_battery.issueCounts_|
		/// |_battery.connectionStatusCounts_|_battery.batteryManufacturerList_|_battery.batteryModelList_|_battery.inBackupPowerCount_|_battery.tools_|_battery.statusHtmlColor_|_battery.connectionStatusHtmlColor__||
		/// |||||||||
		/// | - | - | - | - | - | - | - | - |
		/// |_runtimeBattery.currentDischarge_|_runtimeBattery.dischargeQuantity_|||||||
		/// 
		/// </remarks>
		/// <param name="conditions">Allows you to specify additional filters when retrieving results.</param>
		/// <param name="childConditions">Provides the same filtering ability as `conditions` but for child arrays.</param>
		/// <param name="customFieldConditions">Allows you to filter on custom fields that may be associated with a company.</param>
		/// <param name="orderBy">Specify the field you would like to order by. Default sort order is ascending. For descending order, append "desc" after the field name.  You may list multiple fields in comma separated format. For example, to sort by **ticket.id** in descending and **ticket.datePlaced** in ascending, use **ticket.id desc,ticketdatePlaced**</param>
		/// <param name="fields">A comma separated list of fields to include in the response.</param>
		/// <param name="page">Used in combination with the pageSize field, this field represents the starting record index of a resultset to be returned.</param>
		/// <param name="pageSize">Limits the number of rows returned in the result set.</param>
		/// <param name="pageId">[Paging Only] Entity ID on which to page.  This should represent the **first** entity/row on the page to be returned.  This method of paging requires conditions and sorting fields, and a field to page on (id, for instance).</param>
		/// <param name="clientId">If acting as a consultant, include the Client ID in order to target the request to the Client's data.</param>
		/// <returns>Retrieves a count of total Service Ticket records meeting the specified criteria.</returns>
		/// <exception cref="ApiException">A server side error occurred.</exception>
		public virtual System.Threading.Tasks.Task<Count> GetServiceTicketsCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId)
		{
		    // Passes CancellationToken.None, so the request cannot be cancelled from this
		    // overload.
		    return GetServiceTicketsCountAsync(conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, System.Threading.CancellationToken.None);
		}

		/// <summary>
		/// Retrieves a count of toal Service Ticket records meeting the specified criteria.
		/// </summary>
		/// <returns>Count successfully returned.</returns>
		/// <exception cref="ApiException">A server side error occurred.</exception>
		/// <remarks>
		/// **Filterable Fields:**
		/// 
		/// ||||||||||
		/// |:--|:--|:--|:--|:--|:--|:--|:--|:--|
		/// |_battery.locationId_|_battery.batteryLevel_|_battery.lastToggled_|_battery.timeBatteryLastOut_|||||
		/// |_battery.timeZoneOffset_|_battery.lastDataUpdate_|_battery.lastStatusUpdate_|_battery.batteryStatus_|_battery.inBackupPower_|_battery.manufacturer_|_battery.model_|_battery.serialNumber_|
		/// |_battery.identifier_|_battery.agentId_|_battery.installDate_|_batter.chargeStatus_|_battery.chargeLevel_|_battery.voltage_|_battery.warning_|_battery.critical_|
		/// |_battery.chemistry_|_battery.productCategory_|_battery.quantityNeeded_|_battery.quantityChargingToday_|_battery.quantityDischargingToday_|_battery.quantityDischargingMonth_|_battery.chargeCycles_|_battery.quantityMonthlyLife_|
		/// |_battery.timedAlert_|_battery.thresholdAlert_|_battery.chargeLevels_|_battery.lowMonthlyLife_|_battery.chargingDiff_|_battery.dischargingMonthDiff_|_battery.chargingMinMax_|_battery.dischargingMinMax_|
		/// |_battery.forceSync_|_battery.connectionStatus_|_battery.issueStatus_|_battery.issueCodes_|_battery.faultLogged_|_battery.functionStatus_|_battery.functionCode_|_battery.powerLoss_|
		/// |_battery.batteryAge_|_battery.ranOnBattery_|_battery.fault_|_battery.preFail_|_battery.newIdentifier_|_battery.oldIdentifier_|_battery.assignment_|_battery.calibrationTest_|
		/// |_battery.notInstalled_|_battery.notConnected_|_battery.remainingTimes_|_battery.lastFiveWarnings_|_battery.batteryCount_|_battery.statusCounts_|_battery.monitoredStatusCounts_|_battery.issueCounts_|
		/// |_battery.connectionStatusCounts_|_battery.batteryManufacturerList_|_battery.batteryModelList_|_battery.inBackupPowerCount_|_battery.tools_|_battery.statusHtmlColor_|_battery.connectionStatusHtmlColor__||
		/// |||||||||
		/// | - | - | - | - | - | - | - | - |
		/// |_runtimeBattery.currentDischarge_|_runtimeBattery.dischargeQuantity_|||||||
		/// 
		/// **Valid Operators:**
		/// 
		/// ||||||||||
		/// |:--|:--|:--|:--|:--|:--|:--|:--|
		/// |__eq__|_Equals_|__neq__|_Not Equals_|__lt__|_Less Than_|__lte__|_Less Than Or Equal To_|
		/// |__gt__|_Greater Than_|__gte__|_Greater Than Or Equal To_|__like__|_Like_|__contains__|_Contains_|
		/// |__startsWith__|_Starts With_||||||
		/// 
		/// **Orderable Fields:**
		/// 
		/// ||||||||||
		/// |:--|:--|:--|:--|:--|:--|:--|:--|:--|
		/// |_battery.locationId_|_battery.batteryLevel_|_battery.lastToggled_|_battery.timeBatteryLastOut_|||||
		/// |_battery.timezoneOffset_|_battery.lastDataUpdate_|_battery.lastStatusUpdate_|_battery.batteryStatus_|_battery.inBackupPower_|_battery.manufacturer_|_battery.model_|_battery.serialNumber_|
		/// |_battery.identifier_|_battery.agentId_|_battery.installDate_|_battery.chargeStatus_|_battery.chargeLevel_|_battery.voltage_|_battery.warning_|_battery.critical_|
		/// |_battery.chemistry_|_battery.productCategory_|_battery.quantityNeeded_|_battery.quantityChargingToday_|_battery.quantityDischargingToday_|_battery.quantityDischargingMonth_|_battery.chargeCycles_|_battery.quantityMonthlyLife_|
		/// |_battery.timedAlert_|_battery.thresholdAlert_|_battery.chargeLevels_|_battery.lowMonthlyLife_|_battery.chargingDiff_|_battery.dischargingMonthDiff_|_battery.chargingMinMax_|_battery.dischargingMinMax_|
		/// |_battery.forceSync_|_battery.connectionStatus_|_battery.issueStatus_|_battery.issueCodes_|_battery.faultLogged_|_battery.functionStatus_|_battery.functionCode_|_battery.powerLoss_|
		/// |_battery.batteryAge_|_battery.ranOnBattery_|_battery.fault_|_battery.preFail_|_battery.newIdentifier_|_battery.oldIdentifier_|_battery.assignment_|_battery.calibrationTest_|
		/// |_battery.notInstalled_|_battery.notConnected_|_battery.remainingTimes_|_battery.lastFiveWarnings_|_battery.batteryCount_|_battery.statusCounts_|_battery.monitoredStatusCounts_|_battery.issueCounts_|
		/// |_battery.connectionStatusCounts_|_battery.batteryManufacturerList_|_battery.batteryModelList_|_battery.inBackupPowerCount_|_battery.tools_|_battery.statusHtmlColor_|_battery.connectionStatusHtmlColor__||
		/// |||||||||
		/// | - | - | - | - | - | - | - | - |
		/// |_runtimeBattery.currentDischarge_|_runtimeBattery.dischargeQuantity_|||||||
		/// 
		/// </remarks>
		/// <param name="conditions">Allows you to specify additional filters when retrieving results.</param>
		/// <param name="childConditions">Provides the same filtering ability as `conditions` but for child arrays.</param>
		/// <param name="customFieldConditions">Allows you to filter on custom fields that may be associated with a company.</param>
		/// <param name="orderBy">Specify the field you would like to order by. Default sort order is ascending. For descending order, append "desc" after the field name.  You may list multiple fields in comma separated format. For example, to sort by **ticket.id** in descending and **ticket.datePlaced** in ascending, use **ticket.id desc,ticketdatePlaced**</param>
		/// <param name="fields">A comma separated list of fields to include in the response.</param>
		/// <param name="page">Used in combination with the pageSize field, this field represents the starting record index of a resultset to be returned.</param>
		/// <param name="pageSize">Limits the number of rows returned in the result set.</param>
		/// <param name="pageId">[Paging Only] Entity ID on which to page.  This should represent the **first** entity/row on the page to be returned.  This method of paging requires conditions and sorting fields, and a field to page on (id, for instance).</param>
		/// <param name="clientId">If acting as a consultant, include the Client ID in order to target the request to the Client's data.</param>
		/// <returns>Retrieves a count of total Service Ticket records meeting the specified criteria.</returns>
		/// <exception cref="ApiException">A server side error occurred.</exception>
		public virtual async global::System.Threading.Tasks.Task<Count> GetServiceTicketsCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, global::System.Threading.CancellationToken cancellationToken)
		{
	        var client_ = _httpClient;
	        // The HttpClient is owned by the instance, not by this call, so it is not disposed
	        // when the call ends.
	        var disposeClient_ = false;
	        try
	        {
				using (var request_ = new global::System.Net.Http.HttpRequestMessage())
				{
	                // A null clientId stops the call before anything is sent.
	                if (clientId == null)
	                    throw new global::System.ArgumentNullException("clientId");

	                request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
					request_.Method = new global::System.Net.Http.HttpMethod("GET");
					request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));
					
					var urlBuilder_ = new global::System.Text.StringBuilder();
					urlBuilder_.Append("service/tickets/count");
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
	                // Removes the trailing '&' or, when no optional argument was given, the lone
	                // '?'. With orderBy and pageSize set, the URL ends
	                // "count?orderBy=...&pageSize=25" with nothing after it.
	                urlBuilder_.Length--;
	
	                // Runs before the URI is fixed, so the hook can change both the request and
	                // the URL text.
	                PrepareRequest(client_, request_, urlBuilder_);
					
					var url_ = urlBuilder_.ToString();
					// Resolved against the HttpClient base address.
					request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);
					
	                // The body is read later, by ReadObjectResponseAsync or on the error path, so
	                // the response must stay alive until then and is disposed only in the finally
	                // block.
	                var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
	                var disposeResponse_ = true;
	                try
	                {
	                    // Merges response and content headers. Content headers win on a name clash
	                    // because they are written last.
	                    var headers_ = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.IEnumerable<string>>();
	                    foreach (var item_ in response_.Headers)
	                        headers_[item_.Key] = item_.Value;
	                    if (response_.Content != null && response_.Content.Headers != null)
	                    {
	                        foreach (var item_ in response_.Content.Headers)
	                            headers_[item_.Key] = item_.Value;
	                    }
	
	                    // The response hook is called before any status handling or body reading.
	                    ProcessResponse(client_, response_);
	                    
	                    var status_ = (int)response_.StatusCode;
	                    // Only a 200 carries a count. Anything else throws, with the response text
	                    // attached.
	                    if (status_ == 200)
	                    {
	                        var objectResponse_ = await ReadObjectResponseAsync<Count>(response_, headers_, cancellationToken).ConfigureAwait(false);
	                        // A 200 with a null body is rejected, so callers always get a Count
	                        // object.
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

		/// <summary>
		/// Retrieves a collection of Service Ticket Infos meeting the specified criteria.
		/// </summary>
		/// <returns>Success will return a collection of Service Ticket Infos.</returns>
		/// <exception cref="ApiException">A server side error occurred.</exception>
		/// <remarks>
		/// **Filterable Fields:**
		/// 
		/// ||||||||||
		/// |:--|:--|:--|:--|:--|:--|:--|:--|:--|
		/// |_battery.locationId_|_battery.batteryLevel_|_battery.lastToggled_|_battery.timeBatteryLastOut_|||||
		/// |_battery.timeZoneOffset_|_battery.lastDataUpdate_|_battery.lastStatusUpdate_|_battery.batteryStatus_|_battery.inBackupPower_|_battery.manufacturer_|_battery.model_|_battery.serialNumber_|
		/// |_battery.identifier_|_battery.agentId_|_battery.installDate_|_batter.chargeStatus_|_battery.chargeLevel_|_battery.voltage_|_battery.warning_|_battery.critical_|
		/// |_battery.chemistry_|_battery.productCategory_|_battery.quantityNeeded_|_battery.quantityChargingToday_|_battery.quantityDischargingToday_|_battery.quantityDischargingMonth_|_battery.chargeCycles_|_battery.quantityMonthlyLife_|
		/// |_battery.timedAlert_|_battery.thresholdAlert_|_battery.chargeLevels_|_battery.lowMonthlyLife_|_battery.chargingDiff_|_battery.dischargingMonthDiff_|_battery.chargingMinMax_|_battery.dischargingMinMax_|
		/// |_battery.forceSync_|_battery.connectionStatus_|_battery.issueStatus_|_battery.issueCodes_|_battery.faultLogged_|_battery.functionStatus_|_battery.functionCode_|_battery.powerLoss_|
		/// |_battery.batteryAge_|_battery.ranOnBattery_|_battery.fault_|_battery.preFail_|_battery.newIdentifier_|_battery.oldIdentifier_|_battery.assignment_|_battery.calibrationTest_|
		/// |_battery.notInstalled_|_battery.notConnected_|_battery.remainingTimes_|_battery.lastFiveWarnings_|_battery.batteryCount_|_battery.statusCounts_|_battery.monitoredStatusCounts_|_battery.issueCounts_|
		/// |_battery.connectionStatusCounts_|_battery.batteryManufacturerList_|_battery.batteryModelList_|_battery.inBackupPowerCount_|_battery.tools_|_battery.statusHtmlColor_|_battery.connectionStatusHtmlColor__||
		/// |||||||||
		/// | - | - | - | - | - | - | - | - |
		/// |_runtimeBattery.currentDischarge_|_runtimeBattery.dischargeQuantity_|||||||
		/// 
		/// **Valid Operators:**
		/// 
		/// ||||||||||
		/// |:--|:--|:--|:--|:--|:--|:--|:--|
		/// |__eq__|_Equals_|__neq__|_Not Equals_|__lt__|_Less Than_|__lte__|_Less Than Or Equal To_|
		/// |__gt__|_Greater Than_|__gte__|_Greater Than Or Equal To_|__like__|_Like_|__contains__|_Contains_|
		/// |__startsWith__|_Starts With_||||||
		/// 
		/// **Orderable Fields:**
		/// 
		/// ||||||||||
		/// |:--|:--|:--|:--|:--|:--|:--|:--|:--|
		/// |_battery.locationId_|_battery.batteryLevel_|_battery.lastToggled_|_battery.timeBatteryLastOut_|||||
		/// |_battery.timezoneOffset_|_battery.lastDataUpdate_|_battery.lastStatusUpdate_|_battery.batteryStatus_|_battery.inBackupPower_|_battery.manufacturer_|_battery.model_|_battery.serialNumber_|
		/// |_battery.identifier_|_battery.agentId_|_battery.installDate_|_battery.chargeStatus_|_battery.chargeLevel_|_battery.voltage_|_battery.warning_|_battery.critical_|
		/// |_battery.chemistry_|_battery.productCategory_|_battery.quantityNeeded_|_battery.quantityChargingToday_|_battery.quantityDischargingToday_|_battery.quantityDischargingMonth_|_battery.chargeCycles_|_battery.quantityMonthlyLife_|
		/// |_battery.timedAlert_|_battery.thresholdAlert_|_battery.chargeLevels_|_battery.lowMonthlyLife_|_battery.chargingDiff_|_battery.dischargingMonthDiff_|_battery.chargingMinMax_|_battery.dischargingMinMax_|
		/// |_battery.forceSync_|_battery.connectionStatus_|_battery.issueStatus_|_battery.issueCodes_|_battery.faultLogged_|_battery.functionStatus_|_battery.functionCode_|_battery.powerLoss_|
		/// |_battery.batteryAge_|_battery.ranOnBattery_|_battery.fault_|_battery.preFail_|_battery.newIdentifier_|_battery.oldIdentifier_|_battery.assignment_|_battery.calibrationTest_|
		/// |_battery.notInstalled_|_battery.notConnected_|_battery.remainingTimes_|_battery.lastFiveWarnings_|_battery.batteryCount_|_battery.statusCounts_|_battery.monitoredStatusCounts_|_battery.issueCounts_|
		/// |_battery.connectionStatusCounts_|_battery.batteryManufacturerList_|_battery.batteryModelList_|_battery.inBackupPowerCount_|_battery.tools_|_battery.statusHtmlColor_|_battery.connectionStatusHtmlColor__||
		/// |||||||||
		/// | - | - | - | - | - | - | - | - |
		/// |_runtimeBattery.currentDischarge_|_runtimeBattery.dischargeQuantity_|||||||
		/// 
		/// </remarks>
		/// <param name="conditions">Allows you to specify additional filters when retrieving results.</param>
		/// <param name="childConditions">Provides the same filtering ability as `conditions` but for child arrays.</param>
		/// <param name="customFieldConditions">Allows you to filter on custom fields that may be associated with a company.</param>
		/// <param name="orderBy">Specify the field you would like to order by. Default sort order is ascending. For descending order, append "desc" after the field name.  You may list multiple fields in comma separated format. For example, to sort by **ticket.id** in descending and **ticket.datePlaced** in ascending, use **ticket.id desc,ticketdatePlaced**</param>
		/// <param name="fields">A comma separated list of fields to include in the response.</param>
		/// <param name="page">Used in combination with the pageSize field, this field represents the starting record index of a resultset to be returned.</param>
		/// <param name="pageSize">Limits the number of rows returned in the result set.</param>
		/// <param name="pageId">[Paging Only] Entity ID on which to page.  This should represent the **first** entity/row on the page to be returned.  This method of paging requires conditions and sorting fields, and a field to page on (id, for instance).</param>
		/// <param name="clientId">If acting as a consultant, include the Client ID in order to target the request to the Client's data.</param>
		/// <returns>Successfully retrieved number of infos.</returns>
		/// <exception cref="ApiException">A server side error occurred.</exception>
		public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<TicketInfo>> GetServiceTicketsInfoAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId)
		{
		    // Non-cancellable overload that forwards to the token version.
		    return GetServiceTicketsInfoAsync(conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, System.Threading.CancellationToken.None);
		}

		/// <summary>
		/// Retrieves a collection of Service Ticket Infos meeting the specified criteria.
		/// </summary>
		/// <returns>Success will return a collection of Service Ticket Infos.</returns>
		/// <exception cref="ApiException">A server side error occurred.</exception>
		/// <remarks>
		/// **Filterable Fields:**
		/// 
		/// ||||||||||
		/// |:--|:--|:--|:--|:--|:--|:--|:--|:--|
		/// |_battery.locationId_|_battery.batteryLevel_|_battery.lastToggled_|_battery.timeBatteryLastOut_|||||
		/// |_battery.timeZoneOffset_|_battery.lastDataUpdate_|_battery.lastStatusUpdate_|_battery.batteryStatus_|_battery.inBackupPower_|_battery.manufacturer_|_battery.model_|_battery.serialNumber_|
		/// |_battery.identifier_|_battery.agentId_|_battery.installDate_|_batter.chargeStatus_|_battery.chargeLevel_|_battery.voltage_|_battery.warning_|_battery.critical_|
		/// |_battery.chemistry_|_battery.productCategory_|_battery.quantityNeeded_|_battery.quantityChargingToday_|_battery.quantityDischargingToday_|_battery.quantityDischargingMonth_|_battery.chargeCycles_|_battery.quantityMonthlyLife_|
		/// |_battery.timedAlert_|_battery.thresholdAlert_|_battery.chargeLevels_|_battery.lowMonthlyLife_|_battery.chargingDiff_|_battery.dischargingMonthDiff_|_battery.chargingMinMax_|_battery.dischargingMinMax_|
		/// |_battery.forceSync_|_battery.connectionStatus_|_battery.issueStatus_|_battery.issueCodes_|_battery.faultLogged_|_battery.functionStatus_|_battery.functionCode_|_battery.powerLoss_|
		/// |_battery.batteryAge_|_battery.ranOnBattery_|_battery.fault_|_battery.preFail_|_battery.newIdentifier_|_battery.oldIdentifier_|_battery.assignment_|_battery.calibrationTest_|
		/// |_battery.notInstalled_|_battery.notConnected_|_battery.remainingTimes_|_battery.lastFiveWarnings_|_battery.batteryCount_|_battery.statusCounts_|_battery.monitoredStatusCounts_|_battery.issueCounts_|
		/// |_battery.connectionStatusCounts_|_battery.batteryManufacturerList_|_battery.batteryModelList_|_battery.inBackupPowerCount_|_battery.tools_|_battery.statusHtmlColor_|_battery.connectionStatusHtmlColor__||
		/// |||||||||
		/// | - | - | - | - | - | - | - | - |
		/// |_runtimeBattery.currentDischarge_|_runtimeBattery.dischargeQuantity_|||||||
		/// 
		/// **Valid Operators:**
		/// 
		/// ||||||||||
		/// |:--|:--|:--|:--|:--|:--|:--|:--|
		/// |__eq__|_Equals_|__neq__|_Not Equals_|__lt__|_Less Than_|__lte__|_Less Than Or Equal To_|
		/// |__gt__|_Greater Than_|__gte__|_Greater Than Or Equal To_|__like__|_Like_|__contains__|_Contains_|
		/// |__startsWith__|_Starts With_||||||
		/// 
		/// **Orderable Fields:**
		/// 
		/// ||||||||||
		/// |:--|:--|:--|:--|:--|:--|:--|:--|:--|
		/// |_battery.locationId_|_battery.batteryLevel_|_battery.lastToggled_|_battery.timeBatteryLastOut_|||||
		/// |_battery.timezoneOffset_|_battery.lastDataUpdate_|_battery.lastStatusUpdate_|_battery.batteryStatus_|_battery.inBackupPower_|_battery.manufacturer_|_battery.model_|_battery.serialNumber_|
		/// |_battery.identifier_|_battery.agentId_|_battery.installDate_|_battery.chargeStatus_|_battery.chargeLevel_|_battery.voltage_|_battery.warning_|_battery.critical_|
		/// |_battery.chemistry_|_battery.productCategory_|_battery.quantityNeeded_|_battery.quantityChargingToday_|_battery.quantityDischargingToday_|_battery.quantityDischargingMonth_|_battery.chargeCycles_|_battery.quantityMonthlyLife_|
		/// |_battery.timedAlert_|_battery.thresholdAlert_|_battery.chargeLevels_|_battery.lowMonthlyLife_|_battery.chargingDiff_|_battery.dischargingMonthDiff_|_battery.chargingMinMax_|_battery.dischargingMinMax_|
		/// |_battery.forceSync_|_battery.connectionStatus_|_battery.issueStatus_|_battery.issueCodes_|_battery.faultLogged_|_battery.functionStatus_|_battery.functionCode_|_battery.powerLoss_|
		/// |_battery.batteryAge_|_battery.ranOnBattery_|_battery.fault_|_battery.preFail_|_battery.newIdentifier_|_battery.oldIdentifier_|_battery.assignment_|_battery.calibrationTest_|
		/// |_battery.notInstalled_|_battery.notConnected_|_battery.remainingTimes_|_battery.lastFiveWarnings_|_battery.batteryCount_|_battery.statusCounts_|_battery.monitoredStatusCounts_|_battery.issueCounts_|
		/// |_battery.connectionStatusCounts_|_battery.batteryManufacturerList_|_battery.batteryModelList_|_battery.inBackupPowerCount_|_battery.tools_|_battery.statusHtmlColor_|_battery.connectionStatusHtmlColor__||
		/// |||||||||
		/// | - | - | - | - | - | - | - | - |
		/// |_runtimeBattery.currentDischarge_|_runtimeBattery.dischargeQuantity_|||||||
		/// 
		/// </remarks>
		/// <param name="conditions">Allows you to specify additional filters when retrieving results.</param>
		/// <param name="childConditions">Provides the same filtering ability as `conditions` but for child arrays.</param>
		/// <param name="customFieldConditions">Allows you to filter on custom fields that may be associated with a company.</param>
		/// <param name="orderBy">Specify the field you would like to order by. Default sort order is ascending. For descending order, append "desc" after the field name.  You may list multiple fields in comma separated format. For example, to sort by **ticket.id** in descending and **ticket.datePlaced** in ascending, use **ticket.id desc,ticketdatePlaced**</param>
		/// <param name="fields">A comma separated list of fields to include in the response.</param>
		/// <param name="page">Used in combination with the pageSize field, this field represents the starting record index of a resultset to be returned.</param>
		/// <param name="pageSize">Limits the number of rows returned in the result set.</param>
		/// <param name="pageId">[Paging Only] Entity ID on which to page.  This should represent the **first** entity/row on the page to be returned.  This method of paging requires conditions and sorting fields, and a field to page on (id, for instance).</param>
		/// <param name="clientId">If acting as a consultant, include the Client ID in order to target the request to the Client's data.</param>
		/// <returns>Successfully retrieved number of infos.</returns>
		/// <exception cref="ApiException">A server side error occurred.</exception>
		public virtual async global::System.Threading.Tasks.Task<System.Collections.Generic.ICollection<TicketInfo>> GetServiceTicketsInfoAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, global::System.Threading.CancellationToken cancellationToken)
		{
	        var client_ = _httpClient;
	        // Left false so the shared HttpClient survives this request.
	        var disposeClient_ = false;
	        try
	        {
				using (var request_ = new global::System.Net.Http.HttpRequestMessage())
				{
	                // Required header value: null throws before sending.
	                if (clientId == null)
	                    throw new global::System.ArgumentNullException("clientId");

	                request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
					request_.Method = new global::System.Net.Http.HttpMethod("GET");
					request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));
					
					var urlBuilder_ = new global::System.Text.StringBuilder();
					urlBuilder_.Append("service/tickets/info");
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
	                // Removes the last '&' or the bare '?', so a call with no filters requests
	                // plain "service/tickets/info" rather than a URL ending in a separator.
	                urlBuilder_.Length--;
	
	                // The builder is read only after this hook returns, so edits made in the hook
	                // are kept.
	                PrepareRequest(client_, request_, urlBuilder_);
					
					var url_ = urlBuilder_.ToString();
					// Relative URI that needs a base address on the shared client.
					request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);
					
	                // The body is streamed after the headers arrive. Disposal in the finally block
	                // frees the connection on both the success path and the error path.
	                var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
	                var disposeResponse_ = true;
	                try
	                {
	                    // Header map for error reporting and deserialisation. Content headers are
	                    // applied after response headers.
	                    var headers_ = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.IEnumerable<string>>();
	                    foreach (var item_ in response_.Headers)
	                        headers_[item_.Key] = item_.Value;
	                    if (response_.Content != null && response_.Content.Headers != null)
	                    {
	                        foreach (var item_ in response_.Content.Headers)
	                            headers_[item_.Key] = item_.Value;
	                    }
	
	                    // The hook sees the raw response before the status decides between
	                    // returning data and throwing.
	                    ProcessResponse(client_, response_);
	                    
	                    var status_ = (int)response_.StatusCode;
	                    // Success means exactly 200. Every other status throws.
	                    if (status_ == 200)
	                    {
	                        var objectResponse_ = await ReadObjectResponseAsync<System.Collections.Generic.ICollection<TicketInfo>>(response_, headers_, cancellationToken).ConfigureAwait(false);
	                        // A null body on a 200 raises an ApiException carrying the raw text.
	                        // An empty JSON array is not null, so it is returned normally.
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

		/// <summary>
		/// Retrieves a count of Service Ticket Info records meeting the specified criteria.
		/// </summary>
		/// <returns>Retrieved Info count.</returns>
		/// <exception cref="ApiException">A server side error occurred.</exception>
		/// <remarks>
		/// **Filterable Fields:**
		/// 
		/// ||||||||||
		/// |:--|:--|:--|:--|:--|:--|:--|:--|:--|
		/// |_battery.locationId_|_battery.batteryLevel_|_battery.lastToggled_|_battery.timeBatteryLastOut_|||||
		/// |_battery.timeZoneOffset_|_battery.lastDataUpdate_|_battery.lastStatusUpdate_|_battery.batteryStatus_|_battery.inBackupPower_|_battery.manufacturer_|_battery.model_|_battery.serialNumber_|
		/// |_battery.identifier_|_battery.agentId_|_battery.installDate_|_batter.chargeStatus_|_battery.chargeLevel_|_battery.voltage_|_battery.warning_|_battery.critical_|
		/// |_battery.chemistry_|_battery.productCategory_|_battery.quantityNeeded_|_battery.quantityChargingToday_|_battery.quantityDischargingToday_|_battery.quantityDischargingMonth_|_battery.chargeCycles_|_battery.quantityMonthlyLife_|
		/// |_battery.timedAlert_|_battery.thresholdAlert_|_battery.chargeLevels_|_battery.lowMonthlyLife_|_battery.chargingDiff_|_battery.dischargingMonthDiff_|_battery.chargingMinMax_|_battery.dischargingMinMax_|
		/// |_battery.forceSync_|_battery.connectionStatus_|_battery.issueStatus_|_battery.issueCodes_|_battery.faultLogged_|_battery.functionStatus_|_battery.functionCode_|_battery.powerLoss_|
		/// |_battery.batteryAge_|_battery.ranOnBattery_|_battery.fault_|_battery.preFail_|_battery.newIdentifier_|_battery.oldIdentifier_|_battery.assignment_|_battery.calibrationTest_|
		/// |_battery.notInstalled_|_battery.notConnected_|_battery.remainingTimes_|_battery.lastFiveWarnings_|_battery.batteryCount_|_battery.statusCounts_|_battery.monitoredStatusCounts_|_battery.issueCounts_|
		/// |_battery.connectionStatusCounts_|_battery.batteryManufacturerList_|_battery.batteryModelList_|_battery.inBackupPowerCount_|_battery.tools_|_battery.statusHtmlColor_|_battery.connectionStatusHtmlColor__||
		/// |||||||||
		/// | - | - | - | - | - | - | - | - |
		/// |_runtimeBattery.currentDischarge_|_runtimeBattery.dischargeQuantity_|||||||
		/// 
		/// **Valid Operators:**
		/// 
		/// ||||||||||
		/// |:--|:--|:--|:--|:--|:--|:--|:--|
		/// |__eq__|_Equals_|__neq__|_Not Equals_|__lt__|_Less Than_|__lte__|_Less Than Or Equal To_|
		/// |__gt__|_Greater Than_|__gte__|_Greater Than Or Equal To_|__like__|_Like_|__contains__|_Contains_|
		/// |__startsWith__|_Starts With_||||||
		/// 
		/// **Orderable Fields:**
		/// 
		/// ||||||||||
		/// |:--|:--|:--|:--|:--|:--|:--|:--|:--|
		/// |_battery.locationId_|_battery.batteryLevel_|_battery.lastToggled_|_battery.timeBatteryLastOut_|||||
		/// |_battery.timezoneOffset_|_battery.lastDataUpdate_|_battery.lastStatusUpdate_|_battery.batteryStatus_|_battery.inBackupPower_|_battery.manufacturer_|_battery.model_|_battery.serialNumber_|
		/// |_battery.identifier_|_battery.agentId_|_battery.installDate_|_battery.chargeStatus_|_battery.chargeLevel_|_battery.voltage_|_battery.warning_|_battery.critical_|
		/// |_battery.chemistry_|_battery.productCategory_|_battery.quantityNeeded_|_battery.quantityChargingToday_|_battery.quantityDischargingToday_|_battery.quantityDischargingMonth_|_battery.chargeCycles_|_battery.quantityMonthlyLife_|
		/// |_battery.timedAlert_|_battery.thresholdAlert_|_battery.chargeLevels_|_battery.lowMonthlyLife_|_battery.chargingDiff_|_battery.dischargingMonthDiff_|_battery.chargingMinMax_|_battery.dischargingMinMax_|
		/// |_battery.forceSync_|_battery.connectionStatus_|_battery.issueStatus_|_battery.issueCodes_|_battery.faultLogged_|_battery.functionStatus_|_battery.functionCode_|_battery.powerLoss_|
		/// |_battery.batteryAge_|_battery.ranOnBattery_|_battery.fault_|_battery.preFail_|_battery.newIdentifier_|_battery.oldIdentifier_|_battery.assignment_|_battery.calibrationTest_|
		/// |_battery.notInstalled_|_battery.notConnected_|_battery.remainingTimes_|_battery.lastFiveWarnings_|_battery.batteryCount_|_battery.statusCounts_|_battery.monitoredStatusCounts_|_battery.issueCounts_|
		/// |_battery.connectionStatusCounts_|_battery.batteryManufacturerList_|_battery.batteryModelList_|_battery.inBackupPowerCount_|_battery.tools_|_battery.statusHtmlColor_|_battery.connectionStatusHtmlColor__||
		/// |||||||||
		/// | - | - | - | - | - | - | - | - |
		/// |_runtimeBattery.currentDischarge_|_runtimeBattery.dischargeQuantity_|||||||
		/// 
		/// </remarks>
		/// <param name="conditions">Allows you to specify additional filters when retrieving results.</param>
		/// <param name="childConditions">Provides the same filtering ability as `conditions` but for child arrays.</param>
		/// <param name="customFieldConditions">Allows you to filter on custom fields that may be associated with a company.</param>
		/// <param name="orderBy">Specify the field you would like to order by. Default sort order is ascending. For descending order, append "desc" after the field name.  You may list multiple fields in comma separated format. For example, to sort by **ticket.id** in descending and **ticket.datePlaced** in ascending, use **ticket.id desc,ticketdatePlaced**</param>
		/// <param name="fields">A comma separated list of fields to include in the response.</param>
		/// <param name="page">Used in combination with the pageSize field, this field represents the starting record index of a resultset to be returned.</param>
		/// <param name="pageSize">Limits the number of rows returned in the result set.</param>
		/// <param name="pageId">[Paging Only] Entity ID on which to page.  This should represent the **first** entity/row on the page to be returned.  This method of paging requires conditions and sorting fields, and a field to page on (id, for instance).</param>
		/// <param name="clientId">If acting as a consultant, include the Client ID in order to target the request to the Client's data.</param>
		/// <returns>Successfully retrieved Info count.</returns>
		/// <exception cref="ApiException">A server side error occurred.</exception>
		public virtual System.Threading.Tasks.Task<Count> GetServiceTicketsInfoCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId)
		{
		    // Uses CancellationToken.None and forwards to the token version.
		    return GetServiceTicketsInfoCountAsync(conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, System.Threading.CancellationToken.None);
		}

		/// <summary>
		/// Retrieves a count of Service Ticket Info records meeting the specified criteria.
		/// </summary>
		/// <returns>Retrieved Info count.</returns>
		/// <exception cref="ApiException">A server side error occurred.</exception>
		/// <remarks>
		/// **Filterable Fields:**
		/// 
		/// ||||||||||
		/// |:--|:--|:--|:--|:--|:--|:--|:--|:--|
		/// |_battery.locationId_|_battery.batteryLevel_|_battery.lastToggled_|_battery.timeBatteryLastOut_|||||
		/// |_battery.timeZoneOffset_|_battery.lastDataUpdate_|_battery.lastStatusUpdate_|_battery.batteryStatus_|_battery.inBackupPower_|_battery.manufacturer_|_battery.model_|_battery.serialNumber_|
		/// |_battery.identifier_|_battery.agentId_|_battery.installDate_|_batter.chargeStatus_|_battery.chargeLevel_|_battery.voltage_|_battery.warning_|_battery.critical_|
		/// |_battery.chemistry_|_battery.productCategory_|_battery.quantityNeeded_|_battery.quantityChargingToday_|_battery.quantityDischargingToday_|_battery.quantityDischargingMonth_|_battery.chargeCycles_|_battery.quantityMonthlyLife_|
		/// |_battery.timedAlert_|_battery.thresholdAlert_|_battery.chargeLevels_|_battery.lowMonthlyLife_|_battery.chargingDiff_|_battery.dischargingMonthDiff_|_battery.chargingMinMax_|_battery.dischargingMinMax_|
		/// |_battery.forceSync_|_battery.connectionStatus_|_battery.issueStatus_|_battery.issueCodes_|_battery.faultLogged_|_battery.functionStatus_|_battery.functionCode_|_battery.powerLoss_|
		/// |_battery.batteryAge_|_battery.ranOnBattery_|_battery.fault_|_battery.preFail_|_battery.newIdentifier_|_battery.oldIdentifier_|_battery.assignment_|_battery.calibrationTest_|
		/// |_battery.notInstalled_|_battery.notConnected_|_battery.remainingTimes_|_battery.lastFiveWarnings_|_battery.batteryCount_|_battery.statusCounts_|_battery.monitoredStatusCounts_|_battery.issueCounts_|
		/// |_battery.connectionStatusCounts_|_battery.batteryManufacturerList_|_battery.batteryModelList_|_battery.inBackupPowerCount_|_battery.tools_|_battery.statusHtmlColor_|_battery.connectionStatusHtmlColor__||
		/// |||||||||
		/// | - | - | - | - | - | - | - | - |
		/// |_runtimeBattery.currentDischarge_|_runtimeBattery.dischargeQuantity_|||||||
		/// 
		/// **Valid Operators:**
		/// 
		/// ||||||||||
		/// |:--|:--|:--|:--|:--|:--|:--|:--|
		/// |__eq__|_Equals_|__neq__|_Not Equals_|__lt__|_Less Than_|__lte__|_Less Than Or Equal To_|
		/// |__gt__|_Greater Than_|__gte__|_Greater Than Or Equal To_|__like__|_Like_|__contains__|_Contains_|
		/// |__startsWith__|_Starts With_||||||
		/// 
		/// **Orderable Fields:**
		/// 
		/// ||||||||||
		/// |:--|:--|:--|:--|:--|:--|:--|:--|:--|
		/// |_battery.locationId_|_battery.batteryLevel_|_battery.lastToggled_|_battery.timeBatteryLastOut_|||||
		/// |_battery.timezoneOffset_|_battery.lastDataUpdate_|_battery.lastStatusUpdate_|_battery.batteryStatus_|_battery.inBackupPower_|_battery.manufacturer_|_battery.model_|_battery.serialNumber_|
		/// |_battery.identifier_|_battery.agentId_|_battery.installDate_|_battery.chargeStatus_|_battery.chargeLevel_|_battery.voltage_|_battery.warning_|_battery.critical_|
		/// |_battery.chemistry_|_battery.productCategory_|_battery.quantityNeeded_|_battery.quantityChargingToday_|_battery.quantityDischargingToday_|_battery.quantityDischargingMonth_|_battery.chargeCycles_|_battery.quantityMonthlyLife_|
		/// |_battery.timedAlert_|_battery.thresholdAlert_|_battery.chargeLevels_|_battery.lowMonthlyLife_|_battery.chargingDiff_|_battery.dischargingMonthDiff_|_battery.chargingMinMax_|_battery.dischargingMinMax_|
		/// |_battery.forceSync_|_battery.connectionStatus_|_battery.issueStatus_|_battery.issueCodes_|_battery.faultLogged_|_battery.functionStatus_|_battery.functionCode_|_battery.powerLoss_|
		/// |_battery.batteryAge_|_battery.ranOnBattery_|_battery.fault_|_battery.preFail_|_battery.newIdentifier_|_battery.oldIdentifier_|_battery.assignment_|_battery.calibrationTest_|
		/// |_battery.notInstalled_|_battery.notConnected_|_battery.remainingTimes_|_battery.lastFiveWarnings_|_battery.batteryCount_|_battery.statusCounts_|_battery.monitoredStatusCounts_|_battery.issueCounts_|
		/// |_battery.connectionStatusCounts_|_battery.batteryManufacturerList_|_battery.batteryModelList_|_battery.inBackupPowerCount_|_battery.tools_|_battery.statusHtmlColor_|_battery.connectionStatusHtmlColor__||
		/// |||||||||
		/// | - | - | - | - | - | - | - | - |
		/// |_runtimeBattery.currentDischarge_|_runtimeBattery.dischargeQuantity_|||||||
		/// 
		/// </remarks>
		/// <param name="conditions">Allows you to specify additional filters when retrieving results.</param>
		/// <param name="childConditions">Provides the same filtering ability as `conditions` but for child arrays.</param>
		/// <param name="customFieldConditions">Allows you to filter on custom fields that may be associated with a company.</param>
		/// <param name="orderBy">Specify the field you would like to order by. Default sort order is ascending. For descending order, append "desc" after the field name.  You may list multiple fields in comma separated format. For example, to sort by **ticket.id** in descending and **ticket.datePlaced** in ascending, use **ticket.id desc,ticketdatePlaced**</param>
		/// <param name="fields">A comma separated list of fields to include in the response.</param>
		/// <param name="page">Used in combination with the pageSize field, this field represents the starting record index of a resultset to be returned.</param>
		/// <param name="pageSize">Limits the number of rows returned in the result set.</param>
		/// <param name="pageId">[Paging Only] Entity ID on which to page.  This should represent the **first** entity/row on the page to be returned.  This method of paging requires conditions and sorting fields, and a field to page on (id, for instance).</param>
		/// <param name="clientId">If acting as a consultant, include the Client ID in order to target the request to the Client's data.</param>
		/// <returns>Successfully retrieved Info count.</returns>
		/// <exception cref="ApiException">A server side error occurred.</exception>
		public virtual async global::System.Threading.Tasks.Task<Count> GetServiceTicketsInfoCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, global::System.Threading.CancellationToken cancellationToken)
		{
	        var client_ = _httpClient;
	        // The shared HttpClient is kept open after this call.
	        var disposeClient_ = false;
	        try
	        {
				using (var request_ = new global::System.Net.Http.HttpRequestMessage())
				{
	                // Null throws before the request goes out.
	                if (clientId == null)
	                    throw new global::System.ArgumentNullException("clientId");

	                request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
					request_.Method = new global::System.Net.Http.HttpMethod("GET");
					request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));
					
					var urlBuilder_ = new global::System.Text.StringBuilder();
					urlBuilder_.Append("service/tickets/info/count");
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
	                // Strips the final separator. Any new query parameter added above must also
	                // end with '&', or this step would cut off its last character instead.
	                urlBuilder_.Length--;
	
	                // The hook can alter the URL before it is turned into the request URI.
	                PrepareRequest(client_, request_, urlBuilder_);
					
					var url_ = urlBuilder_.ToString();
					// Relative path resolved by the HttpClient base address.
					request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);
					
	                // With headers-only completion the count body is read afterwards, and the
	                // response is released in the finally block.
	                var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
	                var disposeResponse_ = true;
	                try
	                {
	                    // Merged header map. A content header replaces a response header with the
	                    // same key.
	                    var headers_ = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.IEnumerable<string>>();
	                    foreach (var item_ in response_.Headers)
	                        headers_[item_.Key] = item_.Value;
	                    if (response_.Content != null && response_.Content.Headers != null)
	                    {
	                        foreach (var item_ in response_.Content.Headers)
	                            headers_[item_.Key] = item_.Value;
	                    }
	
	                    // The hook is called ahead of the status check for every response.
	                    ProcessResponse(client_, response_);
	                    
	                    var status_ = (int)response_.StatusCode;
	                    // Any status other than 200 throws.
	                    if (status_ == 200)
	                    {
	                        var objectResponse_ = await ReadObjectResponseAsync<Count>(response_, headers_, cancellationToken).ConfigureAwait(false);
	                        // Rejects a null count on a 200 response.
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

		/// <summary>
		/// Search for existing open Service Tickets.
		/// </summary>
		/// <returns>Success will return a list of up to 300 Service tickets.</returns>
		/// <exception cref="ApiException">A server side error occurred.</exception>
		/// <remarks>
		/// **Filterable Fields:**
		/// 
		/// ||||||||||
		/// |:--|:--|:--|:--|:--|:--|:--|:--|:--|
		/// |_id_|_summary_|_recordType_|_board_|_status_|_priority_|_lastUpdated_|_enteredBy_|
		/// |_company_|_contact_|_contactPhoneNumber_|_contactEmailAddress_|_resources_|_agreement_|_closedBy_|||
		/// |||||||||
		/// | - | - | - | - | - | - | - | - |
		/// |_team_||||||||
		/// |||||||||
		/// | - | - | - | - | - | - | - | - |
		/// |_members(memberCalendar)_||||||||
		/// |||||||||
		/// | - | - | - | - | - | - | - | - |
		/// |_member(memberId,memberCalendar)_||||||||
		/// |_members(accountManager, excludeLocationRestrictions)_||||||||
		/// |_member(memberId, accountManager, excludeLocationRestrictions)_||||||||
		/// 
		/// **Valid Operators:**
		/// 
		/// ||||||||||
		/// |:--|:--|:--|:--|:--|:--|:--|:--|
		/// |__eq__|_Equals_|__neq__|_Not Equals_|__contains__|_Contains_|__notContains__|_Not Contains_|
		/// |__startsWith__|_Starts With_|__in__|_Exists In_|__notStartsWith__|_Does not start with_|__notIn__|_Does not exist in_|
		/// 
		/// **Valid Conditions Word:**
		/// 
		/// ||||||||||
		/// |:--|:--|:--|:--|:--|:--|:--|:--|:--|
		/// |_and_|_Joins 2 expressions that must both be true to match_|_or_|_Joins 2 expressions where only one must be true to match_|_not_|_Negates the 2nd argument. Place outside of parentheses where the filter should be negated_|||||
		/// 
		/// **Valid Child Conditions Word:**
		/// 
		/// ||||||||||
		/// |:--|:--|:--|:--|:--|:--|:--|:--|:--|
		/// |_as_|_Avoid extraneous records when filtering with multiple joins. Does not support matching against specific records through joined table._||||||||
		/// 
		/// </remarks>
		/// <param name="clientId">If acting as a consultant, include the Client ID in order to target the request to the Client's data.</param>
		/// <param name="body"></param>
		/// <returns>Search for matching Service Tickets.</returns>
		/// <exception cref="ApiException">A server side error occurred.</exception>
		public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<Ticket>> PostServiceTicketsSearchAsync(string clientId, FilterValues body)
		{
		    // Non-cancellable overload. The null checks happen in the overload it calls.
		    return PostServiceTicketsSearchAsync(clientId, body, System.Threading.CancellationToken.None);
		}

		/// <summary>
		/// Search for existing open Service Tickets.
		/// </summary>
		/// <returns>Success will return a list of up to 300 Service tickets.</returns>
		/// <exception cref="ApiException">A server side error occurred.</exception>
		/// <remarks>
		/// **Filterable Fields:**
		/// 
		/// ||||||||||
		/// |:--|:--|:--|:--|:--|:--|:--|:--|:--|
		/// |_id_|_summary_|_recordType_|_board_|_status_|_priority_|_lastUpdated_|_enteredBy_|
		/// |_company_|_contact_|_contactPhoneNumber_|_contactEmailAddress_|_resources_|_agreement_|_closedBy_|||
		/// |||||||||
		/// | - | - | - | - | - | - | - | - |
		/// |_team_||||||||
		/// |||||||||
		/// | - | - | - | - | - | - | - | - |
		/// |_members(memberCalendar)_||||||||
		/// |||||||||
		/// | - | - | - | - | - | - | - | - |
		/// |_member(memberId,memberCalendar)_||||||||
		/// |_members(accountManager, excludeLocationRestrictions)_||||||||
		/// |_member(memberId, accountManager, excludeLocationRestrictions)_||||||||
		/// 
		/// **Valid Operators:**
		/// 
		/// ||||||||||
		/// |:--|:--|:--|:--|:--|:--|:--|:--|
		/// |__eq__|_Equals_|__neq__|_Not Equals_|__contains__|_Contains_|__notContains__|_Not Contains_|
		/// |__startsWith__|_Starts With_|__in__|_Exists In_|__notStartsWith__|_Does not start with_|__notIn__|_Does not exist in_|
		/// 
		/// **Valid Conditions Word:**
		/// 
		/// ||||||||||
		/// |:--|:--|:--|:--|:--|:--|:--|:--|:--|
		/// |_and_|_Joins 2 expressions that must both be true to match_|_or_|_Joins 2 expressions where only one must be true to match_|_not_|_Negates the 2nd argument. Place outside of parentheses where the filter should be negated_|||||
		/// 
		/// **Valid Child Conditions Word:**
		/// 
		/// ||||||||||
		/// |:--|:--|:--|:--|:--|:--|:--|:--|:--|
		/// |_as_|_Avoid extraneous records when filtering with multiple joins. Does not support matching against specific records through joined table._||||||||
		/// 
		/// </remarks>
		/// <param name="clientId">If acting as a consultant, include the Client ID in order to target the request to the Client's data.</param>
		/// <param name="body"></param>
		/// <returns>Search for matching Service Tickets.</returns>
		/// <exception cref="ApiException">A server side error occurred.</exception>
		public virtual async global::System.Threading.Tasks.Task<System.Collections.Generic.ICollection<Ticket>> PostServiceTicketsSearchAsync(string clientId, FilterValues body, global::System.Threading.CancellationToken cancellationToken)
		{
		    // Checked before the request is created. A null body therefore throws without building
		    // or sending anything.
		    if (body == null)
		        throw new global::System.ArgumentNullException("body");

	        var client_ = _httpClient;
	        // The shared HttpClient is not disposed here, because other calls on this instance
	        // reuse it.
	        var disposeClient_ = false;
	        try
	        {
				using (var request_ = new global::System.Net.Http.HttpRequestMessage())
				{
	                // Checked after body, so when both are null the error names body.
	                if (clientId == null)
	                    throw new global::System.ArgumentNullException("clientId");

	                request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
	                // The body is serialised with the client's shared settings and sent as
	                // application/json. The response is still negotiated through the versioned
	                // Accept header.
	                var json_ = global::Newtonsoft.Json.JsonConvert.SerializeObject(body, JsonSerializerSettings);
	                var content_ = new global::System.Net.Http.StringContent(json_);
	                content_.Headers.ContentType = global::System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
	                request_.Content = content_;
					request_.Method = new global::System.Net.Http.HttpMethod("POST");
					request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));
					
					var urlBuilder_ = new global::System.Text.StringBuilder();
					// The filters travel in the JSON body, not the URL, so no query string is
					// built here.
					urlBuilder_.Append("service/tickets/search");
	
	                // The body and headers are already attached at this point, so the hook sees
	                // the full request and can still change the path.
	                PrepareRequest(client_, request_, urlBuilder_);
					
					var url_ = urlBuilder_.ToString();
					// Resolved against the client's base address when sent.
					request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);
					
	                // The search result body is streamed, and disposal in the finally block below
	                // covers success, an unexpected status and a deserialisation failure alike.
	                var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
	                var disposeResponse_ = true;
	                try
	                {
	                    // Combines both header sets for the exception or the reader, with content
	                    // headers written last.
	                    var headers_ = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.IEnumerable<string>>();
	                    foreach (var item_ in response_.Headers)
	                        headers_[item_.Key] = item_.Value;
	                    if (response_.Content != null && response_.Content.Headers != null)
	                    {
	                        foreach (var item_ in response_.Content.Headers)
	                            headers_[item_.Key] = item_.Value;
	                    }
	
	                    // The hook is called before the status check, on success and on failure
	                    // alike.
	                    ProcessResponse(client_, response_);
	                    
	                    var status_ = (int)response_.StatusCode;
	                    // Only 200 returns tickets. Every other code becomes an ApiException.
	                    if (status_ == 200)
	                    {
	                        var objectResponse_ = await ReadObjectResponseAsync<System.Collections.Generic.ICollection<Ticket>>(response_, headers_, cancellationToken).ConfigureAwait(false);
	                        // A null result on a 200 throws. An empty list is still returned as an
	                        // empty list.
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

		/// <summary>
		/// Retrieves a list of all the Service Ticket syncs meeting the specified conditions.
		/// </summary>
		/// <returns>Success will return a list of TicketTimeSyncs</returns>
		/// <exception cref="ApiException">A server side error occurred.</exception>
		/// <remarks>
		/// **Filterable Fields:**
		/// 
		/// ||||||||||
		/// |:--|:--|:--|:--|:--|:--|:--|:--|:--|
		/// |_sync.syncId_|_sync.closedFlag_|_sync.ticketId_|_sync.workDate_|_sync.timeEntryId_|_sync.recordsSent_|_sync.syncDate_|||
		/// |_sync.lastUpdatedOn_|_sync.lastUpdatedBy_|||||||||
		/// |||||||||
		/// | - | - | - | - | - | - | - | - |
		/// |_member_|_member.memberId_|_member.lastUpdated_|_member.lastUpdatedBy_|_member.personCode_|_member.timeEntryId_||||
		/// |||||||||
		/// | - | - | - | - | - | - | - | - |
		/// |_member.sync_|_member.sync.syncId_|_member.sync.syncDate_|_member.sync.workDate_|_member.sync.timeEntryId_||||
		/// |||||||||
		/// | - | - | - | - | - | - | - | - |
		/// |_closedInformation_|_closedInformation.agreementId_|_closedInformation.agreementWorkflowRuleId_|_closedInformation.billingStatus_|_closedInformation.height_|_closedInformation.heightUnitOfMeasure_|_closedInformation.internalNotes_|_closedInformation.projectedSyncDate_||
		/// |_closedInformation.quoteWorkFlowRuleId_|_closedInformation.totalCollected_|_closedInformation.totalCost_|_closedInformation.totalInvoiced_|_closedInformation.totalTax_|_closedInformation.unbillableReason_|_closedInformation.width_|_closedInformation.widthUnitOfMeasure_|
		/// 
		/// **Valid Operators:**
		/// 
		/// ||||||||||
		/// |:--|:--|:--|:--|:--|:--|:--|:--|
		/// |__eq__|_Equals_|__neq__|_Not Equals_|__lt__|_Less Than_|__lte__|_Less Than Or Equal To_|
		/// |__gt__|_Greater Than_|__gte__|_Greater Than Or Equal To_|__like__|_Like_|__contains__|_Contains_|
		/// |__startsWith__|_Starts With_||||||
		/// 
		/// **Orderable Fields:**
		/// 
		/// ||||||||||
		/// |:--|:--|:--|:--|:--|:--|:--|:--|:--|
		/// |_sync.syncId_|_sync.closedFlag_|_sync.ticketId_|_sync.workDate_|_sync.timeEntryId_|_sync.recordsSent_|_sync.syncDate_|||
		/// |_sync.lastUpdatedOn_|_sync.lastUpdatedBy_|||||||||
		/// |||||||||
		/// | - | - | - | - | - | - | - | - |
		/// |_member_|_member.memberId_|_member.lastUpdated_|_member.lastUpdatedBy_|_member.personCode_|_member.timeEntryId_||||
		/// |||||||||
		/// | - | - | - | - | - | - | - | - |
		/// |_member.sync_|_member.sync.syncId_|_member.sync.syncDate_|_member.sync.workDate_|_member.sync.timeEntryId_||||
		/// |||||||||
		/// | - | - | - | - | - | - | - | - |
		/// |_closedInformation_|_closedInformation.agreementId_|_closedInformation.agreementWorkflowRuleId_|_closedInformation.billingStatus_|_closedInformation.height_|_closedInformation.heightUnitOfMeasure_|_closedInformation.internalNotes_|_closedInformation.projectedSyncDate_||
		/// |_closedInformation.quoteWorkFlowRuleId_|_closedInformation.totalCollected_|_closedInformation.totalCost_|_closedInformation.totalInvoiced_|_closedInformation.totalTax_|_closedInformation.unbillableReason_|_closedInformation.width_|_closedInformation.widthUnitOfMeasure_|
		/// 
		/// </remarks>
		/// <param name="conditions">Allows you to specify additional filters when retrieving results.</param>
		/// <param name="childConditions">Provides the same filtering ability as `conditions` but for child arrays.</param>
		/// <param name="customFieldConditions">Allows you to filter on custom fields that may be associated with a company.</param>
		/// <param name="orderBy">Specify the field you would like to order by. Default sort order is ascending. For descending order, append "desc" after the field name.  You may list multiple fields in comma separated format. For example, to sort by **ticket.id** in descending and **ticket.datePlaced** in ascending, use **ticket.id desc,ticketdatePlaced**</param>
		/// <param name="fields">A comma separated list of fields to include in the response.</param>
		/// <param name="page">Used in combination with the pageSize field, this field represents the starting record index of a resultset to be returned.</param>
		/// <param name="pageSize">Limits the number of rows returned in the result set.</param>
		/// <param name="pageId">[Paging Only] Entity ID on which to page.  This should represent the **first** entity/row on the page to be returned.  This method of paging requires conditions and sorting fields, and a field to page on (id, for instance).</param>
		/// <param name="clientId">If acting as a consultant, include the Client ID in order to target the request to the Client's data.</param>
		/// <returns>Success will return a list of TicketTimeSyncs</returns>
		/// <exception cref="ApiException">A server side error occurred.</exception>
		public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<TicketSync>> GetServiceTicketSyncsAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId)
		{
		    // Forwards with CancellationToken.None.
		    return GetServiceTicketSyncsAsync(conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, System.Threading.CancellationToken.None);
		}
	}
}

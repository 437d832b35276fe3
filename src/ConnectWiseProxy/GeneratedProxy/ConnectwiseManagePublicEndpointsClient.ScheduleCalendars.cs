/*
 * Sends HTTP requests for schedule holiday-list and portal-calendar resources through the shared
 * _httpClient and turns each reply into a model object or an ApiException. Each overload without a
 * CancellationToken forwards to its twin with CancellationToken.None. Each full method follows the
 * same path: check clientId, set the method and Accept header, build a relative URL with an
 * optional escaped query, let PrepareRequest see the request and the builder, send, gather the
 * response and content headers, call ProcessResponse, then accept only status 200 with a non-null
 * result. The four GET methods take eight optional query values, while the PUT sends a JSON body
 * with no query string, and each response is disposed per call while the client stays open.
 */
#pragma warning disable // Disable all warnings

namespace ConnectWiseProxy.GeneratedProxy
{
    using System = global::System;

    public partial class ConnectwiseManagePublicEndpointsClient : IConnectwiseManagePublicEndpointsClient
    {
        /// <param name="conditions">None</param>
        /// <param name="childConditions">None</param>
        /// <param name="customFieldConditions">None</param>
        /// <param name="orderBy">None</param>
        /// <param name="fields">None</param>
        /// <param name="page">None</param>
        /// <param name="pageSize">None</param>
        /// <param name="pageId">None</param>
        /// <param name="clientId">clientId</param>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<Count> GetScheduleHolidayListsCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken)
        {
            // The instance-wide _httpClient is reused for every call and is not created here, so
            // this method does not own it; base address, default headers and lifetime are set
            // wherever that field is assigned.
            var client_ = _httpClient;
            // Stays false on every path through this method, so the outer finally never disposes
            // the shared client and later calls can keep using it.
            var disposeClient_ = false;
            try
            {
                // The request message belongs to this call only; the using block disposes it once
                // the response has been handled or an exception leaves the block.
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // clientId is a required header: null throws ArgumentNullException before
                    // anything is sent, and TryAddWithoutValidation adds the converted value
                    // without running the typed header parser over it.
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");
                    else
                        request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));

                    request_.Method = new global::System.Net.Http.HttpMethod("GET");
                    // Asks for the vendor JSON media type with a version parameter; every method
                    // in this file sends this same Accept value, so changing the API version means
                    // changing each copy.
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));

                    // The URL is built as a relative path with no leading slash plus a query
                    // string, and is only turned into a Uri after PrepareRequest has seen it.
                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    urlBuilder_.Append("schedule/holidayLists/count");
                    // The '?' goes in unconditionally and every parameter appends a trailing '&';
                    // the Length-- below trims whichever of the two ends the string.
                    urlBuilder_.Append('?');
                    // Each optional value is added only when non-null, so an empty string still
                    // produces a conditions pair. Both key and value pass through
                    // Uri.EscapeDataString, so a converted value such as id = 5 is sent as
                    // id%20%3D%205 and a value holding '&' or '=' cannot split into extra
                    // parameters.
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
                    // The nullable page, pageSize and pageId are appended only when they hold a
                    // value; null leaves the parameter out entirely instead of sending zero.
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
                    // Drops the last character, which is always the trailing '&' or, when nothing
                    // was appended, the '?'. With only orderBy=name the builder holds
                    // schedule/holidayLists/count?orderBy=name& and becomes ...?orderBy=name; with
                    // every parameter null it becomes schedule/holidayLists/count.
                    urlBuilder_.Length--;

                    // PrepareRequest gets the request and the still-mutable StringBuilder before
                    // the URL is fixed, so anything it appends or rewrites ends up in RequestUri;
                    // moving this call after ToString would lose such changes to the URL.
                    PrepareRequest(client_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    // RelativeOrAbsolute accepts the relative path built above; HttpClient
                    // resolves a relative RequestUri against its BaseAddress when it sends.
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    // ResponseHeadersRead makes SendAsync return as soon as headers arrive,
                    // leaving the body unread on the connection, which is why the response may
                    // only be disposed after the body is read below. The same token is passed on
                    // to the body read for status 200.
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    // Always true here, so the finally below disposes the response on success and
                    // on every exception, releasing the connection.
                    var disposeResponse_ = true;
                    try
                    {
                        // Collects headers for ReadObjectResponseAsync and ApiException;
                        // assignment by key means a content header with the same name as a
                        // response header replaces it instead of being merged.
                        var headers_ = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        // A response can carry no content, and this check keeps the copy loop from
                        // failing on null in that case.
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        // ProcessResponse runs after headers are gathered but before the status
                        // check, so it sees every response, including error responses that are
                        // about to throw.
                        ProcessResponse(client_, response_);

                        var status_ = (int)response_.StatusCode;
                        // Only 200 counts as success; any other code, including other 2xx codes,
                        // goes to the else branch and throws.
                        if (status_ == 200)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Count>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            // A 200 whose result comes back null is still a failure; the exception
                            // carries the raw response text so the caller can see what the server
                            // returned.
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        {
                            // For an error status the body is read as plain text rather than
                            // deserialized, with null text when Content is null; this read takes
                            // no cancellation token.
                            var responseText_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
                        }
                    }
                    finally
                    {
                        // The response is released only here, after the body has been read or the
                        // exception built, never before the body read finishes.
                        if (disposeResponse_)
                            response_.Dispose();
                    }
                }
            }
            finally
            {
                // With disposeClient_ false this branch is skipped, leaving the shared client open
                // for other calls.
                if (disposeClient_)
                    client_.Dispose();
            }
        }

        /// <param name="conditions">None</param>
        /// <param name="childConditions">None</param>
        /// <param name="customFieldConditions">None</param>
        /// <param name="orderBy">None</param>
        /// <param name="fields">None</param>
        /// <param name="page">None</param>
        /// <param name="pageSize">None</param>
        /// <param name="pageId">None</param>
        /// <param name="clientId">clientId</param>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<HolidayListInfo>> GetScheduleHolidaylistsInfoAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId)
        {
            // Forwards every argument unchanged with CancellationToken.None, so a call through
            // this overload cannot be cancelled and is bounded only by the HttpClient's own
            // timeout.
            return GetScheduleHolidaylistsInfoAsync(conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, System.Threading.CancellationToken.None);
        }

        /// <param name="conditions">None</param>
        /// <param name="childConditions">None</param>
        /// <param name="customFieldConditions">None</param>
        /// <param name="orderBy">None</param>
        /// <param name="fields">None</param>
        /// <param name="page">None</param>
        /// <param name="pageSize">None</param>
        /// <param name="pageId">None</param>
        /// <param name="clientId">clientId</param>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<System.Collections.Generic.ICollection<HolidayListInfo>> GetScheduleHolidaylistsInfoAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken)
        {
            // Follows the same steps as the count method; only the path and the type read back
            // differ.
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // As in every method here, a null clientId throws before the URL is built or
                    // anything is sent.
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");
                    else
                        request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));

                    request_.Method = new global::System.Net.Http.HttpMethod("GET");
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));

                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    // Requests the holiday-list info listing; the result is a collection of
                    // HolidayListInfo, and an empty collection is not null, so it passes the null
                    // check below and is returned.
                    urlBuilder_.Append("schedule/holidaylists/info");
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
                    // Trims the final '&' or the bare '?', so a call with no filters requests
                    // schedule/holidaylists/info.
                    urlBuilder_.Length--;

                    // Runs before the URL string is taken, for the same reason as in the count
                    // method.
                    PrepareRequest(client_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    // Returns after headers only; the collection body is read inside the try
                    // below, before the finally disposes the response.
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

                        // Sees the response before the status decides between returning and
                        // throwing.
                        ProcessResponse(client_, response_);

                        var status_ = (int)response_.StatusCode;
                        if (status_ == 200)
                        {
                            // The declared type is the interface ICollection<HolidayListInfo>, so
                            // callers should rely only on that interface and not on a particular
                            // concrete collection.
                            var objectResponse_ = await ReadObjectResponseAsync<System.Collections.Generic.ICollection<HolidayListInfo>>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        {
                            // A non-200 reply keeps its body as text in the ApiException together
                            // with the collected headers.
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
                // Skipped because disposeClient_ is false, so the shared client survives this
                // call.
                if (disposeClient_)
                    client_.Dispose();
            }
        }

        /// <param name="conditions">None</param>
        /// <param name="childConditions">None</param>
        /// <param name="customFieldConditions">None</param>
        /// <param name="orderBy">None</param>
        /// <param name="fields">None</param>
        /// <param name="page">None</param>
        /// <param name="pageSize">None</param>
        /// <param name="pageId">None</param>
        /// <param name="clientId">clientId</param>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<PortalCalendar>> GetSchedulePortalcalendarsAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId)
        {
            // Forwards with CancellationToken.None, like the other short overloads in this file.
            return GetSchedulePortalcalendarsAsync(conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, System.Threading.CancellationToken.None);
        }

        /// <param name="conditions">None</param>
        /// <param name="childConditions">None</param>
        /// <param name="customFieldConditions">None</param>
        /// <param name="orderBy">None</param>
        /// <param name="fields">None</param>
        /// <param name="page">None</param>
        /// <param name="pageSize">None</param>
        /// <param name="pageId">None</param>
        /// <param name="clientId">clientId</param>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<System.Collections.Generic.ICollection<PortalCalendar>> GetSchedulePortalcalendarsAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken)
        {
            // Lists portal calendars with the same request and response steps as the holiday-list
            // methods, on the path schedule/portalcalendars.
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
                    // The appends below run in parameter order, so when page and pageSize are both
                    // set their pairs appear with page first, after any filter and field pairs.
                    urlBuilder_.Append("schedule/portalcalendars");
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
                    // With no query values set, schedule/portalcalendars? becomes
                    // schedule/portalcalendars here.
                    urlBuilder_.Length--;

                    PrepareRequest(client_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    // The cancellation token covers the send; the body read for status 200 also
                    // receives it.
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
                        // Any status other than 200 throws, so an empty listing must still arrive
                        // as a 200 with a collection to be returned.
                        if (status_ == 200)
                        {
                            // The list is read as ICollection<PortalCalendar>; a null result
                            // throws below, so callers never get null back.
                            var objectResponse_ = await ReadObjectResponseAsync<System.Collections.Generic.ICollection<PortalCalendar>>(response_, headers_, cancellationToken).ConfigureAwait(false);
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
                        // Disposes the response after the list has been read or the error text
                        // captured.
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

        /// <param name="conditions">None</param>
        /// <param name="childConditions">None</param>
        /// <param name="customFieldConditions">None</param>
        /// <param name="orderBy">None</param>
        /// <param name="fields">None</param>
        /// <param name="page">None</param>
        /// <param name="pageSize">None</param>
        /// <param name="pageId">None</param>
        /// <param name="clientId">clientId</param>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<PortalCalendar> GetSchedulePortalcalendarsByIdAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId)
        {
            // Forwards to the token overload; id is a non-nullable int, so it is always part of
            // the path while the other values stay optional.
            return GetSchedulePortalcalendarsByIdAsync(id, conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, System.Threading.CancellationToken.None);
        }

        /// <param name="conditions">None</param>
        /// <param name="childConditions">None</param>
        /// <param name="customFieldConditions">None</param>
        /// <param name="orderBy">None</param>
        /// <param name="fields">None</param>
        /// <param name="page">None</param>
        /// <param name="pageSize">None</param>
        /// <param name="pageId">None</param>
        /// <param name="clientId">clientId</param>
        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<PortalCalendar> GetSchedulePortalcalendarsByIdAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, System.Threading.CancellationToken cancellationToken)
        {
            // Fetches one portal calendar by id, with the same steps as the list method plus an id
            // path segment.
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
                    // The trailing slash means the id becomes its own path segment, giving
                    // schedule/portalcalendars/{id} followed by the optional query.
                    urlBuilder_.Append("schedule/portalcalendars/");
                    // The id is converted with the invariant culture and escaped like the query
                    // values; as a non-nullable int it needs no null check, and zero or negative
                    // ids are sent as they are.
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)));
                    // The '?' comes after the id, so with no query values the Length-- below
                    // removes it and leaves schedule/portalcalendars/{id}; without this line
                    // Length-- would cut the last character of the id instead.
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
                    urlBuilder_.Length--;

                    PrepareRequest(client_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    // As elsewhere, only the headers are awaited here and the body is read inside
                    // the try.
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
                            // A single PortalCalendar is expected; a 200 with a null result throws
                            // rather than returning null, so this method returns a calendar or
                            // throws.
                            var objectResponse_ = await ReadObjectResponseAsync<PortalCalendar>(response_, headers_, cancellationToken).ConfigureAwait(false);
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
                        // Releases the response after the single object has been read.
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

        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<PortalCalendar> PutSchedulePortalcalendarsByIdAsync(int id, string clientId, PortalCalendar body)
        {
            // Forwards with CancellationToken.None; the full overload rejects a null body before
            // doing anything else.
            return PutSchedulePortalcalendarsByIdAsync(id, clientId, body, System.Threading.CancellationToken.None);
        }

        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<PortalCalendar> PutSchedulePortalcalendarsByIdAsync(int id, string clientId, PortalCalendar body, System.Threading.CancellationToken cancellationToken)
        {
            // body is checked before clientId and before any request exists, so a call with both
            // null reports body.
            if (body == null)
                throw new global::System.ArgumentNullException("body");

            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // This check runs inside the using block, so the request already created is
                    // disposed when it throws.
                    if (clientId == null)
                        throw new global::System.ArgumentNullException("clientId");
                    else
                        request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));

                    // body is serialized with the class's JsonSerializerSettings, so the JSON
                    // shape of the PUT payload follows whatever those settings configure.
                    var json_ = Newtonsoft.Json.JsonConvert.SerializeObject(body, JsonSerializerSettings);
                    // StringContent encodes the JSON as UTF-8, and its default text/plain content
                    // type is replaced on the next line.
                    var content_ = new global::System.Net.Http.StringContent(json_);
                    // Sets application/json with no charset parameter, replacing the content-type
                    // header StringContent created.
                    content_.Headers.ContentType = global::System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    // Once attached, the content is disposed with the request at the end of the
                    // using block.
                    request_.Content = content_;
                    // PUT sends the serialized calendar to the id path below.
                    request_.Method = new global::System.Net.Http.HttpMethod("PUT");
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));

                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    urlBuilder_.Append("schedule/portalcalendars/");
                    // Unlike the GET methods, no '?' or query is added and there is no Length--,
                    // so the URL is exactly schedule/portalcalendars/ plus the escaped id; a
                    // trimming step here would cut the id.
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)));

                    // PrepareRequest sees the request after its body and headers are set, so it
                    // can inspect or change them along with the URL.
                    PrepareRequest(client_, request_, urlBuilder_);

                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    // The JSON body goes out with the send; the token can cancel it before the
                    // headers return.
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
                        // Only 200 is accepted for the update; a 201 or 204 reply would be
                        // reported as an ApiException.
                        if (status_ == 200)
                        {
                            // The returned PortalCalendar is read from the response body, not
                            // taken from the body argument, so it reflects what the server sent
                            // back, which need not equal the object passed in.
                            var objectResponse_ = await ReadObjectResponseAsync<PortalCalendar>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return objectResponse_.Object;
                        }
                        else
                        {
                            // The error body is kept as text so the ApiException shows the
                            // server's reply to a rejected update.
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
                // Skipped because disposeClient_ is false, leaving the shared client open after
                // the update.
                if (disposeClient_)
                    client_.Dispose();
            }
        }

        /// <returns>
        /// Success
        /// </returns>
        /// <exception cref="ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<PortalCalendar> PatchSchedulePortalcalendarsByIdAsync(int id, string clientId, System.Collections.Generic.IEnumerable<PatchOperation> body)
        {
            // Forwards the patch operations and CancellationToken.None to the overload that takes
            // a token; body is passed through as given.
            return PatchSchedulePortalcalendarsByIdAsync(id, clientId, body, System.Threading.CancellationToken.None);
        }
    }
}

#pragma warning restore  1591

/*
 * Wraps the remote system/parsingTypes and system/parsingVariables endpoints in typed async calls
 * on this partial client class. Each full call follows the same path. It checks clientId and puts
 * it in a header, then builds a relative URL from a resource path, an optional id segment and
 * optional query filters. PrepareRequest may adjust the request before it is sent through the
 * shared _httpClient, and ProcessResponse sees the response before its status is checked. A 200
 * body becomes a collection, a single item or a Count; any other status becomes an ApiException.
 * Overloads without a token forward to the full form with CancellationToken.None.
 */
namespace ConnectWiseProxy.GeneratedProxy
{
    public partial class ConnectwiseManagePublicEndpointsClient : global::ConnectWiseProxy.GeneratedProxy.IConnectwiseManagePublicEndpointsClient
	{
		/// <returns>OK</returns>
		/// <exception cref="global::ConnectWiseProxy.GeneratedProxy.ApiException">A server side error occurred.</exception>
		public virtual async global::System.Threading.Tasks.Task<global::System.Collections.Generic.ICollection<global::ConnectWiseProxy.GeneratedProxy.ParsingType>> GetSystemParsingTypesAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, global::System.Threading.CancellationToken cancellationToken)
		{
			// The client comes from the shared _httpClient field rather than being created per
			// call, so every request made through this class uses the same connection settings and
			// base address.
			var client_ = _httpClient;
			// This flag stays false, so the finally block at the end never disposes the shared
			// client; the client's lifetime belongs to whoever supplied it, not to this call.
			var disposeClient_ = false;
            try
            {                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
			{
				// The null check happens before anything is sent, so a missing clientId fails fast
				// with ArgumentNullException instead of a server error. It sits inside the using
				// block, so the request message is still disposed on this path. An empty string
				// passes the check and is sent as is.
				if (clientId == null)
                		  throw new global::System.ArgumentNullException("clientId");
				
				// TryAddWithoutValidation adds the header without format checks. ConvertToString
				// is called with the invariant culture so the header text does not depend on the
				// machine's regional settings.
				request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
				// A fresh HttpMethod is built from the text "GET" rather than reusing a static
				// instance; the request is a plain read with no body.
				request_.Method = new global::System.Net.Http.HttpMethod("GET");
				// Parse turns the media type string with its version parameter into a header
				// value. It throws FormatException if the text is not a valid media type, so any
				// edit to this literal must stay well formed.
				request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));
				
				// The URL is assembled by hand in a StringBuilder. Because the path has no leading
				// slash, it is relative and is resolved against the HttpClient's BaseAddress when
				// sent.
				var urlBuilder_ = new global::System.Text.StringBuilder();
				urlBuilder_.Append("system/parsingTypes");
				// A '?' is always appended, even when no query parameter follows; the trim after
				// the last filter removes it in that case.
				urlBuilder_.Append('?');
				// Each optional filter is appended only when not null, as an escaped name=value
				// pair followed by '&'. For example, conditions "id=5" becomes
				// "conditions=id%3D5&", since EscapeDataString encodes '=' inside the value so the
				// server reads it as part of the value rather than as a separator.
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
				// The nullable ints are converted with the invariant culture, so page 3 becomes
				// "page=3&". A value of 0 or a negative number is still sent; only null leaves the
				// parameter out.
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
				// Dropping the last character removes either the trailing '&' after the final
				// filter or, when every filter is null, the lone '?'. With only pageSize 25 set,
				// "system/parsingTypes?pageSize=25&" becomes "system/parsingTypes?pageSize=25";
				// with none set it becomes "system/parsingTypes".
				urlBuilder_.Length--;
				
				// PrepareRequest gets the StringBuilder itself before it is turned into a string,
				// so any change it makes to the builder shows up in the URI set on the next lines.
				// Moving this call below ToString would silently drop those changes.
				PrepareRequest(client_, request_, urlBuilder_);
				
				var url_ = urlBuilder_.ToString();
				// RelativeOrAbsolute accepts the relative path built above. HttpClient combines a
				// relative URI with its BaseAddress, and fails the send if no base address is set.
				request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);
				
				// ResponseHeadersRead makes SendAsync return as soon as the headers arrive,
				// leaving the body as a stream to be read later. The token cancels both the send
				// and the wait for headers.
				var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
				// Because the response is opened with ResponseHeadersRead, its body stream stays
				// open until it is disposed; this flag is never cleared, so the finally block
				// below always releases it.
				var disposeResponse_ = true;
				try
				{
					// Response headers and content headers are merged into one dictionary, which
					// is passed to deserialization and to every ApiException. Content headers are
					// copied second, so if both sets share a key, the content header's value
					// replaces the first one.
					var headers_ = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.IEnumerable<string>>();
					foreach (var item_ in response_.Headers)
						headers_[item_.Key] = item_.Value;
					// Content may have no headers collection to copy from, so both are checked
					// before the loop.
					if (response_.Content != null && response_.Content.Headers != null)
					{
						foreach (var item_ in response_.Content.Headers)
							headers_[item_.Key] = item_.Value;
					}
					
					// ProcessResponse runs after the headers are collected but before the status
					// is checked, so it sees every response, including failures, while the body is
					// still unread.
					ProcessResponse(client_, response_);
					
					// The status enum is cast to an int so it can be compared with 200 and written
					// into the exception message.
					var status_ = (int)response_.StatusCode;
					// Only 200 counts as success. Any other code, including other 2xx codes such
					// as 204, falls into the else branch and throws.
					if (status_ == 200)
					{
						var objectResponse_ = await ReadObjectResponseAsync<global::System.Collections.Generic.ICollection<global::ConnectWiseProxy.GeneratedProxy.ParsingType>>(response_, headers_, cancellationToken).ConfigureAwait(false);
						// A 200 whose body deserializes to null, such as a literal null or an
						// empty body, is treated as an error. The raw text is kept in the
						// exception so callers can see what came back.
						if (objectResponse_.Object == null)
						{
							throw new global::ConnectWiseProxy.GeneratedProxy.ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
						}
						return objectResponse_.Object;
					}
					else
					{
						// For a failed status the body is read as a string, or left null when
						// there is no content, and kept in the exception together with the numeric
						// status and the merged headers.
						var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
						throw new global::ConnectWiseProxy.GeneratedProxy.ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseData_, headers_, null);
					}
				}
				finally
				{
					// This runs on success, on every thrown ApiException and on cancellation, so
					// the response stream is released on every path out of the try block.
					if (disposeResponse_)
						response_.Dispose();
				}
			}
			}
			finally
			{
				// With disposeClient_ false this does nothing; the shared client outlives the
				// call.
				if (disposeClient_)
					client_.Dispose();
			}
		}

		/// <returns>OK</returns>
		/// <exception cref="global::ConnectWiseProxy.GeneratedProxy.ApiException">A server side error occurred.</exception>
		public virtual global::System.Threading.Tasks.Task<global::ConnectWiseProxy.GeneratedProxy.ParsingType> GetSystemParsingTypesByIdAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId)
		{
			// The convenience overload passes CancellationToken.None, so a call made this way
			// cannot be cancelled and waits for the headers and body for as long as the
			// HttpClient's own timeout allows.
			return GetSystemParsingTypesByIdAsync(id, conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, global::System.Threading.CancellationToken.None);
		}

		/// <returns>OK</returns>
		/// <exception cref="global::ConnectWiseProxy.GeneratedProxy.ApiException">A server side error occurred.</exception>
		public virtual async global::System.Threading.Tasks.Task<global::ConnectWiseProxy.GeneratedProxy.ParsingType> GetSystemParsingTypesByIdAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, global::System.Threading.CancellationToken cancellationToken)
		{
			// Fetches one ParsingType by id, with the same header, filter, send and error handling
			// as the collection call above; only the path and the result type differ.
			var client_ = _httpClient;
			var disposeClient_ = false;
            try
            {                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
			{
				// clientId is still required here; id is a non-nullable int, so it needs no null
				// check.
				if (clientId == null)
                		  throw new global::System.ArgumentNullException("clientId");
				
				request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
				request_.Method = new global::System.Net.Http.HttpMethod("GET");
				request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));
				
				var urlBuilder_ = new global::System.Text.StringBuilder();
				// The trailing slash is part of the literal so the id can be appended directly as
				// the next path segment.
				urlBuilder_.Append("system/parsingTypes/");
				// The id is converted with the invariant culture and escaped as a path segment; 42
				// gives "system/parsingTypes/42", and -7 gives "system/parsingTypes/-7", since '-'
				// needs no escaping.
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
				// When no filter is given, this removes the '?' that follows the id, leaving a
				// bare path such as "system/parsingTypes/42".
				urlBuilder_.Length--;
				
				PrepareRequest(client_, request_, urlBuilder_);
				
				var url_ = urlBuilder_.ToString();
				request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);
				
				// As with the collection call, only the headers are awaited here; the body is read
				// by ReadObjectResponseAsync or by the error branch.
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
					// A 404 or any other non-200 answer for a missing id is not mapped to null; it
					// throws ApiException with that status.
					if (status_ == 200)
					{
						// The body is deserialized as a single ParsingType rather than a
						// collection, so a JSON array in the body would not match this target
						// type.
						var objectResponse_ = await ReadObjectResponseAsync<global::ConnectWiseProxy.GeneratedProxy.ParsingType>(response_, headers_, cancellationToken).ConfigureAwait(false);
						if (objectResponse_.Object == null)
						{
							throw new global::ConnectWiseProxy.GeneratedProxy.ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
						}
						return objectResponse_.Object;
					}
					else
					{
						// The error body is read as plain text and not parsed, so any structured
						// error details sent by the server reach the caller only as the
						// exception's response string.
						var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
						throw new global::ConnectWiseProxy.GeneratedProxy.ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseData_, headers_, null);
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
		/// Performs a result set count on the results defined by the supplied query.
		/// </summary>
		/// <returns>OK</returns>
		/// <exception cref="global::ConnectWiseProxy.GeneratedProxy.ApiException">A server side error occurred.</exception>
		public virtual global::System.Threading.Tasks.Task<global::ConnectWiseProxy.GeneratedProxy.Count> GetSystemParsingTypesCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId)
		{
			// Forwards with CancellationToken.None, like the other short overloads.
			return GetSystemParsingTypesCountAsync(conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, global::System.Threading.CancellationToken.None);
		}

		/// <summary>
		/// Performs a result set count on the results defined by the supplied query.
		/// </summary>
		/// <returns>OK</returns>
		/// <exception cref="global::ConnectWiseProxy.GeneratedProxy.ApiException">A server side error occurred.</exception>
		public virtual async global::System.Threading.Tasks.Task<global::ConnectWiseProxy.GeneratedProxy.Count> GetSystemParsingTypesCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, global::System.Threading.CancellationToken cancellationToken)
		{
			// Asks the server for the size of the result set that the same filters would produce,
			// returning a Count object instead of the items.
			var client_ = _httpClient;
			var disposeClient_ = false;
            try
            {                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
			{
				if (clientId == null)
                		  throw new global::System.ArgumentNullException("clientId");
				
				request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
				request_.Method = new global::System.Net.Http.HttpMethod("GET");
				request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));
				
				var urlBuilder_ = new global::System.Text.StringBuilder();
				// The count endpoint sits below the collection path, and all the collection
				// filters are accepted and forwarded unchanged, including page, pageSize and
				// pageId.
				urlBuilder_.Append("system/parsingTypes/count");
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
				// With no filters this leaves "system/parsingTypes/count", asking for the size of
				// the unfiltered set.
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
					// As elsewhere, only 200 yields a result; a 200 whose body reads as null
					// throws instead of returning a zero count.
					if (status_ == 200)
					{
						// The body is deserialized into the Count type and returned as it arrives.
						var objectResponse_ = await ReadObjectResponseAsync<global::ConnectWiseProxy.GeneratedProxy.Count>(response_, headers_, cancellationToken).ConfigureAwait(false);
						if (objectResponse_.Object == null)
						{
							throw new global::ConnectWiseProxy.GeneratedProxy.ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
						}
						return objectResponse_.Object;
					}
					else
					{
						var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
						throw new global::ConnectWiseProxy.GeneratedProxy.ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseData_, headers_, null);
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

		/// <returns>OK</returns>
		/// <exception cref="global::ConnectWiseProxy.GeneratedProxy.ApiException">A server side error occurred.</exception>
		public virtual global::System.Threading.Tasks.Task<global::System.Collections.Generic.ICollection<global::ConnectWiseProxy.GeneratedProxy.ParsingVariable>> GetSystemParsingVariablesAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId)
		{
			// Forwards to the token-taking overload with CancellationToken.None, so this call
			// cannot be cancelled by the caller.
			return GetSystemParsingVariablesAsync(conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, global::System.Threading.CancellationToken.None);
		}

		/// <returns>OK</returns>
		/// <exception cref="global::ConnectWiseProxy.GeneratedProxy.ApiException">A server side error occurred.</exception>
		public virtual async global::System.Threading.Tasks.Task<global::System.Collections.Generic.ICollection<global::ConnectWiseProxy.GeneratedProxy.ParsingVariable>> GetSystemParsingVariablesAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, global::System.Threading.CancellationToken cancellationToken)
		{
			// Lists ParsingVariable records the same way the first method lists parsing types,
			// sharing its header, query and error rules.
			var client_ = _httpClient;
			var disposeClient_ = false;
            try
            {                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
			{
				if (clientId == null)
                		  throw new global::System.ArgumentNullException("clientId");
				
				request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
				request_.Method = new global::System.Net.Http.HttpMethod("GET");
				request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));
				
				var urlBuilder_ = new global::System.Text.StringBuilder();
				// Only the resource path differs from the parsing-type list; the filter names and
				// their order in the query string are the same.
				urlBuilder_.Append("system/parsingVariables");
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
						// The 200 body is read as a collection of ParsingVariable. An empty JSON
						// array gives an empty collection, not null, so it is returned without
						// error.
						var objectResponse_ = await ReadObjectResponseAsync<global::System.Collections.Generic.ICollection<global::ConnectWiseProxy.GeneratedProxy.ParsingVariable>>(response_, headers_, cancellationToken).ConfigureAwait(false);
						if (objectResponse_.Object == null)
						{
							throw new global::ConnectWiseProxy.GeneratedProxy.ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
						}
						return objectResponse_.Object;
					}
					else
					{
						var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
						throw new global::ConnectWiseProxy.GeneratedProxy.ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseData_, headers_, null);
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

		/// <returns>OK</returns>
		/// <exception cref="global::ConnectWiseProxy.GeneratedProxy.ApiException">A server side error occurred.</exception>
		public virtual global::System.Threading.Tasks.Task<global::ConnectWiseProxy.GeneratedProxy.ParsingVariable> GetSystemParsingVariablesByIdAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId)
		{
			// Passes CancellationToken.None, like the other short overloads, so the request cannot
			// be cancelled from here.
			return GetSystemParsingVariablesByIdAsync(id, conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, global::System.Threading.CancellationToken.None);
		}

		/// <returns>OK</returns>
		/// <exception cref="global::ConnectWiseProxy.GeneratedProxy.ApiException">A server side error occurred.</exception>
		public virtual async global::System.Threading.Tasks.Task<global::ConnectWiseProxy.GeneratedProxy.ParsingVariable> GetSystemParsingVariablesByIdAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, global::System.Threading.CancellationToken cancellationToken)
		{
			// Fetches one ParsingVariable by id, following the same path as the parsing-type by-id
			// call.
			var client_ = _httpClient;
			var disposeClient_ = false;
            try
            {                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
			{
				if (clientId == null)
                		  throw new global::System.ArgumentNullException("clientId");
				
				request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
				request_.Method = new global::System.Net.Http.HttpMethod("GET");
				request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));
				
				var urlBuilder_ = new global::System.Text.StringBuilder();
				// As with parsing types, the slash in the literal separates the resource path from
				// the id segment appended next.
				urlBuilder_.Append("system/parsingVariables/");
				// The invariant culture keeps the id in plain digits with a leading '-' for
				// negatives, whatever the machine's regional settings.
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
				// The same one-character trim removes either the last '&' or the '?' when every
				// filter is null.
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
					if (status_ == 200)
					{
						// A single ParsingVariable is expected; a null result throws, carrying the
						// raw text.
						var objectResponse_ = await ReadObjectResponseAsync<global::ConnectWiseProxy.GeneratedProxy.ParsingVariable>(response_, headers_, cancellationToken).ConfigureAwait(false);
						if (objectResponse_.Object == null)
						{
							throw new global::ConnectWiseProxy.GeneratedProxy.ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
						}
						return objectResponse_.Object;
					}
					else
					{
						var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
						throw new global::ConnectWiseProxy.GeneratedProxy.ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseData_, headers_, null);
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
		/// Performs a result set count on the results defined by the supplied query.
		/// </summary>
		/// <returns>OK</returns>
		/// <exception cref="global::ConnectWiseProxy.GeneratedProxy.ApiException">A server side error occurred.</exception>
		public virtual global::System.Threading.Tasks.Task<global::ConnectWiseProxy.GeneratedProxy.Count> GetSystemParsingVariablesCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId)
		{
			// Forwards to the token-taking count overload with CancellationToken.None, so the
			// count request cannot be cancelled through this entry point.
			return GetSystemParsingVariablesCountAsync(conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, global::System.Threading.CancellationToken.None);
		}
    }
}

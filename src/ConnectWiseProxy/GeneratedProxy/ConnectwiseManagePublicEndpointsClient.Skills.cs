/*
 * Sends HTTP requests for skill records under the system/skills path and turns the replies into a
 * Skill, a SkillInfo, a Count or a collection of SkillInfo. Each async method checks its required
 * arguments and builds a request with the clientId header and a versioned JSON Accept type. It
 * then builds a relative URL, lets PrepareRequest adjust the request and the URL, and sends it on
 * the shared _httpClient. ProcessResponse sees each response before its status is read. Only
 * status 200 is parsed, through ReadObjectResponseAsync, and any other status or a null result
 * becomes an ApiException; the overloads without a token pass CancellationToken.None.
 */
namespace ConnectWiseProxy.GeneratedProxy
{
	using System = global::System;

	public partial class ConnectwiseManagePublicEndpointsClient : IConnectwiseManagePublicEndpointsClient
	{
 		/// <summary>
 		/// Replaces skill id with body using PUT. The body goes out as JSON through Newtonsoft with
 		/// the class's JsonSerializerSettings, and the reply is read back as a Skill.
 		/// </summary>
 		public virtual async global::System.Threading.Tasks.Task<Skill> PutSystemSkillsByIdAsync(int id, string clientId, Skill body, global::System.Threading.CancellationToken cancellationToken)
		{
			// This check runs before any request object exists, so a null body throws with nothing
			// to dispose.
			if (body == null)
			    throw new global::System.ArgumentNullException("body");
	
			// The request goes through the shared _httpClient. disposeClient_ stays false in this
			// method, so the outer finally block leaves that client open for its owner and for
			// later calls.
			var client_ = _httpClient;
			var disposeClient_ = false;
			try
			{
				// The using block disposes the request, and the content attached to it, on every
				// exit, including the ArgumentNullException thrown for a null clientId.
				using (var request_ = new global::System.Net.Http.HttpRequestMessage())
				{
					if (clientId == null)
						throw new global::System.ArgumentNullException("clientId");
	
					// TryAddWithoutValidation skips the header parser's format checks, so clientId
					// is sent as the text ConvertToString produces.
					request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
					// The content is attached to the request, so it is disposed together with the
					// request when the using block ends.
					var content_ = new global::System.Net.Http.StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(body, JsonSerializerSettings));
					content_.Headers.ContentType = global::System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
					request_.Content = content_;
					request_.Method = new global::System.Net.Http.HttpMethod("PUT");
					// The Accept value fixes the media type and the API version the server is
					// asked to answer in. Every method in this class sends the same value.
					request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));
	
					var urlBuilder_ = new global::System.Text.StringBuilder();
					urlBuilder_.Append("system/skills/");
					// id is formatted with the invariant culture and escaped, so 42 gives
					// "system/skills/42". The path is relative and resolves against the client's
					// base address.
					urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)));
			
					// PrepareRequest gets the builder before ToString is called, so any change it
					// makes to the URL text ends up in the URI used below.
					PrepareRequest(client_, request_, urlBuilder_);
	
					var url_ = urlBuilder_.ToString();
					// RelativeOrAbsolute accepts either form, so a full URL written by
					// PrepareRequest is also accepted.
					request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);
	
					// ResponseHeadersRead returns as soon as the headers arrive and leaves the
					// body on the open connection. For that reason the response must be disposed
					// in the finally block below.
					var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
					var disposeResponse_ = true;
					try
					{
						// Headers from the response and from its content are merged into one
						// dictionary, which is passed to ReadObjectResponseAsync and to any
						// ApiException. A content header with the same key overwrites the response
						// header.
						var headers_ = global::System.Linq.Enumerable.ToDictionary(response_.Headers, h_ => h_.Key, h_ => h_.Value);
						if (response_.Content != null && response_.Content.Headers != null)
						{
							foreach (var item_ in response_.Content.Headers)
								headers_[item_.Key] = item_.Value;
						}
	
						// ProcessResponse runs before the status check, so it sees failed
						// responses as well as successful ones.
						ProcessResponse(client_, response_);
	
						var status_ = (int)response_.StatusCode;
						// Only 200 counts as success. Any other code, including other 2xx codes,
						// goes to the else branch and throws.
						if (status_ == 200)
						{
							var objectResponse_ = await ReadObjectResponseAsync<Skill>(response_, headers_, cancellationToken).ConfigureAwait(false);
						    // A 200 reply whose body deserializes to null, such as the literal
						    // null, is still treated as an error, and the raw text is kept on the
						    // exception.
						    if (objectResponse_.Object == null)
						    {
						        throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
						    }
							return objectResponse_.Object;
						}
						else
						{
							// The body is read as text so that the ApiException carries what the
							// server returned. When there is no content, the data passed is null.
							var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
							throw new ApiException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, headers_, null);
						}
					}
					finally
					{
						// disposeResponse_ is set to true and never cleared, so the response is
						// disposed whether the method returns or throws.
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

		/// <param name="body">Operation to be performed</param>
		/// <returns>OK</returns>
		/// <exception cref="ApiException">A server side error occurred.</exception>
 		public virtual System.Threading.Tasks.Task<Skill> PatchSystemSkillsByIdAsync(int id, string clientId, System.Collections.Generic.IEnumerable<PatchOperation> body)
 		{
 			// This overload cannot be cancelled. It forwards to the token overload below with
 			// CancellationToken.None.
 			return PatchSystemSkillsByIdAsync(id, clientId, body, System.Threading.CancellationToken.None);
 		}
 		
		 /// <param name="body">Operation to be performed</param>
		 /// <returns>OK</returns>
		 /// <exception cref="ApiException">A server side error occurred.</exception>
 		public virtual async System.Threading.Tasks.Task<Skill> PatchSystemSkillsByIdAsync(int id, string clientId, System.Collections.Generic.IEnumerable<PatchOperation> body, global::System.Threading.CancellationToken cancellationToken)
		{
			// As in the PUT method, the body is checked before the request exists, and clientId is
			// checked inside the using block.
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
					// The operations are serialized as one JSON array. An empty sequence is not
					// rejected here and goes out as [].
					var content_ = new global::System.Net.Http.StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(body, JsonSerializerSettings));
					content_.Headers.ContentType = global::System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
					request_.Content = content_;
					// The URL, headers and response handling match PutSystemSkillsByIdAsync. Only
					// the verb and the body type differ.
					request_.Method = new global::System.Net.Http.HttpMethod("PATCH");
					request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));
	
					var urlBuilder_ = new global::System.Text.StringBuilder();
					urlBuilder_.Append("system/skills/");
					urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)));
			
					PrepareRequest(client_, request_, urlBuilder_);
	
					var url_ = urlBuilder_.ToString();
					request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);
	
					// Here the token reaches SendAsync and ReadObjectResponseAsync.
					// ReadAsStringAsync for the error body below is called without it.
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
							// On success the reply is read as a Skill, the same type the PUT
							// method returns.
							var objectResponse_ = await ReadObjectResponseAsync<Skill>(response_, headers_, cancellationToken).ConfigureAwait(false);
						    if (objectResponse_.Object == null)
						    {
						        throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
						    }
							return objectResponse_.Object;
						}
						else
						{
							var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
							// The message includes the numeric status, and the ApiException also
							// carries the status, the body text and the merged headers for the
							// caller.
							throw new ApiException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, headers_, null);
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
				// The flag is false here as well, so the shared client is never disposed by this
				// method.
				if (disposeClient_)
					client_.Dispose();
			}
		}

		/// <returns>OK</returns>
		/// <exception cref="ApiException">A server side error occurred.</exception>
 		public virtual System.Threading.Tasks.Task<SkillInfo> GetSystemSkillsByIdInfoAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId)
 		{
 			// This overload forwards every filter and paging argument unchanged and passes
 			// CancellationToken.None.
 			return GetSystemSkillsByIdInfoAsync(id, conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, System.Threading.CancellationToken.None);
 		}
 		
		 /// <returns>OK</returns>
		 /// <exception cref="ApiException">A server side error occurred.</exception>
 		public virtual async System.Threading.Tasks.Task<SkillInfo> GetSystemSkillsByIdInfoAsync(int id, string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, global::System.Threading.CancellationToken cancellationToken)
		{
			// No body is sent, so only clientId is checked for null. Every other argument may be
			// null and is then left out of the URL.
			var client_ = _httpClient;
			var disposeClient_ = false;
			try
			{
				using (var request_ = new global::System.Net.Http.HttpRequestMessage())
				{
					if (clientId == null)
						throw new global::System.ArgumentNullException("clientId");
	
					request_.Headers.TryAddWithoutValidation("clientId", ConvertToString(clientId, global::System.Globalization.CultureInfo.InvariantCulture));
					// A GET carries no content here. The filter and paging values travel only in
					// the query string.
					request_.Method = new global::System.Net.Http.HttpMethod("GET");
					request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/vnd.connectwise.com+json; version=2026.4"));
	
					var urlBuilder_ = new global::System.Text.StringBuilder();
					urlBuilder_.Append("system/skills/");
					urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(id, global::System.Globalization.CultureInfo.InvariantCulture)));
					// For id 7 the path becomes "system/skills/7/info" before the query string is
					// added.
					urlBuilder_.Append("/info");
					// The '?' is appended before it is known whether any parameter is set. The
					// Length-- step below handles both cases.
					urlBuilder_.Append('?');
					// Each non-null argument adds name=value& with both parts escaped. An empty
					// string is not null, so it is still sent, for example as "conditions=&".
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
					// The nullable ints are added only when they have a value and are formatted
					// with the invariant culture, so page 3 adds "page=3&".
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
					// Dropping the last character removes the trailing '&', or the lone '?' when
					// nothing was added. For example, conditions "a" and page 2 give
					// "system/skills/7/info?conditions=a&page=2", and no arguments give
					// "system/skills/7/info".
					urlBuilder_.Length--;
			
					// PrepareRequest sees the URL with the query string already in place and the
					// trailing separator already removed.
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
							// The reply is read as a single SkillInfo for the one skill named by
							// id.
							var objectResponse_ = await ReadObjectResponseAsync<SkillInfo>(response_, headers_, cancellationToken).ConfigureAwait(false);
						    if (objectResponse_.Object == null)
						    {
						        throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
						    }
							return objectResponse_.Object;
						}
						else
						{
							var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
							// Any status other than 200 throws, so callers must catch ApiException
							// to handle an id that the server does not accept.
							throw new ApiException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, headers_, null);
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
		/// <exception cref="ApiException">A server side error occurred.</exception>
 		public virtual System.Threading.Tasks.Task<Count> GetSystemSkillsCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId)
 		{
 			// This overload forwards to the token overload below with CancellationToken.None.
 			return GetSystemSkillsCountAsync(conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, System.Threading.CancellationToken.None);
 		}
 		
		 /// <returns>OK</returns>
		 /// <exception cref="ApiException">A server side error occurred.</exception>
 		public virtual async System.Threading.Tasks.Task<Count> GetSystemSkillsCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, global::System.Threading.CancellationToken cancellationToken)
		{
			// The URL is built the same way as in the info method, but without an id segment in
			// the path.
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
					// The fixed path has no id, so the query string follows "system/skills/count"
					// directly.
					urlBuilder_.Append("system/skills/count");
					urlBuilder_.Append('?');
					// The parameter order is fixed by these checks, not by the caller, so the URL
					// always lists conditions first and pageId last among the values that are set.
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
					// For example, orderBy "name" alone gives "system/skills/count?orderBy=name&",
					// and trimming leaves "system/skills/count?orderBy=name".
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
							// The reply is read as a Count object. A null result throws like any
							// other unexpected reply.
							var objectResponse_ = await ReadObjectResponseAsync<Count>(response_, headers_, cancellationToken).ConfigureAwait(false);
						    if (objectResponse_.Object == null)
						    {
						        throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
						    }
							return objectResponse_.Object;
						}
						else
						{
							var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
							throw new ApiException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, headers_, null);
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
		/// <exception cref="ApiException">A server side error occurred.</exception>
 		public virtual System.Threading.Tasks.Task<System.Collections.Generic.ICollection<SkillInfo>> GetSystemSkillsInfoAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId)
 		{
 			// This overload forwards to the token overload below with CancellationToken.None, so
 			// the list request cannot be cancelled.
 			return GetSystemSkillsInfoAsync(conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, System.Threading.CancellationToken.None);
 		}
 		
		 /// <returns>OK</returns>
		 /// <exception cref="ApiException">A server side error occurred.</exception>
 		public virtual async System.Threading.Tasks.Task<System.Collections.Generic.ICollection<SkillInfo>> GetSystemSkillsInfoAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId, global::System.Threading.CancellationToken cancellationToken)
		{
			// The request has no body and the same optional query arguments as the count method,
			// but it asks for the skill list itself.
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
					// The fixed path "system/skills/info" is followed by the same query builder as
					// the other GET methods.
					urlBuilder_.Append("system/skills/info");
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
					// With no arguments the lone '?' is removed, so the request goes to
					// "system/skills/info" with no query string.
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
							// The reply is read as a collection of SkillInfo. An empty JSON array
							// gives an empty collection, which is not null and is returned as is.
							var objectResponse_ = await ReadObjectResponseAsync<System.Collections.Generic.ICollection<SkillInfo>>(response_, headers_, cancellationToken).ConfigureAwait(false);
						    if (objectResponse_.Object == null)
						    {
						        throw new ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
						    }
							return objectResponse_.Object;
						}
						else
						{
							var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
							throw new ApiException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", status_, responseData_, headers_, null);
						}
					}
					finally
					{
						// The response is disposed even on success, so the returned collection
						// must not depend on the response stream staying open.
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
 		public virtual System.Threading.Tasks.Task<Count> GetSystemSkillsInfoCountAsync(string conditions, string childConditions, string customFieldConditions, string orderBy, string fields, int? page, int? pageSize, int? pageId, string clientId)
 		{
 			// This overload forwards to the overload that takes a token, passing
 			// CancellationToken.None, so the count request cannot be cancelled.
 			return GetSystemSkillsInfoCountAsync(conditions, childConditions, customFieldConditions, orderBy, fields, page, pageSize, pageId, clientId, System.Threading.CancellationToken.None);
 		}
 	}
}

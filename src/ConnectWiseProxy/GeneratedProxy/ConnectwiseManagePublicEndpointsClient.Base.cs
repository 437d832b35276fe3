namespace ConnectWiseProxy.GeneratedProxy
{
    using System = global::System;

    // The shared part of the generated client: construction, the request/response hooks and
    // the helpers that every operation in the ConnectwiseManagePublicEndpointsClient.*.cs
    // partials calls.
    public partial class ConnectwiseManagePublicEndpointsClient
    {
        public ConnectwiseManagePublicEndpointsClient(string apiUrl, global::ConnectWiseProxy.Model.MemberApiCredentials credentials, global::System.Net.Http.HttpClient httpClient)
        {
            _httpClient = httpClient;
            // Operation paths are relative ("company/..."), so they resolve below the API url.
            _httpClient.BaseAddress = new global::System.Uri(apiUrl.EndsWith("/") ? apiUrl : apiUrl + "/");
            _httpClient.DefaultRequestHeaders.Authorization = new global::System.Net.Http.Headers.AuthenticationHeaderValue("Basic", credentials.GetToken());
            JsonSerializerSettings = new global::Newtonsoft.Json.JsonSerializerSettings();
        }

        public bool ReadResponseAsString { get; set; }

        partial void PrepareRequest(global::System.Net.Http.HttpClient client, global::System.Net.Http.HttpRequestMessage request, string url);
        partial void PrepareRequest(global::System.Net.Http.HttpClient client, global::System.Net.Http.HttpRequestMessage request, global::System.Text.StringBuilder urlBuilder);
        partial void ProcessResponse(global::System.Net.Http.HttpClient client, global::System.Net.Http.HttpResponseMessage response);

        protected struct ObjectResponseResult<T>
        {
            public ObjectResponseResult(T responseObject, string responseText)
            {
                this.Object = responseObject;
                this.Text = responseText;
            }

            public T Object { get; }

            public string Text { get; }
        }

        protected virtual async global::System.Threading.Tasks.Task<ObjectResponseResult<T>> ReadObjectResponseAsync<T>(global::System.Net.Http.HttpResponseMessage response, global::System.Collections.Generic.IReadOnlyDictionary<string, global::System.Collections.Generic.IEnumerable<string>> headers, global::System.Threading.CancellationToken cancellationToken)
        {
            if (response == null || response.Content == null)
            {
                return new ObjectResponseResult<T>(default(T), string.Empty);
            }

            if (ReadResponseAsString)
            {
                var responseText = await response.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                try
                {
                    var typedBody = global::Newtonsoft.Json.JsonConvert.DeserializeObject<T>(responseText, JsonSerializerSettings);
                    return new ObjectResponseResult<T>(typedBody, responseText);
                }
                catch (global::Newtonsoft.Json.JsonException exception)
                {
                    var message = "Could not deserialize the response body string as " + typeof(T).FullName + ".";
                    throw new ApiException(message, (int)response.StatusCode, responseText, headers, exception);
                }
            }
            else
            {
                try
                {
                    using (var responseStream = await response.Content.ReadAsStreamAsync(cancellationToken).ConfigureAwait(false))
                    using (var streamReader = new global::System.IO.StreamReader(responseStream))
                    using (var jsonTextReader = new global::Newtonsoft.Json.JsonTextReader(streamReader))
                    {
                        var serializer = global::Newtonsoft.Json.JsonSerializer.Create(JsonSerializerSettings);
                        var typedBody = serializer.Deserialize<T>(jsonTextReader);
                        return new ObjectResponseResult<T>(typedBody, string.Empty);
                    }
                }
                catch (global::Newtonsoft.Json.JsonException exception)
                {
                    var message = "Could not deserialize the response body stream as " + typeof(T).FullName + ".";
                    throw new ApiException(message, (int)response.StatusCode, string.Empty, headers, exception);
                }
            }
        }

        private string ConvertToString(object value, global::System.Globalization.CultureInfo cultureInfo)
        {
            if (value == null)
            {
                return "";
            }

            if (value is global::System.Enum)
            {
                var name = global::System.Enum.GetName(value.GetType(), value);
                if (name != null)
                {
                    var field = global::System.Reflection.IntrospectionExtensions.GetTypeInfo(value.GetType()).GetDeclaredField(name);
                    if (field != null)
                    {
                        var attribute = global::System.Reflection.CustomAttributeExtensions.GetCustomAttribute(field, typeof(global::System.Runtime.Serialization.EnumMemberAttribute))
                            as global::System.Runtime.Serialization.EnumMemberAttribute;
                        if (attribute != null)
                        {
                            return attribute.Value != null ? attribute.Value : name;
                        }
                    }

                    var converted = global::System.Convert.ToString(global::System.Convert.ChangeType(value, global::System.Enum.GetUnderlyingType(value.GetType()), cultureInfo));
                    return converted == null ? string.Empty : converted;
                }
            }
            else if (value is bool)
            {
                return global::System.Convert.ToString((bool)value, cultureInfo).ToLowerInvariant();
            }
            else if (value is byte[])
            {
                return global::System.Convert.ToBase64String((byte[]) value);
            }
            else if (value is string[])
            {
                return string.Join(",", (string[])value);
            }
            else if (value.GetType().IsArray)
            {
                var valueArray = (global::System.Array)value;
                var valueTextArray = new string[valueArray.Length];
                for (var i = 0; i < valueArray.Length; i++)
                {
                    valueTextArray[i] = ConvertToString(valueArray.GetValue(i), cultureInfo);
                }
                return string.Join(",", valueTextArray);
            }

            var result = global::System.Convert.ToString(value, cultureInfo);
            return result == null ? "" : result;
        }
    }
}

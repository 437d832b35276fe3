/*
 * Base HTTP client for JSON REST calls under a fixed base URL. Each verb helper builds the query
 * string with PrepareGetPath, merging the subclass's default parameters with the per-call ones,
 * and then hands off to Request. Request adds the headers, serializes any body with
 * Newtonsoft.Json, sends synchronously on one shared HttpClient, logs the exchange and converts
 * the body to the output type through ParseResponse. In both directions enums travel as their
 * names and dates in ISO form. The HttpClient lives as long as the instance and is released only
 * by an explicit Dispose call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalleRex.Providers.Base.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.AzureBackups;

public class AzureBackupsApiServiceBase
{
    /// <summary>
    /// Joined to each path by plain concatenation, so paths must begin with "/" and the base must
    /// not end with one.
    /// </summary>
    private readonly string _baseUrl;
    
    /// <summary>
    /// Created once per instance with a five-minute timeout and reused for every request.
    /// </summary>
    private readonly System.Net.Http.HttpClient _httpClient;

    public ExternalLog Log { get; }
    /// <summary>
    /// Applied to every request; PrepareGetPath lists these before the per-call parameters.
    /// </summary>
    protected NameValues defaultGetParameters { get; } = new();

    /// <summary>
    /// Request maps MERGE to POST and any value not listed to GET.
    /// </summary>
    public enum Method
    {
        GET,
        POST,
        PUT,
        DELETE,
        HEAD,
        OPTIONS,
        PATCH,
        MERGE
    }

    public AzureBackupsApiServiceBase(string baseUrl, ExternalLog log)
    {
        _baseUrl = baseUrl;
        Log = log;
        _httpClient = new System.Net.Http.HttpClient();
        _httpClient.Timeout = new TimeSpan(0, 5, 0);
    }

    /// <summary>
    /// Example: defaults {api-version=2019-05-13}, getParams {$filter=x} and path "/items" give
    /// "/items?api-version=2019-05-13&amp;$filter=x". Keys and values are inserted without
    /// encoding, pairs with a null value are skipped, and a path that already contains "?"
    /// continues with "&amp;".
    /// </summary>
    private string PrepareGetPath(string path, NameValues getParams)
    {
        var defaultParams = defaultGetParameters;
        IEnumerable<KeyValuePair<string, string>> getParamsToUse;
        if (getParams != null)
        {
            getParamsToUse = getParams.Select(o => o);
        }
        else
        {
            IEnumerable<KeyValuePair<string, string>> getParamsPair = new List<KeyValuePair<string, string>>();
            getParamsToUse = getParamsPair;
        }

        // Union drops only pairs that are equal in both key and value. A per-call key that matches
        // a default key with a different value is therefore sent twice.
        var queryParams = defaultParams.Union(getParamsToUse);
        foreach (var k in queryParams)
        {
            var value = k.Value;
            if (value == null) continue;
            path = path + (path.Contains("?") ? "&" : "?") + k.Key + "=" + value;
        }
        return path;
    }

    protected TOutput GetRequest<TOutput>(string path, System.Collections.Specialized.NameValueCollection headers =
        null, NameValues getParams = null)
    {
        try
        {
            return Request<TOutput>(Method.GET, null, PrepareGetPath(path, getParams), headers);
        }
        catch (System.Net.Http.HttpRequestException)
        {
            throw;
        }
    }


    protected TOutput DeleteRequest<TOutput>(string path, System.Collections.Specialized.NameValueCollection headers =
        null, NameValues getParams = null)
    {
        try
        {
            // A 404 on DELETE is turned into an error by Request, with the URL in its message.
            return Request<TOutput>(Method.DELETE, null, PrepareGetPath(path, getParams), headers);
        }
        catch (System.Net.Http.HttpRequestException)
        {
            throw;
        }
    }

    protected void PostRequest(object obj, string path,
        System.Collections.Specialized.NameValueCollection headers = null, NameValues getParams = null)
    {
        // The response is still read, logged and deserialized to object, then discarded.
        Request<object>(Method.POST, obj, PrepareGetPath(path, getParams), headers);
    }

    protected TOutput PostRequest<TOutput>(object obj, string path,
        System.Collections.Specialized.NameValueCollection headers = null, NameValues getParams = null)
    {
        return Request<TOutput>(Method.POST, obj, PrepareGetPath(path, getParams), headers);
    }

    protected TOutput PutRequest<TOutput>(object obj, string path,
        System.Collections.Specialized.NameValueCollection headers = null, NameValues getParams = null)
    {
        return Request<TOutput>(Method.PUT, obj, PrepareGetPath(path, getParams), headers);
    }

    /// <summary>
    /// A null or empty body returns default instead of reaching the parser. That is null for
    /// reference types and zero or false for value types.
    /// </summary>
    protected T? Deserialize<T>(string input)
    {
        if (string.IsNullOrEmpty(input))
        {
            return default;
        }
        return JsonConvert.DeserializeObject<T>(input, new StringEnumConverter(),
            new IsoDateTimeConverter());
    }

    /// <summary>
    /// Uses the same converters as Deserialize, so enums go out as names and dates in ISO form.
    /// </summary>
    private string Serialize(object obj)
    {
        var serializer = new JsonSerializer();
        serializer.Converters.Add(new StringEnumConverter());
        serializer.Converters.Add(new IsoDateTimeConverter());
        var sw = new System.IO.StringWriter();
        using (var writer = new JsonTextWriter(sw))
        {
            // Property names are written quoted, so the body is strict JSON.
            writer.QuoteName = true;
            serializer.Serialize(writer, obj);
        }

        // Read after the writer is disposed, which flushes all of the JSON into the StringWriter.
        return sw.ToString();
    }

    protected void Request(Method method, object obj, string path,
        System.Collections.Specialized.NameValueCollection headers = null)
    {
        Request<object>(method, obj, path, headers);
    }

    /// <summary>
    /// Blocks on the async calls; any HttpRequestException is logged and rewrapped as a
    /// plain Exception, so callers catching HttpRequestException never see it.
    /// </summary>
    protected TOutput Request<TOutput>(Method method, object obj, string path,
        System.Collections.Specialized.NameValueCollection headers = null)
    {
        var url = _baseUrl + path;
        Log?.Info($"Executing {method} request for url {url}.");

        var request = new System.Net.Http.HttpRequestMessage(method switch
        {
            Method.GET => System.Net.Http.HttpMethod.Get,
            Method.POST => System.Net.Http.HttpMethod.Post,
            Method.PUT => System.Net.Http.HttpMethod.Put,
            Method.DELETE => System.Net.Http.HttpMethod.Delete,
            Method.HEAD => System.Net.Http.HttpMethod.Head,
            Method.OPTIONS => System.Net.Http.HttpMethod.Options,
            Method.PATCH => System.Net.Http.HttpMethod.Patch,
            Method.MERGE => System.Net.Http.HttpMethod.Post,
            _ => System.Net.Http.HttpMethod.Get
        }, url);

        if (headers != null)
        {
            foreach (var hkey in headers.AllKeys)
            {
                // Each header is added to the request, not to the content. A content header such
                // as Content-Type is rejected by HttpRequestHeaders.Add.
                request.Headers.Add(hkey, headers[hkey]);
            }
        }

        if (obj != null)
        {
            var serialized = Serialize(obj);
            Log?.Info("Message body: " + serialized);
            request.Content = new System.Net.Http.StringContent(serialized, System.Text.Encoding.UTF8,
                "application/json");
        }

        try
        {
            // Blocks on SendAsync. A timeout surfaces as TaskCanceledException, which the catch
            // below does not handle, so it reaches the caller unwrapped.
            var response = _httpClient.SendAsync(request).GetAwaiter().GetResult();
            if (method == Method.DELETE)
            {
                // For DELETE, a 404 raises an HttpRequestException naming the URL. The catch then
                // logs and rewraps it like any other failure status.
                if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    throw new System.Net.Http.HttpRequestException("Not Found: " + url);
                }
            }
            // Any other non-2xx status throws here, before the body is read.
            response.EnsureSuccessStatusCode();
            System.IO.Stream responseStream = response.Content.ReadAsStreamAsync().Result;
            // The stream is opened before ParseResponse runs; ReadResponse disposes it once it has
            // been read.
            return ParseResponse<TOutput>(() => responseStream);
        }
        catch (System.Net.Http.HttpRequestException e)
        {
            Log?.Error(e.ToString());
            throw new Exception(e.Message, e);
        }
    }

    private TOutput ParseResponse<TOutput>(Func<System.IO.Stream> streamFunc)
    {
        var resultString = ReadResponse(streamFunc);
        Log?.Info("Response: " + resultString);
        // When TOutput is string, the raw text is returned without JSON parsing, including the
        // line breaks that ReadResponse adds.
        if (typeof(TOutput) == typeof(string))
        {
            return (TOutput)(object)resultString;
        }
        return Deserialize<TOutput>(resultString);
    }

    /// <summary>
    /// Reads line by line and appends each line with AppendLine. Line endings therefore become
    /// Environment.NewLine and a trailing one is added: "a\nb" becomes "a", newline, "b", newline.
    /// An empty body yields an empty string.
    /// </summary>
    private static string ReadResponse(Func<System.IO.Stream> streamFunc)
    {
        using (var stream = streamFunc.Invoke())
        {
            using (var reader = new System.IO.StreamReader(stream))
            {
                var sb = new System.Text.StringBuilder();
                while (true)
                {
                    var line = reader.ReadLine();
                    if (line == null)
                        break;
                    sb.AppendLine(line);
                }
                return sb.ToString();
            }
        }
    }
    
    /// <summary>
    /// The class does not implement IDisposable, so this runs only when called directly. The client
    /// cannot be used afterwards.
    /// </summary>
    public void Dispose()
    {
        _httpClient?.Dispose();
    }
}

/// <summary>
/// Query parameters for PrepareGetPath. As a Dictionary it throws ArgumentException when a key is
/// added twice, so each key holds one value.
/// </summary>
public class NameValues : Dictionary<string, string>
{
}

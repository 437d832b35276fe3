/*
 * Sends controller calls from the client as JSON POST requests to api/ routes and turns each
 * response's HTTP status into a result or a typed exception. PostNullable does the work, and Post
 * wraps it to reject null results or to discard them. Cancellable and WithTimeout take a call
 * written against the controller interface, find the overload that adds a cancellation token and
 * timeout, and invoke it by reflection. One serializer settings object is used for both request
 * and response bodies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using Microsoft.AspNetCore.Components;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace TalleRex.Core.WebPortal.Client.ApiProxies;

/// <summary>
/// Default timeouts applied to outgoing API calls.
/// </summary>
public static class ProxyTimeouts
{
    /// <summary>
    /// Timeout applied to ordinary API calls.
    /// </summary>
    public static readonly TimeSpan Default = TimeSpan.FromMinutes(10);

    /// <summary>
    /// Short timeout intended for background polling calls.
    /// </summary>
    public static readonly TimeSpan BackgroundRefresh = TimeSpan.FromSeconds(15);
}

/// <summary>
/// TController drives ControllerName and is the type the Cancellable expressions are written
/// against, but the methods they call are looked up on the derived proxy's runtime type.
/// </summary>
public abstract class ProxyBase<TController> : ICancellableProxy<TController>
{
    private readonly IHttpClientFactory _httpClientFactory;
    private readonly NavigationManager _navigationManager;
    private readonly JsonSerializerSettings _jsonSettings;

    protected ProxyBase(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
    {
        // TypeNameHandling.Objects writes and honours $type fields on objects, and enums travel as
        // their names rather than as numbers.
        _jsonSettings = new JsonSerializerSettings
        {
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            Converters = new List<JsonConverter> { new DataTableJsonConverter(), new StringEnumConverter() },
            TypeNameHandling = TypeNameHandling.Objects
        };

        _httpClientFactory = httpClientFactory;
        _navigationManager = navigationManager;
    }

    /// <summary>
    /// The controller's route below api/: its namespace below Controllers, then its name without "I" and "Controller"
    /// (IDocGalleryController in Controllers.Documentation is "Documentation/DocGallery").
    /// </summary>
    protected string ControllerName => string.Join("/",
        typeof(TController).Namespace!.Split('.').SkipWhile(part => part != "Controllers").Skip(1)
            .Append(typeof(TController).Name[1..^"Controller".Length]));

    protected async Task<T> PostNullable<T>(string url, object arg, CancellationToken? cancellationToken = null,
        TimeSpan? timeout = null)
    {
        // Each call creates and disposes its own client, so the timeout set below applies only to
        // this request.
        using var client = _httpClientFactory.CreateClient();
        client.Timeout = timeout ?? ProxyTimeouts.Default;

        var token = cancellationToken ?? CancellationToken.None;
        using var content = new StringContent(JsonConvert.SerializeObject(arg, _jsonSettings),
            Encoding.UTF8, "application/json");
        // The relative path is resolved against the factory's base address, which needs a trailing
        // slash when it has a path, since relative resolution otherwise replaces its last segment.
        var message = await client.PostAsync("api/" + url, content, token);

        // Map the expected error statuses to structured exceptions.
        switch (message.StatusCode)
        {
            // A 204 returns default(T) without reading the body.
            case HttpStatusCode.NoContent:
                return default!;
            case HttpStatusCode.Forbidden:
            case HttpStatusCode.InternalServerError:
                // Forbidden and server error bodies are expected to hold a serialized
                // ApiException, which is thrown as is; a JSON null body produces an empty
                // ApiException.
                var apiErrorJson = await message.Content.ReadAsStringAsync(token);
                ApiException apiException;
                try
                {
                    apiException = JsonConvert.DeserializeObject<ApiException>(apiErrorJson, _jsonSettings) ??
                                   new ApiException();
                }
                catch (JsonReaderException)
                {
                    // A body that is not JSON becomes the exception message, and an empty body is
                    // replaced by the route and status, such as api/X: Forbidden.
                    apiException = new ApiException(
                        string.IsNullOrWhiteSpace(apiErrorJson) ? $"api/{url}: {message.StatusCode}" : apiErrorJson);
                }

                throw apiException;

            case HttpStatusCode.Unauthorized:
                // Navigation to the login page starts first; the exception then stops the caller
                // from going on without a result.
                NavigationManagerHelper.GoToLogin(_navigationManager);
                throw new UnauthorizedAccessException();
            case HttpStatusCode.BadRequest:
                throw new BadRequestException(JsonConvert
                    .DeserializeObject<BadRequest>(
                        await message.Content.ReadAsStringAsync(token),
                        _jsonSettings) ?? new BadRequest());
            case HttpStatusCode.NotFound:
                // The request path didn't match any server endpoint.
                throw new ApiException($"api/{url}: 404 Not Found");
        }

        if (message.StatusCode != HttpStatusCode.OK)
        {
            // Any other non-OK status: pass the body on for context.
            throw new ApiException(await message.Content.ReadAsStringAsync(token));
        }

        message.EnsureSuccessStatusCode();
        var json = await message.Content.ReadAsStringAsync(token);

        // String results skip JSON parsing and return the raw body, so a JSON string response
        // keeps its quotes: a body of "abc" comes back as five characters.
        if (typeof(T) == typeof(string))
            return (T)(object)json;

        try
        {
            return JsonConvert.DeserializeObject<T>(json, _jsonSettings)!;
        }
        catch (JsonException e)
        {
            // The response wasn't valid JSON for T. Report content type, status and, for HTML
            // pages, the page title, followed by an encoded, trimmed preview of the body.
            var contentType = message.Content.Headers.ContentType?.MediaType ?? "(none)";
            var titleMatch = Regex.Match(json, "<title[^>]*>(.*?)</title>",
                RegexOptions.IgnoreCase | RegexOptions.Singleline);
            var htmlTitle = titleMatch.Success ? WebUtility.HtmlDecode(titleMatch.Groups[1].Value).Trim() : null;

            // The body is cut to its first 2000 characters and then HTML-encoded, because the
            // message places it inside br and pre markup.
            var preview = WebUtility.HtmlEncode(json.Length > 2000 ? json[..2000] + "…(truncated)" : json);
            throw new ApiException(
                $"api/{url}: failed to deserialize response as {typeof(T).Name}. Status={(int)message.StatusCode} {message.StatusCode}, Content-Type={contentType}." +
                (htmlTitle == null ? "" : " Title: " + htmlTitle + ".") +
                $"<br/>Body:<br/><pre>{preview}</pre>",
                e);
        }
    }

    protected async Task<T> Post<T>(string command, object request, CancellationToken? cancellationToken = null,
        TimeSpan? timeout = null)
    {
        // Only a null result throws; a value type such as int is never null, so Post<int> returns
        // 0 after a 204.
        return await PostNullable<T>(command, request, cancellationToken, timeout) ?? throw new Exception("Result is null");
    }

    protected async Task Post(string command, object request, CancellationToken? cancellationToken = null,
        TimeSpan? timeout = null)
    {
        // Any result is deserialized as object and dropped; status checks and exceptions still
        // apply.
        await PostNullable<object?>(command, request, cancellationToken, timeout);
    }

    /// <summary>
    /// Turns an expression such as c =&gt; c.GetAuditLogCustomers(userId) into a call of
    /// GetAuditLogCustomers(int, CancellationToken?, TimeSpan?) on this instance, passing userId,
    /// the token and the timeout.
    /// </summary>
    private TResult CancellabeInternal<TResult>(MethodCallExpression body, CancellationToken? cancellationToken, TimeSpan? timeout = null)
    {
        try
        {
            var method = body.Method;
            var mTypes = method.GetParameters().Select(o => o.ParameterType)
                .Concat(new[] { typeof(CancellationToken?), typeof(TimeSpan?) }).ToArray();
            // The lookup needs the exact name and parameter types, so a missing or reordered
            // overload leaves mi null and the invoke below throws.
            var mi = GetType().GetMethod(method.Name, mTypes);
            // Argument expressions are compiled and run here, so captured variables are read at
            // this moment. Failures of an async call show up only when its returned task is
            // awaited, not in the catch below.
            return (TResult)mi!.Invoke(this,
                body.Arguments.Select(arg => Expression.Lambda<Func<object>>(Expression.Convert(arg, typeof(object)))
                        .Compile()())
                    .Concat(new object?[] { cancellationToken, timeout })
                    .ToArray())!;
        }
        catch (Exception e)
        {
            Console.Error.WriteLine(e);
            throw;
        }
    }

    /// <summary>
    /// The expression body must be a direct method call; anything else fails the cast to
    /// MethodCallExpression.
    /// </summary>
    public TResult Cancellable<TResult>(Expression<Func<TController, TResult>> expression,
        CancellationToken cancellationToken, TimeSpan? timeout = null)
        => CancellabeInternal<TResult>((MethodCallExpression)expression.Body, cancellationToken, timeout);

    public void Cancellable(Expression<Action<TController>> expression, CancellationToken cancellationToken,
        TimeSpan? timeout = null)
        => CancellabeInternal<object?>((MethodCallExpression)expression.Body, cancellationToken, timeout);

    /// <summary>
    /// No token is passed, so PostNullable uses CancellationToken.None and only the given timeout
    /// limits the request.
    /// </summary>
    public TResult WithTimeout<TResult>(Expression<Func<TController, TResult>> expression, TimeSpan timeout)
        => CancellabeInternal<TResult>((MethodCallExpression)expression.Body, null, timeout);

    public void WithTimeout(Expression<Action<TController>> expression, TimeSpan timeout)
        => CancellabeInternal<object?>((MethodCallExpression)expression.Body, null, timeout);
}

/*
 * Turns an exception thrown by an MVC action into a JSON failure response, and binds JSON POST
 * bodies to action parameters. OnActionExecuted asks the registered IFailureResponsePolicy how
 * much to disclose, builds a FailedApiResponse from that, then picks the status: 503 for transient
 * failures, a status pinned with CallerFacingError.Mark for 400, 403 or 429, and 500 otherwise,
 * before logging and marking the exception handled. PostJsonModelBinderProvider.Register puts its
 * provider first and hands it the providers already registered. Each PostJsonModelBinder parses
 * the request body once, caches the token in HttpContext.Items under "BodyJToken" for the other
 * parameters, and otherwise delegates to the first provider that yields a binder.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

using NewtonsoftJsonJsonConvert = Newtonsoft.Json.JsonConvert;
using NewtonsoftJsonJsonSerializer = Newtonsoft.Json.JsonSerializer;
using NewtonsoftJsonJsonSerializerSettings = Newtonsoft.Json.JsonSerializerSettings;
using NewtonsoftJsonLinqJObject = Newtonsoft.Json.Linq.JObject;
using NewtonsoftJsonLinqJProperty = Newtonsoft.Json.Linq.JProperty;
using NewtonsoftJsonLinqJToken = Newtonsoft.Json.Linq.JToken;
using NewtonsoftJsonLinqJTokenType = Newtonsoft.Json.Linq.JTokenType;
using NewtonsoftJsonTypeNameHandling = Newtonsoft.Json.TypeNameHandling;

using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Primitives;

using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.Exceptions;
using TalleRex.Base.Serialization;

namespace TalleRex.Base.MvcWebApi
{
    public class HttpResponseExceptionFilter : IActionFilter, IOrderedFilter
    {
        // Read by name and reflectively, so this host does not reference Microsoft.Data.SqlClient.
        private const string SqlExceptionTypeName = "Microsoft.Data.SqlClient.SqlException";
        // Read by name, so System.Net.Sockets stays out of the reference list.
        private const string SocketExceptionTypeName = "System.Net.Sockets.SocketException";
        /// <summary>
        /// Retry-After value, in seconds, for every 503 answer and for a 429 whose exception
        /// carries no hint of its own.
        /// </summary>
        private const int RetryAfterSeconds = 5;

        /// <summary>
        /// Nothing needs doing before the action runs; the member exists only to satisfy
        /// IActionFilter.
        /// </summary>
        public void OnActionExecuting(ActionExecutingContext context)
        {
        }

        public void OnActionExecuted(ActionExecutedContext context)
        {
            if (context.Exception != null)
            {
                // The disclosure must be resolved before the body is built, because it decides
                // which exception fields are copied; null means full detail.
                FailureDisclosure disclosure = EvaluatePolicy(context);
                FailedApiResponse result = CreateFailedApiResponse(context.Exception, disclosure);

                // The transient check comes before any pinned status, so an exception marked 400
                // whose inner exception is a TimeoutException still answers 503.
                bool isTransient = IsTransientException(context.Exception);

                if (isTransient)
                {
                    // Only the message changes; the rest of the body keeps what the disclosure
                    // allowed. With reference R1 this reads "Service Unavailable. Audit log
                    // reference: R1".
                    result.Message = WithReference("Service Unavailable", result.AuditReference);
                    context.Result = new ObjectResult(result) { StatusCode = StatusCodes.Status503ServiceUnavailable };
                    context.HttpContext.Response.Headers["Retry-After"] = RetryAfterSeconds.ToString();
                }
                else
                {
                    // Only the outermost exception's Data is read; a status pinned on an inner
                    // exception is ignored.
                    int? status = CallerFacingError.StatusOf(context.Exception);

                    // A status explicitly pinned as 500 takes the same path as an unmarked
                    // failure.
                    if (status != null && status != CallerFacingError.UpstreamFailure)
                    {
                        // For example a pinned 403 gives "Forbidden", plus the audit reference
                        // when there is one.
                        result.Message = WithReference(ReasonPhrase(status.Value), result.AuditReference);
                        context.Result = new ObjectResult(result) { StatusCode = status.Value };

                        if (status == CallerFacingError.Throttled)
                        {
                            // The exception's own hint wins and 5 seconds is the fallback. Only
                            // 429 gets the header; a hint pinned together with 400 or 403 is
                            // dropped.
                            context.HttpContext.Response.Headers["Retry-After"] = (CallerFacingError.RetryAfterOf(context.Exception) ?? RetryAfterSeconds).ToString();
                        }
                    }
                    else
                    {
                        // The body keeps the "Internal Server Error" message set by
                        // CreateFailedApiResponse.
                        context.Result = new ObjectResult(result) { StatusCode = StatusCodes.Status500InternalServerError };
                    }
                }

                // Logging runs after the result is set, and LogException swallows its own
                // failures, so a logging problem cannot replace the response.
                LogException(context, isTransient);
                // Without this MVC would rethrow the exception and the ObjectResult set above
                // would not reach the client.
                context.ExceptionHandled = true;
            }
        }

        /// <summary>
        /// The disclosure the registered policy resolves, or <c>null</c> when none is registered,
        /// which writes the full detail. A policy that fails yields a default disclosure that
        /// hides the detail.
        /// </summary>
        private static FailureDisclosure EvaluatePolicy(ActionExecutedContext context)
        {
            try
            {
                var policy = context.HttpContext?.RequestServices?.GetService(typeof(IFailureResponsePolicy)) as IFailureResponsePolicy;

                // A policy that returns null behaves as if no policy were registered, so the full
                // detail is written.
                return policy?.Evaluate(context.HttpContext, context.Exception, context.ActionDescriptor?.DisplayName);
            }
            catch
            {
                return new FailureDisclosure();
            }
        }

        /// <summary>
        /// Only the three client codes get their own phrase; any other value falls back to the 500
        /// phrase.
        /// </summary>
        private static string ReasonPhrase(int status)
        {
            switch (status)
            {
                case CallerFacingError.BadRequest: return "Bad Request";
                case CallerFacingError.NotAvailable: return "Forbidden";
                case CallerFacingError.Throttled: return "Too Many Requests";
                default: return "Internal Server Error";
            }
        }

        private static string WithReference(string message, string auditReference)
        {
            // A null or empty reference leaves the message unchanged.
            return string.IsNullOrEmpty(auditReference) ? message : message + ". Audit log reference: " + auditReference;
        }

        private static void LogException(ActionExecutedContext context, bool isTransient)
        {
            // Any failure while logging is swallowed so the already chosen response still goes
            // out.
            try
            {
                string action = context.ActionDescriptor?.DisplayName ?? "(unknown action)";
                string method = context.HttpContext?.Request?.Method;
                string path = context.HttpContext?.Request?.Path.Value;

                // The logger comes from the request's services on each call; without an
                // ILoggerFactory the static Log.Log.WriteError writes every failure the same way,
                // transient or not.
                var loggerFactory = context.HttpContext?.RequestServices?.GetService(typeof(ILoggerFactory)) as ILoggerFactory;

                if (loggerFactory != null)
                {
                    ILogger logger = loggerFactory.CreateLogger(typeof(HttpResponseExceptionFilter).FullName);

                    if (isTransient)
                    {
                        logger.LogWarning(context.Exception, "Transient failure in {Action} ({Method} {Path}); answered 503 with Retry-After.", action, method, path);
                    }
                    else
                    {
                        logger.LogError(context.Exception, "Unhandled exception in {Action} ({Method} {Path}); answered 500.", action, method, path);
                    }
                }
                else
                {
                    Log.Log.WriteError($"Unhandled exception in {action} ({method} {path})", context.Exception);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Recognises a condition the platform recovers from on its own - a deadlock victim, a
        /// timeout, a throttled or unavailable upstream or a dropped connection - and uses no
        /// exception type of this server, so the WebDAV host inherits the same classification.
        /// </summary>
        public static bool IsTransientException(Exception exception)
        {
            // The walk follows InnerException from the outermost exception inward, and the first
            // match decides; a null exception returns false at once.
            for (Exception candidate = exception; candidate != null; candidate = candidate.InnerException)
            {
                Type type = candidate.GetType();

                // The SQL exception is recognised by full name only. Its IsTransient property
                // counts only when it exists and returns true, and otherwise the Number property
                // is checked against a fixed list.
                if (type.FullName == SqlExceptionTypeName)
                {
                    PropertyInfo isTransient = type.GetProperty("IsTransient");

                    if (isTransient != null && isTransient.GetValue(candidate) is bool && (bool)isTransient.GetValue(candidate))
                    {
                        return true;
                    }

                    if (type.GetProperty("Number")?.GetValue(candidate) is int number && IsTransientSqlError(number))
                    {
                        return true;
                    }
                }

                // A timeout anywhere in the chain is transient.
                if (candidate is TimeoutException)
                {
                    return true;
                }

                // A cancellation is transient here only when it wraps a timeout; a plain
                // cancellation lets the walk go on to its inner exception.
                if (candidate is TaskCanceledException cancelled && cancelled.InnerException is TimeoutException)
                {
                    return true;
                }

                if (candidate is OperationCanceledException && candidate.InnerException is TimeoutException)
                {
                    return true;
                }

                // An HttpRequestException ends the walk either way, so exceptions nested inside it
                // are never examined. For example 429 and 502 to 504 return true, while 404 or 500
                // return false.
                if (candidate is HttpRequestException http)
                {
                    // A request that got no status, such as a failed connection, is treated as transient.
                    if (!http.StatusCode.HasValue)
                    {
                        return true;
                    }

                    HttpStatusCode transientStatus = http.StatusCode.Value;

                    return transientStatus == HttpStatusCode.TooManyRequests || (transientStatus >= HttpStatusCode.BadGateway && transientStatus <= HttpStatusCode.GatewayTimeout);
                }

                // Any SocketException, recognised by name, counts as a dropped connection.
                if (type.FullName == SocketExceptionTypeName)
                {
                    return true;
                }

                // An IOException is transient only when its direct inner exception is a
                // SocketException.
                if (candidate is IOException && candidate.InnerException?.GetType().FullName == SocketExceptionTypeName)
                {
                    return true;
                }
            }

            // No exception in the whole chain matched.
            return false;
        }

        /// <summary>
        /// A fixed set of SQL error numbers counted as transient; any number not listed returns
        /// false.
        /// </summary>
        private static bool IsTransientSqlError(int number)
        {
            switch (number)
            {
                case -2:
                case 1205:
                case 10053:
                case 10054:
                case 10060:
                case 40197:
                case 40501:
                case 40613:
                case 49918:
                case 49919:
                case 49920:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Builds one of two body shapes; in both, Message is the generic 500 text, which
        /// OnActionExecuted overwrites for 503 and client errors.
        /// </summary>
        private static FailedApiResponse CreateFailedApiResponse(Exception exception, FailureDisclosure disclosure)
        {
            // No policy, or a policy that asks for details, copies message, type, stack trace,
            // inner exception text and the external log.
            if (disclosure == null || disclosure.ShowDetails)
            {
                return new FailedApiResponse
                {
                    ExceptionMessage = exception.Message,
                    ExceptionType = exception.GetType().FullName,
                    StackTrace = exception.StackTrace,
                    InnerException = exception.InnerException?.ToString(),
                    Message = WithReference("Internal Server Error", disclosure?.AuditReference),
                    UserErrorKind = UserErrorKindResolver.Resolve(exception),
                    ExternalLogJson = SerializeExternalLog(exception),
                    UpstreamHttpStatusCode = GetUpstreamHttpStatus(exception),
                    AuditReference = disclosure?.AuditReference
                };
            }

            // The restricted shape never carries stack trace, inner exception or external log.
            // Message and type appear only with ShowMessage, and a configured Message replaces the
            // exception's own text.
            return new FailedApiResponse
            {
                ExceptionMessage = disclosure.ShowMessage ? (disclosure.Message ?? exception.Message) : null,
                ExceptionType = disclosure.ShowMessage ? exception.GetType().FullName : null,
                Message = WithReference("Internal Server Error", disclosure.AuditReference),
                UserErrorKind = UserErrorKindResolver.Resolve(exception),
                UpstreamHttpStatusCode = GetUpstreamHttpStatus(exception),
                AuditReference = disclosure.AuditReference
            };
        }

        /// <summary>
        /// Returns the status of the first HttpRequestException in the chain that has one, for
        /// example 502; one without a status is skipped and the walk goes on, unlike
        /// IsTransientException.
        /// </summary>
        private static int? GetUpstreamHttpStatus(Exception exception)
        {
            for (Exception candidate = exception; candidate != null; candidate = candidate.InnerException)
            {
                if (candidate is HttpRequestException status && status.StatusCode.HasValue)
                {
                    return (int)status.StatusCode.Value;
                }
            }

            return null;
        }

        /// <summary>
        /// The first non-null "ExternalLog" entry in the chain is serialized. A null entry lets the
        /// walk go on, but a serialization error returns null without looking further.
        /// </summary>
        private static string SerializeExternalLog(Exception exception)
        {
            for (Exception candidate = exception; candidate != null; candidate = candidate.InnerException)
            {
                if (candidate.Data.Contains("ExternalLog"))
                {
                    object externalLog = candidate.Data["ExternalLog"];

                    if (externalLog != null)
                    {
                        try
                        {
                            return NewtonsoftJsonJsonConvert.SerializeObject(externalLog);
                        }
                        catch
                        {
                            return null;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// With an Order this high the filter sits innermost among ordered action filters, so its
        /// OnActionExecuted sees the exception before filters with a lower Order.
        /// </summary>
        public int Order { get; } = int.MaxValue - 10;
    }

    /// <summary>
    /// Binds each action parameter from a JSON POST body when the request has no query string; any
    /// other request goes to the providers that were registered before this one.
    /// </summary>
    public class PostJsonModelBinder : IModelBinder
    {
        /// <summary>
        /// One static serializer shared by all requests; TypeNameHandling.Auto lets a $type
        /// property pick the concrete type, and KnownTypesSerializationBinder decides which names
        /// resolve.
        /// </summary>
        private static readonly NewtonsoftJsonJsonSerializer Serializer =
            NewtonsoftJsonJsonSerializer.CreateDefault(new NewtonsoftJsonJsonSerializerSettings
            {
                Converters = new System.Collections.Generic.List<Newtonsoft.Json.JsonConverter>
                {
                    new DataTableJsonConverter()
                },
                TypeNameHandling = NewtonsoftJsonTypeNameHandling.Auto,
                SerializationBinder = new KnownTypesSerializationBinder()
            });

        /// <summary>
        /// The providers captured by Register, used only for fallback; may be null.
        /// </summary>
        private readonly IModelBinderProvider[] buinderProviders;
        /// <summary>
        /// The context of the parameter being bound, passed on to the fallback providers.
        /// </summary>
        private readonly ModelBinderProviderContext providerContext;

        public PostJsonModelBinder(IModelBinderProvider[] buinderProviders, ModelBinderProviderContext providerContext)
        {
            this.buinderProviders = buinderProviders;
            this.providerContext = providerContext;
        }

        public async Task BindModelAsync(ModelBindingContext bindingContext)
        {
            // See https://msdn.microsoft.com/en-us/library/dn314831(v=vs.108).aspx (Web API 2) and
            // https://msdn.microsoft.com/en-us/library/jj835811(v=vs.108).aspx (ASP.NET MVC 5).
            // Microsoft migration guide: https://learn.microsoft.com/en-us/aspnet/core/web-api/advanced/custom-formatters

            var httpContext = bindingContext.ActionContext.HttpContext;

            // The content type is matched by substring, so "application/json; charset=utf-8"
            // qualifies; the method must be exactly "POST".
            if (httpContext.Request.Method == "POST" && ((httpContext.Request.ContentType?.Contains("text/json") ?? false) || (httpContext.Request.ContentType?.Contains("application/json") ?? false)))
            {
                QueryString query = httpContext.Request.QueryString;
                // Any query string, even "?a=1", sends binding to the fallback providers instead.
                if (String.IsNullOrEmpty(query.Value))
                {
                    // The body stream can be read only once, so the first parameter parses it and
                    // every later parameter of the same request reuses the cached token.
                    if (!httpContext.Items.ContainsKey("BodyJToken"))
                    {
                        using (var reader = new StreamReader(httpContext.Request.Body, Encoding.UTF8))
                        {
                            var jsonData = await reader.ReadToEndAsync();
                            // In case a String was serialized
                            try
                            {
                                // Text that is not valid JSON, such as abc, is wrapped in quotes
                                // and parsed again, binding as the string "abc".
                                httpContext.Items["BodyJToken"] = NewtonsoftJsonJsonConvert.DeserializeObject<NewtonsoftJsonLinqJToken>(jsonData);
                            }
                            catch (Newtonsoft.Json.JsonReaderException)
                            {
                                httpContext.Items["BodyJToken"] = NewtonsoftJsonJsonConvert.DeserializeObject<NewtonsoftJsonLinqJToken>("\"" + jsonData + "\"");
                            }
                        }
                    }

                    NewtonsoftJsonLinqJToken token = (NewtonsoftJsonLinqJToken)httpContext.Items["BodyJToken"];

                    // An empty body parses to null, which binds null for the parameter.
                    if (token == null)
                    {
                        bindingContext.Result = ModelBindingResult.Success(null);
                    }
                    else
                    {
                        // With one parameter the whole token binds to it. The exception is an
                        // object with exactly one property named like the parameter (in any case),
                        // which binds that property's value: {"id":5} gives 5, while {"x":1,"y":2}
                        // binds whole.
                        if (bindingContext.ActionContext.ActionDescriptor.Parameters.Count == 1
                            && (!token.HasValues || token.First != token.Last || !string.Equals((token.First as NewtonsoftJsonLinqJProperty)?.Name, bindingContext.FieldName, StringComparison.OrdinalIgnoreCase)))
                        {
                            // The single-parameter case: the whole body converts to the
                            // parameter's type.
                            var value = ConvertToken(token, bindingContext.ModelType);

                            bindingContext.Result = ModelBindingResult.Success(value);
                        }
                        else
                        {
                            // With several parameters the body must be an object keyed by
                            // parameter names, matched in any case as ASP.NET Core's own binders
                            // match them. A missing name binds null.
                            var value = ConvertToken(((NewtonsoftJsonLinqJObject)token).GetValue(bindingContext.FieldName, StringComparison.OrdinalIgnoreCase), bindingContext.ModelType);

                            bindingContext.Result = ModelBindingResult.Success(value);
                        }
                    }
                    
                    // Binding from the body is final here; the fallback providers are not
                    // consulted even for a null result.
                    return;
                }
            }

            // The first provider that returns a binder handles the parameter and the loop stops;
            // if none does, the result stays unset.
            foreach (var provider in buinderProviders ?? [])
            {
                var modelBinder = provider.GetBinder(providerContext);
                if (modelBinder == null)
                {
                    continue;
                }

                await modelBinder.BindModelAsync(bindingContext);
                break;
            }
        }

        /// <summary>
        /// Returns null for a missing token and for JSON null or undefined; otherwise ToObject uses
        /// the shared serializer and any conversion error propagates.
        /// </summary>
        private static object ConvertToken(NewtonsoftJsonLinqJToken token, Type modelType)
        {
            // The model binding system does not distinguish between JSON null and missing fields. Treat both as null.
            // https://github.com/aspnet/Mvc/issues/3664
            if (token == null || token.Type == NewtonsoftJsonLinqJTokenType.Null || token.Type == NewtonsoftJsonLinqJTokenType.Undefined)
            {
                return null;
            }

            return token.ToObject(modelType, Serializer);
        }
    }

    /// <summary>
    /// Supplies PostJsonModelBinder for every parameter except form-bound ones.
    /// </summary>
    public class PostJsonModelBinderProvider : IModelBinderProvider
    {
        private readonly IModelBinderProvider[] providers;

        public PostJsonModelBinderProvider(IModelBinderProvider[] defaultProviders = null)
        {
            providers = defaultProviders;
        }

        /// <summary>
        /// Must be called while MVC options are configured, after the default providers are added,
        /// since only those present at this point become fallbacks.
        /// </summary>
        public static void Register(MvcOptions options)
        {
            if (options == null)
            {
                throw new ArgumentNullException(nameof(options));
            }

            // The snapshot is taken before the insert, so the new provider is not among its own
            // fallbacks and cannot recurse into itself.
            options.ModelBinderProviders.Insert(0, new PostJsonModelBinderProvider(options.ModelBinderProviders.ToArray()));
        }

        public IModelBinder GetBinder(ModelBinderProviderContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            // Returning null lets MVC ask the next provider in the list for form-bound parameters.
            if (context.BindingInfo?.BindingSource == BindingSource.Form)
            {
                return null;
            }

            // A new binder per parameter, carrying the context that the fallback providers later
            // receive.
            return new PostJsonModelBinder(this.providers, context);
        }
    }
}

/*
 * Shared base for the API proxies. Each call serializes its argument to JSON, POSTs it to api/
 * plus the route on a new HttpClient, and maps the response status to a result or an exception.
 * Post wraps PostNullable and rejects null results. Cancellable and WithTimeout take an expression
 * naming an interface method. They find the same-named public overload whose parameters end with
 * CancellationToken? and TimeSpan?, then call it with the expression's evaluated arguments and
 * those two values.
 */
using Microsoft.AspNetCore.Components;

using TalleRex.Core.WebDavPortal.Client.Helpers;
using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Shared.Exceptions;

using Newtonsoft.Json;

using System.Linq.Expressions;
using System.Reflection;
using System.Text;

namespace TalleRex.Core.WebDavPortal.Client.ApiProxies;

public abstract class ProxyBase<TController> : ICancellableProxy<TController>
{
	/// <summary>
	/// Ignoring reference loops lets cyclic object graphs serialize without throwing; the converter
	/// lets DataTable and DataSet arguments go into request bodies.
	/// </summary>
	private static JsonSerializerSettings JsonSettings = new()
	{
		ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
		Converters = [new DataTableJsonConverter()],
	}; 
	
	private readonly IHttpClientFactory _httpClientFactory;
	private readonly NavigationManager _navigationManager;

	protected ProxyBase(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
	{
		this._httpClientFactory = httpClientFactory;
		this._navigationManager = navigationManager;
	}

	protected async Task<T?> PostNullable<T>(
		string url, object arg,
		CancellationToken? cancellationToken = default,
		TimeSpan? timeout = default)
	{
		using var client = this._httpClientFactory.CreateClient();
		// Without a timeout the client waits up to 10 minutes, well above HttpClient's default of
		// 100 seconds.
		client.Timeout = timeout ?? TimeSpan.FromMinutes(10);
		// A null token becomes CancellationToken.None, so the request then ends only by reply or
		// timeout.
		var token = cancellationToken ?? default;
		using var content = new StringContent(
			JsonConvert.SerializeObject(arg, JsonSettings),
			Encoding.UTF8, "application/json");
		using var result = await client.PostAsync("api/" + url, content, token);
		
		switch (result.StatusCode)
		{
			case System.Net.HttpStatusCode.NoContent:
				return default;

			// Forbidden and 500 bodies are read as a serialized ApiException, and a body that
			// deserializes to null yields a default one.
			case System.Net.HttpStatusCode.Forbidden:
			case System.Net.HttpStatusCode.InternalServerError:
				var managedException =
					JsonConvert.DeserializeObject<ApiException>(
						await result.Content.ReadAsStringAsync(token))
					?? new();
				throw managedException;

			// Records the expired session and navigates to login before throwing, so the caller
			// still sees the call fail.
			case System.Net.HttpStatusCode.Unauthorized:
				ErrorHelper.SessionExpired();
				NavigationManagerHelper.GoToLogin(this._navigationManager);
				throw new UnauthorizedAccessException();

			case System.Net.HttpStatusCode.BadRequest:
				var validationException = JsonConvert.DeserializeObject<BadRequest>(await result.Content.ReadAsStringAsync(token)) ?? new();
				throw new BadRequestException(validationException);

			case System.Net.HttpStatusCode.NotFound:
				throw new ApiException($"api/{url}: 404 Not Found");

			case System.Net.HttpStatusCode.OK:
				result.EnsureSuccessStatusCode();
				var str = await result.Content.ReadAsStringAsync(token);
				// String results are returned raw without JSON parsing, so endpoints can reply
				// with plain text.
				if (typeof(T) == typeof(string))
				{
					return (T)(object)str;
				}
				// For the non-generic Post, T is object, so the body is parsed and then discarded.
				return JsonConvert.DeserializeObject<T>(str, [new DataTableJsonConverter()]);

			// Any other status, such as 502, throws an ApiException whose message is the raw body
			// text.
			default:
				throw new ApiException(
					await result.Content.ReadAsStringAsync(token));
		}
	}

	protected async Task<T> Post<T>(string url, object arg,
		CancellationToken? cancellationToken = default, TimeSpan? timeout = default)
	{
		var result = await PostNullable<T>(url, arg, cancellationToken, timeout);
		// Throws a plain Exception on a 204 reply or a body that deserializes to null, when T is a
		// reference or nullable type.
		return result ?? throw new("Result is null");
	}

	protected Task Post(string url, object arg,
		CancellationToken? cancellationToken = default, TimeSpan? timeout = default)
		=> PostNullable<object>(url, arg, cancellationToken, timeout);

	private TResult? CancellabeInternal<TResult>(MethodCallExpression body, CancellationToken? cancellationToken, TimeSpan? timeout = default)
	{
		try
		{
			var methodinfo = body.Method;
			// For GetCalendar(string) this builds [string, CancellationToken?, TimeSpan?], which
			// matches the three-parameter overload in AppointmentsProxy.
			var parameterTypes = (methodinfo.GetParameters().Select(o => o.ParameterType) ?? Enumerable.Empty<Type>())
				.Concat(new Type[] { typeof(CancellationToken?), typeof(TimeSpan?) })
				.ToArray();
			// GetType() returns the concrete proxy, so the lookup searches the derived class's
			// public methods.
			var method = this.GetType().GetMethod(methodinfo.Name, parameterTypes)!;
			// Each argument expression is compiled and run to get its current value, with Convert
			// boxing value types, and the returned Task is cast to TResult.
			return (TResult?)method.Invoke(this, body.Arguments
				.Select(arg => Expression
					.Lambda<Func<object>>(Expression.Convert(arg, typeof(object)))
					.Compile().Invoke())
				.Concat(new object?[] { cancellationToken, timeout })
				.ToArray());
		}
		catch (Exception e)
		{
			// Logs to standard error, then rethrows with the original stack.
			Console.Error.WriteLine(e);
			throw;
		}
	}

	public TResult? Cancellable<TResult>(Expression<Func<TController, TResult?>> expression,
		CancellationToken cancellationToken, TimeSpan? timeout = default)
	=> this.CancellabeInternal<TResult?>((MethodCallExpression)expression.Body, cancellationToken, timeout);

	public void Cancellable(Expression<Action<TController>> expression,
		CancellationToken cancellationToken, TimeSpan? timeout = default)
		=> this.CancellabeInternal<object>((MethodCallExpression)expression.Body, cancellationToken, timeout);

	public TResult? WithTimeout<TResult>(Expression<Func<TController, TResult>> expression, TimeSpan timeout)
	=> this.CancellabeInternal<TResult>((MethodCallExpression)expression.Body, default, timeout);

	public void WithTimeout(Expression<Action<TController>> expression, TimeSpan timeout)
		=> this.CancellabeInternal<object>((MethodCallExpression)expression.Body, default, timeout);
}

using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Components;
/// <summary>
/// Wrapper script class for inner workings of other scripts.
/// Used in Inner Components.
/// Usage:
/// @inherits InnerJS&lt;T$&gt;
/// </summary>
public class InnerJS<T> : IInnerJS<T>
{
    private readonly string _version;

    private static readonly string Version = typeof(IInnerJS<>).Assembly.GetName().Version!.ToString();

    private readonly IJSRuntime _js;

    /// <summary>
    /// Inner script reference for disposal.
    /// </summary>
    private IJSObjectReference? _script;

    /// <summary>
    /// Flag if disposed already.
    /// </summary>
    private bool _isDisposed;

    /// <summary>
    /// Create inner JS instance.
    /// </summary>
    public InnerJS(IJSRuntime js)
    {
        _js = js;

        _version = Version;
    }

    public event EventHandler<EventArgs>? Disposing;

    // dist/_compiled/razor.js
    // root/Scripts/path.to.razor.ts(js)
    protected virtual string PathFormat => "js/_compiled/{0}.js";

    private string GetScriptPath()
    {
        var projectName = typeof(T).Assembly.FullName?.Split(',').First();
        var typeName = (typeof(T).IsGenericType ? typeof(T).GetGenericTypeDefinition() : typeof(T))
            .FullName?.Split('`').FirstOrDefault()?.Substring((projectName?.Length ?? 0) + 1) // clean <PROJECT_NAME.> prefix
            .Replace(".", "/"); // bundle by <namespace>/<path> structure
        var assemblyName = ".";

        Console.WriteLine(typeof(T).Assembly.FullName);
        if (typeof(T).Assembly.FullName?.Contains("TalleRex.Core.WebPortal.Client.Main") ?? false)
        {
            // Skip
        }
        else if (typeof(T).Assembly.FullName?.Contains("TalleRex.Core.WebDavPortal.Client") ?? false)
        {
            // Skip
        }
        else
        {
            assemblyName = "./_content/" + typeof(T).Assembly?.FullName?.Split(',')?.First();
        }
        
        var src = string.Format(PathFormat, typeName);

        return $"{assemblyName}/{src}{(string.IsNullOrEmpty(_version) ? "" : $"?v={_version}")}";
    }

    /// <summary>
    /// Lazy script initialization.
    /// </summary>
    private async Task<IJSObjectReference> GetScript()
    {
        return _script ??= await _js.InvokeAsync<IJSObjectReference>("import", GetScriptPath());
    }

    /// <summary>
    /// Inner script runner.
    /// </summary>
    public async Task InnerInvokeVoidAsync(string identifier, params object[] args)
    {
        if (_isDisposed)
            return;

        await (await GetScript()).InvokeVoidAsync(identifier, args ?? []);
    }

    public async Task<TValue?> InnerInvokeAsync<TValue>(string identifier, params object[] args)
    {
        if (_isDisposed)
            return default;
        
        return await (await GetScript()).InvokeAsync<TValue>(identifier, args);
    }

    /// <summary>
    /// Dispose script.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        Disposing?.Invoke(this, EventArgs.Empty);

        _isDisposed = true;

        if (_script is not null)
            await _script.DisposeAsync();
    }
    
    /// <summary>
    /// Invokes a JavaScript function.
    /// </summary>
    /// <typeparam name="TValue">JSON-serializable return type.</typeparam>
    /// <param name="identifier">An identifier for the function to invoke. For example, the value <c>"someScope.someFunction"</c> will invoke the function <c>window.someScope.someFunction</c>.</param>
    /// <param name="args">JSON-serializable arguments.</param>
    /// <returns>An instance of <typeparamref name="TValue" /> obtained by JSON-deserializing the return value.</returns>
    public async ValueTask<TValue?> InvokeAsync<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors | DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.PublicProperties)] TValue>(string identifier, object?[]? args)
    {
        if (_isDisposed)
            return default;
        
        return await _js.InvokeAsync<TValue>(identifier, args);
    }
    
    /// <summary>
    /// Invokes a JavaScript function.
    /// </summary>
    /// <typeparam name="TValue">JSON-serializable return type.</typeparam>
    /// <param name="identifier">An identifier for the function to invoke. For example, the value <c>"someScope.someFunction"</c> will invoke the function <c>window.someScope.someFunction</c>.</param>
    /// <param name="cancellationToken">
    /// A cancellation token to signal the cancellation of the operation. Specifying this parameter
    /// will override any default cancellations such as due to timeouts
    /// (<see cref="P:Microsoft.AspNetCore.Components.WebAssembly.Services.WebAssemblyJSRuntime.DefaultAsyncTimeout" />) from being applied.
    /// </param>
    /// <param name="args">JSON-serializable arguments.</param>
    /// <returns>An instance of <typeparamref name="TValue" /> obtained by JSON-deserializing the return value.</returns>
    public async ValueTask<TValue?> InvokeAsync<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicConstructors | DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.PublicProperties)] TValue>(string identifier, CancellationToken cancellationToken, object?[]? args)
    {
        if (_isDisposed)
            return default;
        
        return await _js.InvokeAsync<TValue>(identifier, cancellationToken, args);
    }

    /// <summary>
    /// is InnerJS initialized
    /// </summary>
    public bool IsInitialized => _script is not null;
}

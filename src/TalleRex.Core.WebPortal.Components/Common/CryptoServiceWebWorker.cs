/*
 * Wraps a browser JavaScript module that encrypts and decrypts bytes with a password. The module
 * is imported lazily: each encrypt or decrypt call imports it first if no reference is held, so
 * calling InitializeAsync beforehand is optional. Encryption copies the whole stream into a byte
 * array before handing it to JavaScript. A JSException is rethrown as a general Exception that
 * keeps it as the inner exception, and a null result throws InvalidOperationException.
 */
using Microsoft.JSInterop;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using System.Threading.Tasks;
using System;

namespace TalleRex.Core.WebPortal.Components.Common;

/// <summary>
/// Provides auto-disposable and initializable methods for javascript functions
/// </summary>
public class CryptoServiceWebWorker : IAsyncDisposable
{
    private readonly IJSRuntime _jsRuntime;
    /// <summary>
    /// Null until the module is imported, and again after DisposeAsync.
    /// </summary>
    private IJSObjectReference _jsModule;

    public CryptoServiceWebWorker(IJSRuntime jsRuntime)
    {
        _jsRuntime = jsRuntime ?? throw new ArgumentNullException(nameof(jsRuntime));
    }

    public async Task InitializeAsync()
    {
        var module = await _jsRuntime.InvokeAsync<IJSObjectReference>("import", "./js/crypto-service.js");
        _jsModule = module;
    }

    public async Task<byte[]> EncryptStreamAsync(System.IO.Stream stream, string password)
    {
        if (_jsModule == null)
        {
            await InitializeAsync();
        }

        // Reached only when the import call returned null.
        if (_jsModule == null)
        {
            throw new InvalidOperationException("Failed to initialize crypto module.");
        }

        try
        {
            // Read stream into memory
            using var memStream = new System.IO.MemoryStream();
            // The whole stream is buffered in memory, read from its current position.
            await stream.CopyToAsync(memStream);

            // Convert to byte array for transfer to JavaScript
            byte[] fileData = memStream.ToArray();

            return await _jsModule.InvokeAsync<byte[]>("encryptData", fileData, password) ??
                throw new InvalidOperationException("Encryption returned null result.");
        }
        catch (JSException ex)
        {
            throw new Exception("Encryption error: " + ex.Message, ex);
        }
    }

    public async Task<byte[]> DecryptAsync(byte[] encryptedData, string password)
    {
        if (_jsModule == null)
        {
            await InitializeAsync();
        }

        if (_jsModule == null)
        {
            throw new InvalidOperationException("Failed to initialize crypto module.");
        }

        try
        {
            return await _jsModule.InvokeAsync<byte[]>("decryptData", encryptedData, password) ??
                throw new InvalidOperationException("Decryption returned null result.");

        }
        catch (JSException ex)
        {
            throw new Exception("Decryption error: " + ex.Message, ex);
        }
    }

    public async ValueTask DisposeAsync()
    {
        if (_jsModule != null)
        {
            await _jsModule.DisposeAsync();
            // Clearing the reference lets a later encrypt or decrypt call import the module again.
            _jsModule = null;
        }
    }
}

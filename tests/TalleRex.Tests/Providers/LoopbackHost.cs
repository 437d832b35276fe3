using System.Net;
using System.Net.Sockets;
using System.Text;

namespace TalleRex.Tests.Providers;

/// <summary>
/// A stand-in for a provider's host (Simple DNS Plus, Matomo, SmarterMail, SmarterStats): an
/// HttpListener on a free localhost port that records each request and answers it with the
/// reply the test gives.
/// </summary>
internal sealed class LoopbackHost : IDisposable
{
    public sealed record Request(string Method, string PathAndQuery, string Body, string? Authorization);

    private readonly HttpListener _listener = new();
    private readonly Func<Request, (int Status, string Body, string ContentType)> _reply;
    private readonly Task _loop;

    public List<Request> Requests { get; } = new();

    public string Url { get; }

    public LoopbackHost(Func<Request, (int Status, string Body, string ContentType)> reply)
    {
        _reply = reply;
        // A free port is probed, then bound; another test may take it in between, so a few tries are made.
        for (int attempt = 0; ; attempt++)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = $"http://localhost:{port}/";
            _listener.Prefixes.Clear();
            _listener.Prefixes.Add(Url);
            try { _listener.Start(); break; }
            catch (HttpListenerException) when (attempt < 5) { }
        }
        _loop = Task.Run(Serve);
    }

    private async Task Serve()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext ctx;
            try { ctx = await _listener.GetContextAsync(); }
            catch { return; }

            using var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8);
            var request = new Request(ctx.Request.HttpMethod, ctx.Request.Url!.PathAndQuery,
                await reader.ReadToEndAsync(), ctx.Request.Headers["Authorization"]);
            lock (Requests) Requests.Add(request);

            var (status, body, contentType) = _reply(request);
            var bytes = Encoding.UTF8.GetBytes(body);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = contentType;
            ctx.Response.ContentLength64 = bytes.Length;
            await ctx.Response.OutputStream.WriteAsync(bytes);
            ctx.Response.Close();
        }
    }

    public void Dispose()
    {
        _listener.Stop();
        _listener.Close();
    }
}

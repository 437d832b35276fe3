using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging.Abstractions;
using TalleRex.Core.WebDavPortal.Server.Middlewares;

namespace TalleRex.Tests.WebDavPortal;

/// <summary>The WebDavPortal server's middlewares on requests built here.</summary>
public class ServerMiddlewareTests : IDisposable
{
	private readonly string _webRoot = Directory.CreateTempSubdirectory("webdav-wwwroot").FullName;
	private readonly WebApplication _app;

	public ServerMiddlewareTests()
	{
		Directory.CreateDirectory(Path.Combine(_webRoot, "files", "docs"));
		File.WriteAllText(Path.Combine(_webRoot, "files", "docs", "readme.txt"), "hello");
		File.WriteAllText(Path.Combine(_webRoot, "secret.txt"), "no");
		_app = WebApplication.CreateBuilder(new WebApplicationOptions { WebRootPath = _webRoot }).Build();
	}

	public void Dispose()
	{
		((IDisposable)_app).Dispose();
		Directory.Delete(_webRoot, true);
	}

	private async Task<(HttpContext Context, bool NextRan)> SendAsync(string path, string method = "GET")
	{
		bool nextRan = false;
		var middleware = new FileTransferRequestMiddleware(_ => { nextRan = true; return Task.CompletedTask; }, NullLogger<FileTransferRequestMiddleware>.Instance);
		var context = new DefaultHttpContext { RequestServices = _app.Services };
		context.Request.Method = method;
		context.Request.Path = path;
		context.Response.Body = new MemoryStream();
		await middleware.Invoke(context);
		return (context, nextRan);
	}

	[Fact]
	public async Task FileTransfer_ServesAFileUnderWwwrootFiles()
	{
		var (context, nextRan) = await SendAsync("/files/docs/readme.txt");

		Assert.False(nextRan);
		Assert.Equal("text/plain", context.Response.ContentType);
		Assert.Equal("public, max-age=3600", context.Response.Headers.CacheControl.ToString());
		Assert.Equal("hello", Encoding.UTF8.GetString(((MemoryStream)context.Response.Body).ToArray()));
	}

	[Theory]
	[InlineData("/files/../secret.txt")]
	[InlineData("/files/docs//readme.txt")]
	[InlineData("/files/docs\\readme.txt")]
	public async Task FileTransfer_RefusesPathsThatLeaveOrBendTheFilesFolder(string path)
	{
		var (context, nextRan) = await SendAsync(path);

		Assert.False(nextRan);
		Assert.Equal(404, context.Response.StatusCode);
	}

	[Theory]
	[InlineData("/files/docs/missing.txt", "GET")]
	[InlineData("/files/docs/readme.txt", "POST")]
	[InlineData("/api/files", "GET")]
	public async Task FileTransfer_LeavesOtherRequestsToTheNextStep(string path, string method)
	{
		var (context, nextRan) = await SendAsync(path, method);

		Assert.True(nextRan);
		Assert.Equal(0, context.Response.Body.Length);
	}

	[Fact]
	public async Task RequestTimeout_WarnsOnlyPastTheThreshold()
	{
		var warnings = new List<string>();
		var context = new DefaultHttpContext();
		context.Request.Method = "POST";
		context.Request.Path = "/api/slow";

		await new MaximumRequestTimeoutMiddleware(_ => Task.Delay(30), warnings.Add, TimeSpan.FromMilliseconds(1)).Invoke(context);
		await new MaximumRequestTimeoutMiddleware(_ => Task.CompletedTask, warnings.Add, TimeSpan.FromMinutes(1)).Invoke(context);

		Assert.StartsWith("CynedexTimeout ", Assert.Single(warnings));
		Assert.Contains("(level0) POST /api/slow, status 200, request body unknown size bytes", warnings[0]);
	}

	[Theory]
	[InlineData(45, "(level1)")]
	[InlineData(61, "(level2)")]
	[InlineData(151, "(level3)")]
	public void RequestTimeout_MessageGradesTheTimeAndCleansThePath(int seconds, string level)
	{
		var context = new DefaultHttpContext();
		context.Request.Method = "GET";
		context.Request.Path = "/a\u0007" + new string('x', 300);

		string message = MaximumRequestTimeoutMiddleware.BuildMessage(context, TimeSpan.FromSeconds(seconds));

		Assert.Contains(level, message);
		Assert.Contains("GET /a?" + new string('x', 197) + "..., status", message);
	}
}

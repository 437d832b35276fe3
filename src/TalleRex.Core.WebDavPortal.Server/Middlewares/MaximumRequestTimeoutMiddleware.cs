/*
 * Times each request through the rest of the pipeline and writes a warning when it took longer
 * than a threshold, ten seconds unless the second constructor supplies a different threshold and
 * warning writer. The warning names a severity level, method, a cleaned path, response status and
 * request body size.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;

namespace TalleRex.Core.WebDavPortal.Server.Middlewares
{
	public class MaximumRequestTimeoutMiddleware
	{
		private readonly RequestDelegate _next;
		private readonly Action<string> _writeWarning;
		private readonly TimeSpan _threshold;

		private static readonly TimeSpan DefaultThreshold = TimeSpan.FromSeconds(10);

		/// <summary>
		/// Dependency injection uses this constructor, which sends warnings to the shared log with
		/// the default threshold.
		/// </summary>
		[ActivatorUtilitiesConstructor]
		public MaximumRequestTimeoutMiddleware(RequestDelegate next)
			: this(next, message => TalleRex.Base.Log.Log.WriteWarning(message), DefaultThreshold)
		{
		}

		public MaximumRequestTimeoutMiddleware(RequestDelegate next, Action<string> writeWarning, TimeSpan threshold)
		{
			_next = next;
			_writeWarning = writeWarning;
			_threshold = threshold;
		}

		public async Task Invoke(HttpContext context)
		{
			// Buffering lets later components read the request body more than once.
			context.Request.EnableBuffering();

			DateTime startTime = DateTime.UtcNow;

			await _next(context);

			TimeSpan spentTime = DateTime.UtcNow - startTime;

			// If the next delegate throws, this line is never reached and no warning is written
			// for that request.
			if (spentTime > _threshold)
			{
				_writeWarning(BuildMessage(context, spentTime));
			}
		}

		private static string SafePath(HttpContext context)
		{
			string path = context.Request.Path.Value ?? string.Empty;
			// Long paths are cut to 200 characters plus "...", keeping each log line bounded.
			if (path.Length > 200)
				path = path.Substring(0, 200) + "...";

			// Control characters become '?', so a path cannot break the log line apart.
			return new string(path.Select(c => char.IsControl(c) ? '?' : c).ToArray());
		}

		public static string BuildMessage(HttpContext context, TimeSpan spentTime)
		{
			// Each bound is strict: 45 s gives level1, exactly 60 s still gives level1, and 150.1
			// s gives level3.
			string level = spentTime > TimeSpan.FromSeconds(150) ? "level3"
				: spentTime > TimeSpan.FromSeconds(60) ? "level2"
				: spentTime > TimeSpan.FromSeconds(30) ? "level1"
				: "level0";

			return $"CynedexTimeout {spentTime.TotalSeconds:F1}s ({level}) {context.Request.Method} {SafePath(context)}, " +
				$"status {context.Response.StatusCode}, request body {context.Request.ContentLength?.ToString() ?? "unknown size"} bytes";
		}
	}
}

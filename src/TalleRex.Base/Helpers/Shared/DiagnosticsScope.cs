using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace TalleRex.Base.Helpers.Shared
{
    /// <summary>
    /// Traces the start and end of a method call with the time it took:
    /// <c>using var scope = DiagnosticsScope.Start();</c> writes START on entry and END with the
    /// elapsed milliseconds when the scope is disposed.
    /// </summary>
    public sealed class DiagnosticsScope : IDisposable
    {
        private readonly string _name;
        private readonly Stopwatch _stopwatch;
        private bool _disposed;

        private DiagnosticsScope(string name)
        {
            _name = name;
            _stopwatch = Stopwatch.StartNew();
            Log.Log.WriteStart(_name);
        }

        /// <summary>
        /// Opens a scope named after the calling member (or <paramref name="name"/>).
        /// </summary>
        public static DiagnosticsScope Start([CallerMemberName] string name = "") => new(name);

        public void Dispose()
        {
            if (_disposed)
                return;

            _disposed = true;
            _stopwatch.Stop();
            Log.Log.WriteEnd("{0} ({1} ms)", _name, _stopwatch.ElapsedMilliseconds);
        }
    }
}

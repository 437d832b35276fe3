using System.Diagnostics;
using TalleRex.Base.Log;

namespace TalleRex.Tests.Foundation;

/// <summary>040 LogTraceListener: forwards to the system log's listener; events arrive there as trace data.</summary>
public class LogTraceListenerTests
{
	[Fact]
	public void Events_ReachTheSystemListener_FormattedAsTraceData()
	{
		using var listener = new LogTraceListener("TalleRex");
		// The system's listener (event log or STDERR) is named after the source.
		Assert.Equal("TalleRex", listener.Listener.Name);

		var text = new StringWriter();
		listener.Listener = new TextWriterTraceListener(text);
		listener.TraceEvent(new TraceEventCache(), "app", TraceEventType.Warning, 7, "disk low");
		listener.WriteLine("done");
		listener.Listener.Flush();

		Assert.Equal("app Warning: 7 : disk low\ndone\n", text.ToString().Replace("\r", ""));
	}
}

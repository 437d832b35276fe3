using TalleRex.Base.Shell;

namespace TalleRex.Tests.Foundation;

/// <summary>040 shells: commands run as real local processes and their output is kept.</summary>
public class ShellTests
{
	[Fact]
	public void Execute_CapturesStdoutStderrAndExitCode()
	{
		var shell = new BashShell();

		Assert.Equal("hello\n", shell.Execute("echo", "hello").Replace("\r", ""));
		Assert.True(shell.Success);

		shell.Execute("bash", "-c \"echo out; echo err >&2; exit 3\"");
		Assert.Equal(3, shell.ExitCode);
		Assert.False(shell.Success);
		Assert.Equal("out", shell.Outputs.Trim());
		Assert.Equal("err", shell.Errors.Trim());
	}

	[Fact]
	public void Run_ThroughTheDefaultShell_RunsAScript()
	{
		var shell = Shell.Open();

		Assert.Equal("3", shell.Run("x=1\necho $((x + 2))").Trim());
		Assert.True(shell.Success);
	}
}

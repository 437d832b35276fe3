using TalleRex.Base.Installers.OSPackages;
using TalleRex.Base.Shell;

namespace TalleRex.Tests.Foundation;

/// <summary>040 Chocolatey installer: the choco command lines it builds and the output it reads.</summary>
public class PackageInstallerTests
{
	/// <summary>Records the commands and answers each with the output and exit code <see cref="Answer"/> gives.</summary>
	private class RecordingShell : IOSShell
	{
		public List<string> Commands { get; } = new();
		public Func<string, (string Output, int ExitCode)> Answer { get; set; } = _ => ("", 0);
		public Action<int> OnProgress { get; set; }
		public Action<string> OnOutput { get; set; }
		public Action<string> OnError { get; set; }
		public string Outputs { get; private set; }
		public string Errors => "";
		public string OutputsAndErrors => Outputs;
		public int ExitCode { get; private set; }
		public bool Success => ExitCode == 0;
		public IOSShell Open() => this;
		public string Run(string scriptcontent, string outputFile = null, bool append = false) => throw new NotSupportedException();

		public string Execute(string cmd, string args, string outputFile = null, bool append = false)
		{
			Commands.Add(cmd + " " + args);
			(Outputs, ExitCode) = Answer(args);
			return Outputs;
		}
	}

	[Fact]
	public void Install_BuildsOneCommandPerPackage_AndListsTheFailedOnes()
	{
		var shell = new RecordingShell { Answer = a => ("", a.Contains("nosuch") ? 1 : 0) };
		var git = new InstallerPackage { ProductId = "git", Version = "2.43.0", Options = new InstallOptions(new { log_file = "out.txt" }) };

		var result = new ChocolateyInstaller(shell).Install(git, "nosuch");

		Assert.Equal(new[]
		{
			"choco install git -y --version=\"2.43.0\" /log-file out.txt",
			"choco install nosuch -y"
		}, shell.Commands);
		Assert.False(result);
		Assert.Equal(1, result.ExitCode);
		Assert.Equal("nosuch", Assert.Single(result.FailedPackages).ProductId);
	}

	[Fact]
	public void Install_AddsMissingRequiredFeedsFirst()
	{
		var shell = new RecordingShell
		{
			Answer = a => a.StartsWith("source list")
				? ("chocolatey|https://community.chocolatey.org/api/v2/|False|||0|False|False|False\n", 0)
				: ("", 0)
		};
		var package = new InstallerPackage { ProductId = "tool" };
		package.RequiredFeeds.Add("https://community.chocolatey.org/api/v2/");
		package.RequiredFeeds.Add("https://feed.example.org/nuget");

		Assert.True(new ChocolateyInstaller(shell).Install(package));
		Assert.Equal(new[]
		{
			"choco source list --limit-output",
			"choco source add --name=\"feed.example.org\" --source=\"https://feed.example.org/nuget\"",
			"choco install tool -y"
		}, shell.Commands);
	}

	[Fact]
	public void LimitedOutput_IsReadAsIdAndVersion()
	{
		var shell = new RecordingShell
		{
			Answer = a => a.StartsWith("list")
				? ("Chocolatey v2.2.2\r\ngit|2.43.0\r\nchocolatey|2.2.2\r\n", 0)
				: ("7zip|23.1.0\n", 0)
		};
		var choco = new ChocolateyInstaller(shell);

		Assert.True(choco.IsInstalled("GIT", "chocolatey"));
		Assert.True(choco.IsInstalled(new InstallerPackage { ProductId = "git", Version = "2.43.0" }));
		Assert.False(choco.IsInstalled(new InstallerPackage { ProductId = "git", Version = "2.44.0" }));
		Assert.False(choco.IsInstalled("git", "nodejs"));

		var info = Assert.Single(choco.Info("7zip"));
		Assert.Equal(("7zip", "23.1.0"), (info.ProductId, info.Version));
		Assert.Equal("choco info 7zip --limit-output", shell.Commands.Last());
	}

	[Fact]
	public void Feeds_AreAddedAndRemovedByName_KeysByServer()
	{
		var shell = new RecordingShell();
		var choco = new ChocolateyInstaller(shell);

		var added = choco.AddFeeds(new UrlFeed { Title = "internal", Url = "https://pkgs.example.org/" },
			new FeedKey { Server = "https://pkgs.example.org/", Keys = "k1" });
		choco.RemoveFeeds("https://pkgs.example.org/");

		Assert.True(added.Success);
		Assert.Equal(new[]
		{
			"choco source add --name=\"internal\" --source=\"https://pkgs.example.org/\"",
			"choco apikey add --source=\"https://pkgs.example.org/\" --api-key=\"k1\"",
			"choco source remove --name=\"pkgs.example.org\""
		}, shell.Commands);
	}
}

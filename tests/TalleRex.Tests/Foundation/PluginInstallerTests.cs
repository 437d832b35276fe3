using System.IO.Compression;
using TalleRex.Base.Installers.Plugins;

namespace TalleRex.Tests.Foundation;

/// <summary>040 PluginInstaller: unpacks a plugin archive, refusing to overwrite files.</summary>
public class PluginInstallerTests
{
	[Fact]
	public void Install_UnpacksTheArchive_AndASecondInstallConflicts()
	{
		var dir = Directory.CreateTempSubdirectory().FullName;
		try
		{
			var zip = Path.Combine(dir, "plugin.zip");
			using (var archive = ZipFile.Open(zip, ZipArchiveMode.Create))
			{
				using var w = new StreamWriter(archive.CreateEntry("bin/plugin.txt").Open());
				w.Write("plugin");
			}
			var installer = new PluginInstaller(Path.Combine(dir, "app"));

			installer.Install(zip);
			Assert.Equal("plugin", File.ReadAllText(Path.Combine(dir, "app", "bin", "plugin.txt")));

			var conflict = Assert.Throws<InstallConflictException>(() => installer.Install(zip));
			Assert.Equal("bin/plugin.txt", Assert.Single(conflict.Conflicts).File);
		}
		finally
		{
			Directory.Delete(dir, true);
		}
	}
}

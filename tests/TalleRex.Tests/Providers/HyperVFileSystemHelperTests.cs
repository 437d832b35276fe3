using TalleRex.Base.Utilities;
using TalleRex.Core.Providers.Virtualization.HyperV.Helpers;

namespace TalleRex.Tests.Providers;

public class HyperVFileSystemHelperTests
{
#pragma warning disable CA1416 // a pure path rule, callable anywhere
    [Theory]
    [InlineData("HV01", @"C:\VMs\a.vhdx", @"\\HV01\C$\VMs\a.vhdx")]
    [InlineData("", @"C:\VMs\a.vhdx", @"C:\VMs\a.vhdx")]
    [InlineData("HV01", @"\\NAS\VMs\a.vhdx", @"\\NAS\VMs\a.vhdx")]
    public void Host_paths_become_admin_share_paths(string server, string path, string unc)
    {
        Assert.Equal(unc, FileSystemHelper.ConvertPathToUnc(server, path));
    }
#pragma warning restore CA1416

    [Fact]
    public void Delete_removes_a_folder_tree_with_read_only_files_and_ignores_missing_paths()
    {
        var root = Directory.CreateTempSubdirectory().FullName;
        var file = Path.Combine(root, "sub", "disk.vhdx");
        Directory.CreateDirectory(Path.GetDirectoryName(file)!);
        File.WriteAllText(file, "x");
        File.SetAttributes(file, FileAttributes.ReadOnly);

        FileUtils.DeleteFile(root);
        FileUtils.DeleteFile(root);

        Assert.False(Directory.Exists(root));
    }
}

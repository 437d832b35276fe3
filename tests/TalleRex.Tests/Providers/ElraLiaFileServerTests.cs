using TalleRex.Base.Utilities;
using TalleRex.Core.Providers.HostedSolution.ElraLia;
using TalleRex.Providers.Base.OS;
using Xunit;

namespace TalleRex.Tests.Providers;

#pragma warning disable CA1416 // the provider is marked Windows-only; these tests touch no ACL, runspace or AD

public class ElraLiaFileServerTests : IDisposable
{
    private readonly string root = Directory.CreateTempSubdirectory("elralia").FullName;

    public void Dispose() => Directory.Delete(root, true);

    /// <summary>Opens the provider's path mapping to the tests.</summary>
    private sealed class Paths : ElraLia2012
    {
        public string Map(string server, string path)
        {
            RemoteServer = server;
            return GetServerPath(path);
        }
    }

    [Fact]
    public void LocalPathOnRemoteServer_GoesToItsAdministrativeShare()
    {
        var paths = new Paths();

        Assert.Equal(@"\\fs1\D$\Homes\alice", paths.Map("fs1", @"d:\Homes\alice"));
        Assert.Equal(@"\\fs2\data$\alice", paths.Map("fs1", @"\\fs2\data$\alice"));
        Assert.Equal(@"d:\Homes", paths.Map(null, @"d:\Homes"));
    }

    [Fact]
    public void GetFolderFilesCount_CountsFilesAtAnyDepth_AndZeroForMissingFolder()
    {
        Directory.CreateDirectory(Path.Combine(root, "a", "b"));
        File.WriteAllText(Path.Combine(root, "one.txt"), "1");
        File.WriteAllText(Path.Combine(root, "a", "b", "two.txt"), "2");
        var provider = new ElraLia2012();

        Assert.Equal(2, provider.GetFolderFilesCount(null, root));
        Assert.Equal(0, provider.GetFolderFilesCount(null, Path.Combine(root, "missing")));
    }

    [Fact]
    public void FindErrorsInFolder_ReportsOnlyPathsOverTheLimit()
    {
        var deep = Directory.CreateDirectory(Path.Combine(root, "short", new string('x', 40))).FullName;
        File.WriteAllText(Path.Combine(deep, "file.txt"), "");

        var errors = new ElraLia2012().FindErrorsInFolder(new CloudFilesReportItem { FullPath = root },
            Path.Combine(root, "short").Length + 10);

        Assert.Equal(new[] { deep, Path.Combine(deep, "file.txt") }, errors.Select(e => e.FullPath).Order());
        Assert.All(errors, e => Assert.Contains("over the limit", e.Error));
    }

    [Fact]
    public void Search_MatchesNamePart_IgnoringCase_AndGoesDownOnlyWhenRecursive()
    {
        Directory.CreateDirectory(Path.Combine(root, "sub"));
        File.WriteAllText(Path.Combine(root, "Report-2024.docx"), "");
        File.WriteAllText(Path.Combine(root, "sub", "old-report.docx"), "");
        File.WriteAllText(Path.Combine(root, "notes.txt"), "");
        var provider = new ElraLia2012();

        Assert.Equal(new[] { "Report-2024.docx" }, provider.Search("REPORT", new[] { root }, null, false).Select(f => f.Name));
        Assert.Equal(2, provider.Search("report", new[] { root }, null, true).Length);
    }

    [Fact]
    public void GetFileBinaryChunk_LastChunkIsShort_AndPastTheEndIsEmpty()
    {
        var file = Path.Combine(root, "data.bin");
        FileUtils.UpdateFileBinaryContent(file, new byte[] { 1, 2, 3, 4, 5 });

        Assert.Equal(new byte[] { 4, 5 }, new ElraLia2012().GetFileBinaryChunk(null, file, 3, 10));
        Assert.Empty(FileUtils.GetFileBinaryChunk(file, 5, 10));
    }

    [Fact]
    public void UserFlags_ReadAndWriteGiveModify_NoneGivesNoRule()
    {
        Assert.Equal(TalleRex.Providers.Base.Common.NTFSPermission.Modify,
            Windows2012.GetNtfsPermission(new UserPermission { Read = true, Write = true }));
        Assert.Null(Windows2012.GetNtfsPermission(new UserPermission()));
    }

    [Fact]
    public void AccountMatches_WithOrWithoutDomain_ButNotAnotherDomain()
    {
        Assert.True(SecurityUtils.IsAccount(@"CONTOSO\alice", "ALICE"));
        Assert.False(SecurityUtils.IsAccount(@"CONTOSO\alice", @"FABRIKAM\alice"));
    }
}

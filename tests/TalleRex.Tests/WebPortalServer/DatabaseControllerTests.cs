using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Server.Controllers.Database;
using TalleRex.Providers.Base.Database;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// A database's users are those of its group that it lists, flagged when a password is stored; a
/// backup is downloaded chunk by chunk until a short chunk ends it.
/// </summary>
public class DatabaseControllerTests
{
	[Fact]
	public async Task A_database_lists_only_its_own_users_and_a_backup_is_read_until_a_short_chunk()
	{
		const int chunk = 5_000_000;
		var fakes = new OrganizationServiceFakes()
			.On("GetSqlDatabase", new SqlDatabase { GroupName = "MsSQL2022", Users = ["ann", "bob"] })
			.On("GetSqlUsers", new List<SqlUser> { new() { Name = "ann", Password = "pw" }, new() { Name = "cy" }, new() { Name = "bob" } });
		var offsets = new List<int>();
		fakes.Table["GetSqlBackupBinaryChunk"] = args => { offsets.Add((int)args[2]); Assert.Equal("/tmp/backups/db.bak", args[1]); return new byte[offsets.Count < 3 ? chunk : 10]; };
		var controller = new DatabaseController(fakes.Provider, null!, null!);

		// The users are asked of the database's own group and narrowed to the database's.
		var users = await controller.GetSqlUsersByDatabaseId(1, 2);
		Assert.Equal("MsSQL2022", fakes.ArgsOf("GetSqlUsers")[1]);
		Assert.Equal([("ann", true), ("bob", false)], users.Select(u => (u.Name, u.UseExistingPassword)));

		// Full chunks go on to the next offset; the short one is the last; the name is the file's. The
		// path comes as the page escapes it and routing leaves it (its slashes %2F).
		var download = Assert.IsType<FileStreamResult>(await controller.DownloadBackup(2, Uri.EscapeDataString("/tmp/backups/db.bak")));
		Assert.Equal([0, chunk, 2 * chunk], offsets);
		Assert.Equal(2L * chunk + 10, download.FileStream.Length);
		Assert.Equal("db.bak", download.FileDownloadName);
	}
}

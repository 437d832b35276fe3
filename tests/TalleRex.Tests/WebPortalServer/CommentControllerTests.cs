using System.Data;
using TalleRex.Core.WebPortal.Dto.Shared.Comment;
using TalleRex.Core.WebPortal.Server.Controllers.Shared.Comment;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Comments: the item type goes to the Enterprise Server as its name in upper case, the severity as its
/// number, and each row of the answer's first table becomes one comment.
/// </summary>
public class CommentControllerTests
{
	[Fact]
	public async Task Comments_are_read_from_the_rows_and_sent_with_the_upper_case_item_type()
	{
		var table = new DataTable();
		table.Columns.Add("CommentID", typeof(int));
		table.Columns.Add("CommentText", typeof(string));
		table.Columns.Add("CreatedDate", typeof(DateTime));
		table.Columns.Add("UserID", typeof(int));
		table.Columns.Add("Username", typeof(string));
		table.Rows.Add(4, "first", new DateTime(2026, 3, 9), 7, "alice");
		table.Rows.Add(9, "second", new DateTime(2026, 3, 10), 8, "bob");
		var data = new DataSet();
		data.Tables.Add(table);
		var fakes = new OrganizationServiceFakes().On("GetComments", data);
		var controller = new CommentController(fakes.Provider, null!, null!);

		var comments = await controller.GetComments(7, CommentItemType.SpaceStatistics, 12);

		Assert.Equal([7, "SPACESTATISTICS", 12], fakes.ArgsOf("GetComments"));
		Assert.Equal([4, 9], comments.Select(c => c.CommentID));
		Assert.Equal(("second", new DateTime(2026, 3, 10), 8, "bob"), (comments[1].CommentText, comments[1].CreatedDate, comments[1].UserID, comments[1].Username));

		await controller.AddComment(CommentItemType.SpaceStatistics, 12, "text", CommentSeverityId.Note);
		Assert.Equal(["SPACESTATISTICS", 12, "text", 0], fakes.ArgsOf("AddComment"));
	}
}

using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Documentation.Notes;

namespace TalleRex.Tests.Components;

/// <summary>The documentation notes list names its columns' title, sort field, class, alignment and width unit otherwise.</summary>
public class SimpleColumnTests : BunitContext
{
	[Fact]
	public void A_notes_list_column_takes_its_header_order_by_class_and_width_unit()
	{
		Services.AddLocalization();
		var cut = Render<SimpleColumn<DocNoteRow>>(p => p
			.Add(x => x.OrderBy, x => x.Note)
			.Add(x => x.OrderByAsDefault, true)
			.Add(x => x.Grow, true)
			.Add(x => x.SortIndex, 100)
			.Add(x => x.Header, "Tags")
			.Add(x => x.HeaderAlign, ColumnAlign.Center)
			.Add(x => x.CssClass, "note-description-column")
			.Add(x => x.WidthSize, SizeUnit.Rem)
			.Add(x => x.Width, 15));

		var th = cut.Find("th");
		Assert.Equal("Tags", th.TextContent);
		Assert.Contains("note-description-column", th.ClassName);
		Assert.Contains("15rem", th.GetAttribute("style"));
		Assert.Contains("text-center", th.ClassName);
		Assert.Equal("Note", ((System.Linq.Expressions.MemberExpression)cut.Instance.For!.Body).Member.Name);
	}
}

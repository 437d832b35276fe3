using System.Linq.Expressions;
using Bunit;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Components.SimpleTable;

namespace TalleRex.Tests.Components;

/// <summary>The table component (SimpleTable) loading its rows.</summary>
public class SimpleTableTests
{
	public class LoadRow
	{
		public string Name { get; set; } = "";
	}

	[Fact]
	public async Task A_table_loads_its_rows_while_another_table_of_the_same_row_type_is_still_loading()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var slow = new TaskCompletionSource<SimpleTablePagedData<LoadRow>>();
		try
		{
			context.Render<SimpleTable<LoadRow>>(p => p
				.Add(x => x.ShowInPanel, false)
				.Add(x => x.PagedData, _ => slow.Task));
			var table = context.Render<SimpleTable<LoadRow>>(p => p
				.Add(x => x.ShowInPanel, false)
				.Add(x => x.PagedData, _ => Task.FromResult(new SimpleTablePagedData<LoadRow> { Total = 1, Data = [new() { Name = "ann" }] }))
				.Add(x => x.Columns, b =>
				{
					b.OpenComponent<SimpleColumn<LoadRow>>(0);
					b.AddAttribute(1, nameof(SimpleColumn<LoadRow>.For), (Expression<Func<LoadRow, object>>)(r => r.Name));
					b.CloseComponent();
				}));

			table.WaitForAssertion(() => Assert.Contains("ann", table.Markup), TimeSpan.FromSeconds(5));
		}
		finally
		{
			slow.SetResult(new SimpleTablePagedData<LoadRow>());
		}
	}
}

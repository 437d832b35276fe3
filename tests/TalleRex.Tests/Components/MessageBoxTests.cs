using Bunit;
using TalleRex.Core.WebPortal.Components.FormControls.MessageBox;

namespace TalleRex.Tests.Components;

/// <summary>The message box: the text it shows for an error without a message.</summary>
public class MessageBoxTests : BunitContext
{
	[Fact]
	public async Task ErrorWithOnlyException_ShowsFailureText_NotCompletion()
	{
		var cut = Render<MessageBox>();

		await cut.InvokeAsync(() => cut.Instance.ShowErrorMessage(null, new Exception("Disk is full")));

		var text = cut.Find(".cynedex-msgbox__item--danger .cynedex-msgbox__text").TextContent;
		Assert.Equal("The request has failed.", text);
		Assert.DoesNotContain("The request has been completed.", cut.Markup);
		Assert.Contains("Disk is full", cut.Find(".cynedex-msgbox__body").TextContent);
	}
}

using TalleRex.Core.WebPortal.Client.Pages.Settings.MailTemplates;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Mail templates (part 016): the text a template editor sends has its style '#' escaped and its ad:templates closed.</summary>
public class MailTemplateTextTests
{
	[Fact]
	public void StyleHashesAreDoubledAndRestoredButOtherHashesStay()
	{
		const string html = "<p style=\"color:#fff\">#Name#</p>";

		var escaped = html.AddDoubleSSInStyle();

		Assert.Equal("<p style=\"color:##fff\">#Name#</p>", escaped);
		Assert.Equal(html, escaped.RemoveDoubleSSInStyle());
	}

	[Fact]
	public void ASelfClosingAdTemplateTagGetsAClosingTag()
	{
		var text = "<ad:template name=\"row\">x</ad:template><ad:row id=\"1\"/>".FixAdTemplate();

		Assert.EndsWith("<ad:row id=\"1\"></ad:row>", text);
	}
}

using System.Globalization;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.DataTable.Models;
using TalleRex.Core.WebPortal.Components.FilesUpload;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.HtmlSanitizers;

namespace TalleRex.Tests.Components;

/// <summary>Helpers that the components rest on: sanitizers, enum texts, file sizes.</summary>
public class HelperTests
{
	[Fact]
	public void MailTemplateSanitizer_KeepsAdMarkersAndPlaceholders_DropsScript()
	{
		var html = "<div>{{ad:top}}<p>Hello</p>{{/ad:top}}<span> #User.Name# </span><script>alert(1)</script></div>";

		var clean = new MailTemplateSanitizer().Sanitize(html);

		Assert.Contains("{{ad:top}}", clean);
		Assert.Contains("{{/ad:top}}", clean);
		Assert.Contains("#User.Name#", clean);
		Assert.DoesNotContain("script", clean);
	}

	[Fact]
	public void TrySanitize_TellsWhetherAnythingWasRemoved()
	{
		var sanitizer = new DefaultHtmlSanitizer();

		Assert.False(sanitizer.TrySanitize("<p class=\"x\">ok</p>", out _));
		Assert.True(sanitizer.TrySanitize("<p onclick=\"steal()\">ok</p>", out var cleaned));
		Assert.Equal("<p>ok</p>", cleaned);
	}

	[Fact]
	public void GetText_NeedsTextAttribute()
	{
		Assert.Equal("btn-outline-secondary", ButtonStyle.OutlineSecondary.GetText());
		Assert.Throws<InvalidOperationException>(() => ButtonType.Submit.GetText());
	}

	[Fact]
	public void ConvertToString_EncodesTextAndAttributeValues()
	{
		var builder = new RenderTreeBuilder();
		builder.OpenElement(0, "span");
		builder.AddAttribute(1, "title", "O'Brien");
		builder.AddContent(2, "Fish & Chips");
		builder.CloseElement();

		Assert.Equal("<span title='O&#39;Brien'>Fish &amp; Chips</span>", builder.ConvertToString().Content);
	}

	[Fact]
	public void FormatFileSize_UsesLargestUnitUpToGigabytes()
	{
		var culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		try
		{
			Assert.Equal("1.5 KB", FilePresentationHelper.FormatFileSize(1536));
			Assert.Equal("5120 GB", FilePresentationHelper.FormatFileSize(5L * 1024 * 1024 * 1024 * 1024));
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
	}

	private sealed class PlainModel { public string Name { get; set; } = ""; }

	[Fact]
	public void EditorDisplayName_OfAModelWithoutResources_IsThePropertyName()
	{
		var model = new PlainModel();
		System.Linq.Expressions.Expression<Func<string>> @for = () => model.Name;

		Assert.Equal("Name", TalleRex.Core.WebPortal.Components.FormGroups.EditorHelper.GetDisplayName(@for));
	}
}

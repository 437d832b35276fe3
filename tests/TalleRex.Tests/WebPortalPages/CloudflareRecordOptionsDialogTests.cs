using System.Text.Json.Nodes;
using Bunit;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared.Dns;
using TalleRex.Core.WebPortal.Dto.Domain;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The DNS record's Cloudflare options dialog (053): a DS record's content fills the fields in the record's own
/// order (key tag, algorithm, digest type, digest), and the save writes them under Cloudflare.Data while keeping the other
/// Cloudflare settings already stored in the record text.</summary>
public class CloudflareRecordOptionsDialogTests
{
	[Fact]
	public async Task DsContentFillsTheFields_AndTheSaveKeepsTheOtherCloudflareSettings()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		string? saved = null;

		var cut = context.Render<CloudflareRecordOptionsDialog>(p => p
			.Add(x => x.RecordType, DnsRecordType.DS)
			.Add(x => x.RecordText, """{"Cloudflare":{"Proxied":true}}""")
			.Add(x => x.RecordData, " 12345 13 2 ABCD EF ")
			.Add(x => x.RecordTextChanged, (string text) => saved = text));
		await cut.InvokeAsync(() => cut.Instance.OpenAsync());

		// The dialog lists Algorithm, Digest Type and Key Tag in that order.
		var numbers = cut.FindAll("input").Select(i => i.GetAttribute("value")).Where(v => !string.IsNullOrEmpty(v)).ToList();
		Assert.Equal(["13", "2", "12345"], numbers);
		Assert.Contains("ABCD EF", cut.Find("textarea").GetAttribute("value") ?? cut.Find("textarea").TextContent);

		cut.FindAll("button").Single(b => b.TextContent.Trim() == "Save").Click();

		cut.WaitForAssertion(() => Assert.NotNull(saved));
		var root = JsonNode.Parse(saved!)!;
		Assert.True(root["Cloudflare"]!["Proxied"]!.GetValue<bool>());
		var data = root["Cloudflare"]!["Data"]!;
		Assert.Equal(12345, data["key_tag"]!.GetValue<int>());
		Assert.Equal(13, data["algorithm"]!.GetValue<int>());
		Assert.Equal(2, data["digest_type"]!.GetValue<int>());
		Assert.Equal("ABCD EF", data["digest"]!.GetValue<string>());
	}

	[Fact]
	public async Task CertContent_IsReadAsTypeKeyTagAlgorithm_AndSavedSo()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		string? saved = null;

		var cut = context.Render<CloudflareRecordOptionsDialog>(p => p
			.Add(x => x.RecordType, DnsRecordType.CERT)
			.Add(x => x.RecordData, "1 12345 8 MIIB")
			.Add(x => x.RecordTextChanged, (string text) => saved = text));
		await cut.InvokeAsync(() => cut.Instance.OpenAsync());

		cut.FindAll("button").Single(b => b.TextContent.Trim() == "Save").Click();

		cut.WaitForAssertion(() => Assert.NotNull(saved));
		var data = JsonNode.Parse(saved!)!["Cloudflare"]!["Data"]!;
		Assert.Equal(1, data["type"]!.GetValue<int>());
		Assert.Equal(12345, data["key_tag"]!.GetValue<int>());
		Assert.Equal(8, data["algorithm"]!.GetValue<int>());
		Assert.Equal("MIIB", data["certificate"]!.GetValue<string>());
	}
}

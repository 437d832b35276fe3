using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared.Server;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Domain;
using TalleRex.Core.WebPortal.Dto.Server;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>A server's global DNS records (053, on the server and service pages): editing a row opens the record
/// editor with the fields of its type, and saving an existing record updates it and reloads the list.</summary>
public class GlobalDnsRecordsTests
{
	[Fact]
	public async Task EditingAnMxRecord_ShowsItsPriority_AndSavesByUpdate()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var record = new GlobalDnsRecordUi { RecordId = 5, RecordName = "mail", RecordType = DnsRecordType.MX, MxPriority = 10, RecordData = "mx.test", ServerId = 3 };
		var (controller, fake) = ControllerFake.Create<IServerController>((name, _) => name switch
		{
			nameof(IServerController.GetGlobalDnsRecordsByServerId) => Task.FromResult(new[] { record }),
			nameof(IServerController.UpdateDnsRecord) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(controller);

		var cut = context.Render<GlobalDNSRecords>(ps => ps.Add(x => x.ServerId, 3).Add(x => x.OpenInModal, false));
		cut.WaitForAssertion(() => Assert.Contains("mail", cut.Markup));
		cut.FindAll("a").First(a => a.InnerHtml.Contains("fa-pen")).Click();

		cut.WaitForAssertion(() => cut.Find("form"));
		Assert.All(cut.FindComponents<AddEditDnsRecord>(), editor => Assert.Single(editor.FindComponents<NumberInput<int>>()));
		Assert.Empty(cut.FindComponents<SelectIPAddress>());
		cut.Find("form").Submit();

		cut.WaitForAssertion(() => Assert.Empty(cut.FindAll("form")));
		Assert.True(fake.Calls.Count(c => c.Name == nameof(IServerController.GetGlobalDnsRecordsByServerId)) > 1);
		Assert.Same(record, Assert.Single(fake.Calls, c => c.Name == nameof(IServerController.UpdateDnsRecord)).Args[0]);
		Assert.DoesNotContain(fake.Calls, c => c.Name == nameof(IServerController.AddDnsRecord));
	}
}

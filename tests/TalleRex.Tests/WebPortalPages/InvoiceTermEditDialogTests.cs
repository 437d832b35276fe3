using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Ecommerce.InvoiceTermsPolicy;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Ecommerce;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Invoice terms policy (016), the edit dialog: an opened term is saved as an update of that term and the
/// caller is told, while a dialog opened with no term adds a new one, and a refused add shows its error, no success,
/// and does not tell the caller of a save.</summary>
public class InvoiceTermEditDialogTests
{
	[Fact]
	public async Task AnOpenedTermIsUpdated_ANewOneIsAdded_AndARefusedAddIsNoSuccess()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (ecommerce, fake) = ControllerFake.Create<IEcommerceController>((name, _) => name switch
		{
			nameof(IEcommerceController.UpdateInvoiceTerm) => Task.CompletedTask,
			nameof(IEcommerceController.AddInvoiceTerm) => Task.FromException(new InvalidOperationException("refused")),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(ecommerce);
		int saves = 0;
		var cut = context.Render<EditModalDialog>(p => p.Add(x => x.OnSaveSuccess, EventCallback.Factory.Create(this, () => saves++)));
		// The dialog renders its form itself when it is opened.
		async Task Open(InvoiceTermUi? term) => await cut.InvokeAsync(() => cut.Instance.OpenDialog(term!));

		await Open(new InvoiceTermUi { TermId = 4, TermName = "Net 30", TermDays = 30 });
		cut.Find("form").Submit();
		var update = Assert.Single(fake.Calls, c => c.Name == nameof(IEcommerceController.UpdateInvoiceTerm));
		Assert.Equal(4, ((InvoiceTermUi)update.Args[0]!).TermId);
		Assert.Equal(1, saves);

		await Open(null);
		cut.Find("input").Change("Net 60");
		int toastsBefore = context.JSInterop.Invocations.Count(i => i.Identifier == "showToast");
		cut.Find("form").Submit();

		var add = Assert.Single(fake.Calls, c => c.Name == nameof(IEcommerceController.AddInvoiceTerm));
		Assert.Equal(("Net 60", 0), (((InvoiceTermUi)add.Args[0]!).TermName, ((InvoiceTermUi)add.Args[0]!).TermId));
		var toasts = context.JSInterop.Invocations.Where(i => i.Identifier == "showToast").Skip(toastsBefore).Select(i => i.Arguments[0]).ToList();
		Assert.Contains("error", toasts);
		Assert.DoesNotContain("success", toasts);
		Assert.Equal(1, saves);
	}

	[Fact]
	public async Task AnEditLeftUnsaved_LeavesTheListedTermAsItWas()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (ecommerce, _) = ControllerFake.Create<IEcommerceController>((name, _) => throw new InvalidOperationException(name));
		context.Services.AddSingleton(ecommerce);
		var cut = context.Render<EditModalDialog>();
		var term = new InvoiceTermUi { TermId = 4, TermName = "Net 30", TermDays = 30 };

		await cut.InvokeAsync(() => cut.Instance.OpenDialog(term));
		cut.Find("input").Change("Net 45");

		Assert.Equal("Net 45", cut.Find("input").GetAttribute("value"));
		Assert.Equal("Net 30", term.TermName);
	}
}

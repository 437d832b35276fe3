using Bunit;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Shared.Exceptions;

namespace TalleRex.Tests.WebPortalClient;

/// <summary>ErrorHelper (053): the toast a failed call shows, chosen by the kind of failure: one toast per server
/// error (warnings as warnings, long texts cut), field errors listed by name, and nothing for a cancelled request.</summary>
public class ErrorHelperTests
{
	[Fact]
	public async Task ServerErrors_EachGetTheirOwnToast_WarningsAsWarnings()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		var error = new ApiException(
			new ApiError { Message = "Quota nearly used", Severity = ApiErrorSeverity.Warning },
			new ApiError { Message = new string('x', 600), Caption = "Mailbox" }) { RefId = "42" };

		await context.JSInterop.JSRuntime.ToastError(error, "Save");

		var toasts = context.JSInterop.Invocations.Where(i => i.Identifier == "showToast").ToList();
		Assert.Equal(["warning", "error"], toasts.Select(t => t.Arguments[0]));
		Assert.StartsWith("Quota nearly used<br/>", (string)toasts[0].Arguments[1]!);
		Assert.Equal("Save", toasts[0].Arguments[2]);
		Assert.StartsWith(new string('x', 450) + " ...<br/>", (string)toasts[1].Arguments[1]!);
		Assert.Equal("Mailbox", toasts[1].Arguments[2]);
	}

	[Fact]
	public async Task FieldErrors_NameEachFieldWithItsMessages_AndACancelShowsNothing()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		var badRequest = new BadRequestException(new BadRequest
		{
			Title = "Invalid user",
			Errors = new() { ["Email"] = ["Email is required", "Email is too short"] },
		});

		await context.JSInterop.JSRuntime.ToastError(new OperationCanceledException());
		await context.JSInterop.JSRuntime.ToastError(badRequest);

		var toast = Assert.Single(context.JSInterop.Invocations, i => i.Identifier == "showToast");
		Assert.Equal("error", toast.Arguments[0]);
		Assert.Equal("Email: Email is required; Email is too short", toast.Arguments[1]);
		Assert.Equal("Invalid user", toast.Arguments[2]);
	}
}

using System.Reflection;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Organization shared pages (part 065): the user-property picker offers a separate text box for new values
/// only in TextBox mode.</summary>
public class InputUserADPropertyTests : BunitContext
{
	public InputUserADPropertyTests()
	{
		JSInterop.Mode = JSRuntimeMode.Loose;
		Services.AddLocalization();
		Services.AddSingleton(new TalleRex.Core.WebPortal.Components.CommonJS(JSInterop.JSRuntime));
		Services.AddSingleton(DispatchProxy.Create<IOrganizationSharedController, DirectoryValues>());
	}

	private IRenderedComponent<InputUserADProperty> RenderPicker(NewItemMode mode) =>
		Render<InputUserADProperty>(p => p
			.Add(x => x.PropertyName, "department")
			.Add(x => x.OrgItemId, 1)
			.Add(x => x.AddNewValuesAllow, true)
			.Add(x => x.NewItemMode, mode));

	[Fact]
	public void TextBoxModeOffersATextBoxForANewValue()
	{
		var cut = RenderPicker(NewItemMode.TextBox);

		Assert.Single(cut.FindAll("input.form-control[type=Text]"));
	}

	[Fact]
	public void Select2ModeShowsNoSeparateTextBox()
	{
		var cut = RenderPicker(NewItemMode.Select2);

		Assert.Empty(cut.FindAll("input.form-control[type=Text]"));
	}

	/// <summary>The directory knows "IT"; user roles add "HR".</summary>
	public class DirectoryValues : DispatchProxy
	{
		protected override object? Invoke(MethodInfo? targetMethod, object?[]? args) => targetMethod?.Name switch
		{
			nameof(IOrganizationSharedController.GetUserADPropertyValues) => Task.FromResult(new[] { "IT" }),
			nameof(IOrganizationSharedController.GetDepartmentsFromUserRoles) => Task.FromResult(new[] { "HR" }),
			_ => throw new InvalidOperationException(targetMethod?.Name)
		};
	}
}

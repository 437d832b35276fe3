using Bunit;
using FluentValidation;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.NotificationGroups;
using TalleRex.Core.WebPortal.Validators.Users;
using EditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Tests.Components;

/// <summary>The portal's EditForm checks the model with its registered FluentValidation validator.</summary>
public class EditFormTests : BunitContext
{
	[Fact]
	public void Submit_WithInvalidModel_ShowsTheValidatorsMessage_AndDoesNotSubmit()
	{
		Services.AddScoped<IValidator<NotificationGroupUi>, NotificationGroupValidator>();
		var model = new NotificationGroupUi { Name = "" };
		var submitted = 0;
		var cut = Render<EditForm>(p => p
			.Add(x => x.Model, model)
			.Add(x => x.OnValidSubmit, (EditContext _) => submitted++)
			.Add(x => x.ChildContent, (RenderFragment<EditContext>)(_ => b =>
			{
				b.OpenComponent<CustomValidationMessage<string>>(0);
				b.AddComponentParameter(1, "For", (System.Linq.Expressions.Expression<Func<string>>)(() => model.Name));
				b.CloseComponent();
			})));

		cut.Find("form").Submit();

		Assert.Equal(0, submitted);
		Assert.Contains("Name", cut.Find(".validation-message").TextContent);
	}

	[Fact]
	public void NumberInput_ReadsACommaAsTheDecimalPoint()
	{
		decimal value = 0;
		var cut = Render<NumberInput<decimal>>(p => p.Add(x => x.ValueChanged, (decimal v) => value = v));

		cut.Find("input").Change("1,5");

		Assert.Equal(1.5m, value);
	}
}

/*
 * Renders the email security part of the user creation form and binds three model fields.
 * EnableEmailSecurity and EnableDailyJournalEmail are checkboxes, and
 * EmailProtectionReportFrequency is a select. OnInitialized builds two localized frequency options
 * with keys "1" and "7" and defaults the model's frequency to "1". The Model.CreationOptions flags
 * decide which controls are shown and which are disabled. Each ValueChanged callback writes
 * straight into Model and re-renders this component, so the frequency select appears or disappears
 * as soon as the journal checkbox changes.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Components;

public class EmailSecuritySection :  ComponentBase
{
    [Parameter, EditorRequired] public OrgUserCreationModel? Model { get; set; }

    private DropdownItem<string>[] _emailProtectionReportFrequency = null!;
    protected override void OnInitialized()
    {
        _emailProtectionReportFrequency =
        [
            new DropdownItem<string>("1", LocalizationHelper.Localize<EmailSecuritySection>(this, "EmailReportFreq_1")),
            new DropdownItem<string>("7", LocalizationHelper.Localize<EmailSecuritySection>(this, "EmailReportFreq_7"))
        ];

        // Because OnInitialized runs only once, the default below is applied only if Model is
        // already set at initialization.
        if (Model == null) return;
        // Keeps an existing choice such as "7" and sets "1" only when the value is null.
        Model.EmailProtectionReportFrequency ??= "1";

        base.OnInitialized();

    }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        if (Model is null)
        {
            __builder.OpenComponent<Spinner>(0);
            __builder.CloseComponent();
            return;
        }

        // This checkbox is always rendered. When the creation options do not allow it, it is shown
        // disabled but still displays the model value.
        __builder.OpenComponent<CheckBoxFor<bool>>(1);
        __builder.AddComponentParameter(2, "For", (Expression<Func<bool>>)(() => Model.EnableEmailSecurity));
        __builder.AddComponentParameter(3, "Disabled", !Model.CreationOptions.EnableEmailSecurityEnabled);
        __builder.AddComponentParameter(4, "Value", Model.EnableEmailSecurity);
        __builder.AddComponentParameter(5, "ValueChanged",
            EventCallback.Factory.Create<bool>(this, __value => Model.EnableEmailSecurity = __value));
        __builder.CloseComponent();

        // Visible decides whether the checkbox is rendered at all, while Enabled only decides
        // whether it can be edited.
        if (Model.CreationOptions.EnableDailyJournalEmailVisible)
        {
            __builder.OpenComponent<CheckBoxFor<bool>>(6);
            __builder.AddComponentParameter(7, "For", (Expression<Func<bool>>)(() => Model.EnableDailyJournalEmail));
            __builder.AddComponentParameter(8, "Disabled", !Model.CreationOptions.EnableDailyJournalEmailEnabled);
            __builder.AddComponentParameter(9, "Value", Model.EnableDailyJournalEmail);
            __builder.AddComponentParameter(10, "ValueChanged",
                EventCallback.Factory.Create<bool>(this, __value => Model.EnableDailyJournalEmail = __value));
            __builder.CloseComponent();
        }

        // This depends on the model value, not on the visibility flag. With the journal checkbox
        // hidden but EnableDailyJournalEmail true, the frequency select is still rendered.
        if (Model.EnableDailyJournalEmail)
        {
            __builder.OpenComponent<EditorWithLabelFor<string>>(11);
            __builder.AddComponentParameter(12, "For", (Expression<Func<string>>)(() => Model.EmailProtectionReportFrequency));
            __builder.AddAttribute(13, "ChildContent", (RenderFragment)(__builder2 =>
            {
                __builder2.OpenComponent<SelectInput<string>>(14);
                __builder2.AddComponentParameter(15, "Items", _emailProtectionReportFrequency);
                __builder2.AddComponentParameter(16, "class", "w-auto flex-fill");
                // The options are still listed when the select is disabled, so the current
                // frequency stays readable.
                __builder2.AddComponentParameter(17, "Disabled", !Model.CreationOptions.EmailProtectionReportFrequencyEnabled);
                __builder2.AddComponentParameter(18, "Value", Model.EmailProtectionReportFrequency);
                __builder2.AddComponentParameter(19, "ValueChanged",
                    EventCallback.Factory.Create<string>(this, __value => Model.EmailProtectionReportFrequency = __value));
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();
        }
    }
}

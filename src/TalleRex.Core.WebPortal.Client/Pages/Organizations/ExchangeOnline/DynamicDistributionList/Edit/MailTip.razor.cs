/*
 * Renders and saves the MailTip tab of a dynamic distribution group. InitializeAsync loads the
 * mail tip model when Identity is set. The page shows a localized explanatory label and a four-row
 * text area bound to MailTips, all inside the EditDistributionList shell. SubmitAsync sends the
 * model through a background action. No OnPopulateModel callback is passed, because the text area
 * writes each change straight into the model.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DistributionList.SharedControls;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DynamicDistributionList.Edit;

/// <summary>
/// Form for editing the mail tip tab of an Exchange Online Dynamic Distribution Group.
/// </summary>
[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/exchange-online/dynamic-distribution-list/mailtip")]
public class MailTip : EditBase
{
    /// <summary>
    /// Only InitializeAsync assigns it, and only when Identity is not null.
    /// </summary>
    private ExchangeOnlineMailboxMailTipsUi _model = null!;

    /// <summary>
    /// Initializes the form data.
    /// </summary>
    /// <returns></returns>
    protected override async Task InitializeAsync()
    {
        if (Identity != null)
        {
            _model = await Controller.GetMailTip(OrgItemId, Identity);
        }
    }

    private async Task SubmitAsync()
    {
        try
        {
            // Progress, success and error texts use the MailTip localization keys. Exceptions that
            // escape are shown as a toast instead of propagating.
            await BackgroundActions.RunActionAsync(async () =>
            {
                await Controller.UpdateMailTip(OrgItemId, _model);
            },
                initMessage: LocalizationHelper.Localize<MailTip>(this, "Init.MailTip"),
                successMessage: LocalizationHelper.Localize<MailTip>(this, "Success.MailTip"),
                errorMessagePrefix: LocalizationHelper.Localize<MailTip>(this, "Error.MailTip"));
        }
        catch (Exception ex)
        {
            await Helpers.ErrorHelper.ToastError(Js, ex);
        }
    }

    /// <summary>
    /// Renders the form.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditDistributionList<ExchangeOnlineMailboxMailTipsUi>>(0);
        builder.AddComponentParameter(1, "OrgItemId", OrgItemId);
        builder.AddComponentParameter(2, "PackageId", PackageId);
        builder.AddComponentParameter(3, "Identity", Identity);
        builder.AddComponentParameter(5, "CurrentTab", EditTabs.MailTip);
        builder.AddComponentParameter(6, "Model", _model);
        builder.AddComponentParameter(7, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SubmitAsync));
        builder.AddComponentParameter(8, "ChildContent", (RenderFragment)(content =>
        {
            // A plain div carries the localized explanatory text above the editor.
            content.OpenElement(9, "div");
            content.AddAttribute(10, "class", "mt-3 mb-3");
            content.AddContent(11, LocalizationHelper.Localize<MailTip>(this, "Label.MailTip"));
            content.CloseElement();

            content.OpenComponent<EditorWithLabelFor<string>>(13);
            content.AddComponentParameter(14, "For", (Expression<Func<string>>)(() => _model.MailTips));
            content.AddComponentParameter(15, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<TextAreaInput>(16);
                editor.AddComponentParameter(17, "Rows", (int?)4);
                editor.AddComponentParameter(18, "Value", _model.MailTips);
                // Each edit goes directly into _model.MailTips, so the model is current at submit
                // time.
                editor.AddComponentParameter(19, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _model.MailTips = value));
                editor.CloseComponent();
            }));
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }
}

/*
 * Edits the mail tip text of one dynamic distribution group. InitializeAsync fetches the tip from
 * Controller when Identity is set, and a text area writes edits straight into _model. SubmitAsync
 * passes the model to UpdateMailTip inside a background action with localized status texts. Any
 * exception that escapes the action is shown as a toast.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.DynamicDistributionGroups;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.DynamicDistributionList.Edit
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/organizations/exchange-server/dynamic-distribution-list/mailtip")]
    public class MailTip : EditBase
    {
        /// <summary>
        /// Loaded in InitializeAsync and changed only by the text area's ValueChanged callback.
        /// </summary>
        private MailTipUi _model = null!;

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
                // The Init, Success and Error keys select the localized texts for the action's
                // start, success and failure.
                await BackgroundActions.RunActionAsync(
                    async () =>
                    {
                        await Controller.UpdateMailTip(OrgItemId, _model);
                    },
                     LocalizationHelper.Localize(this, "Init.MailTip"),
                    LocalizationHelper.Localize(this, "Success.MailTip"),
                   LocalizationHelper.Localize(this, "Error.MailTip")
                );
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // No OnPopulateModel is passed, because the text area writes straight into _model.
            builder.OpenComponent<EditDistributionList<MailTipUi>>(0);
            builder.AddComponentParameter(1, "OrgItemId", OrgItemId);
            builder.AddComponentParameter(2, "PackageId", PackageId);
            builder.AddComponentParameter(3, "Identity", Identity);
            builder.AddComponentParameter(5, "CurrentTab", EditTabs.MailTip);
            builder.AddComponentParameter(6, "Model", _model);
            builder.AddComponentParameter(7, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SubmitAsync));
            builder.AddComponentParameter(8, "ChildContent", (RenderFragment)BuildForm);
            builder.CloseComponent();
        }

        private void BuildForm(RenderTreeBuilder builder)
        {
            // A localized explanatory label, rendered as a plain div above the labelled editor and
            // outside it.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "mt-3 mb-3");
            builder.AddContent(2, LocalizationHelper.Localize(this, "Label.MailTip"));
            builder.CloseElement();

            builder.OpenComponent<EditorWithLabelFor<string>>(3);
            builder.AddComponentParameter(4, "For", (Expression<Func<string>>)(() => _model.MailTip));
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<TextAreaInput>(6);
                // The text area is four rows tall; the value is passed as a nullable int.
                editor.AddComponentParameter(7, "Rows", (int?)4);
                editor.AddComponentParameter(8, "Value", _model.MailTip);
                editor.AddComponentParameter(9, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _model.MailTip = value));
                editor.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}

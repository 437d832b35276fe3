/*
 * Backs a paged table of an organization's email signature groups. The table calls LoadGroups with
 * its filter, which fetches one page from the signature controller, or returns an empty page after
 * showing an error toast. The edit and add links both point to the group edit page and differ only
 * by the Id query value. Deleting a group asks for confirmation, runs the delete as a background
 * action and then reloads the table.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Shared.Mail;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;


namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.SignatureManagement
{
    public partial class SignaturesGroups
    {
        [Parameter] 
        public int OrgItemId { get; set; }
        [Parameter]
        public int PackageId { get; set; }
        [CascadingParameter]
        private BackgroundActions BackgroundActions { get; set; } = default!;
        [Inject]
        private IOrganizationSignatureController SignatureController { get; set; } = null!;
        [Inject]
        private IJSRuntime Js { get; set; } = null!;

        /// <summary>
        /// Null until a table instance is assigned; DeleteGroupAsync reloads it only when it is
        /// set.
        /// </summary>
        private SimpleTable<EmailSignatureGroupUi>? _table = null;

        private async Task<SimpleTablePagedData<EmailSignatureGroupUi>> LoadGroups(SimpleTablePagedFilter filter)
        {
            try
            {
                // The table filter is converted with ToDto, and only Data and Total from the
                // result are copied into the table's page type.
                var result = await SignatureController.GetSignatureGroupsPaged(OrgItemId, filter.ToDto());

                return new SimpleTablePagedData<EmailSignatureGroupUi>()
                {
                    Data = result.Data,
                    Total = result.Total
                };
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);

                // On any exception the user sees a toast and the table gets a default page instead
                // of the exception propagating.
                return new SimpleTablePagedData<EmailSignatureGroupUi>();
            }
        }

        /// <summary>
        /// The group id is formatted with the invariant culture, so the query value does not depend
        /// on the current culture. The user argument is null for this page.
        /// </summary>
        private string BuildEditGroupPage(int groupId) =>
            UrlInfo.BuildUrl(Control.SpaceExchangeOnline_EmailSignatureGroupEdit, null, PackageId, OrgItemId, new QueryParams()
            {
                {QueryParam.Id, groupId.ToString(System.Globalization.CultureInfo.InvariantCulture)}
            });

        /// <summary>
        /// With no Id query parameter, the same edit page opens for a new group.
        /// </summary>
        private string BuildAddGroupPage() =>
            UrlInfo.BuildUrl(Control.SpaceExchangeOnline_EmailSignatureGroupEdit, null, PackageId, OrgItemId);

        private async Task DeleteGroupAsync(int groupId, string signatureName)
        {
            // The localized confirmation text takes the signature name as its only format
            // argument. Declining returns before anything is deleted.
            if (!await JsHelper.Confirm(Js, string.Format(LocalizationHelper.Localize<SignaturesGroups>(this, "Confirm.DeleteGroup"), signatureName)))
                return;

            await BackgroundActions.RunActionAsync(
                async () =>
                {
                    await SignatureController.DeleteSignatureGroup(groupId);
                },
                string.Format(LocalizationHelper.Localize<SignaturesGroups>(this, "Init.DeleteGroup"), signatureName),
                string.Format(LocalizationHelper.Localize<SignaturesGroups>(this, "Success.DeleteGroup"), signatureName),
                ""
            );
            // Reloading after the background action returns refetches the current page of groups
            // from the controller.
            if (_table is not null)
            {
                await _table.Reload();
            }
        }
    }
}

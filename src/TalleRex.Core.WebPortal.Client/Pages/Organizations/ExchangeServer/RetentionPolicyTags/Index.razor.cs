/*
 * Backs a page that lists the retention policy tags of the organization item named by the
 * orgItemId query value, with create, edit and delete actions. DownloadPolicyTags fetches the
 * rows, CreateTag and Update put a tag into the shared _model and open the editor dialog, and the
 * table reloads after a delete or when ChangesSaved runs. Each controller call sits in a try block
 * that turns failures into a toast.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.RetentionPolicyTags
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/organizations/exchange-server/retention-policy-tags/index")]
    public partial class Index
    {
        /// <summary>
        /// Stays null until a dialog instance is assigned, so the open calls below check it and do
        /// nothing while it is unset.
        /// </summary>
        private PolicyTagEditor _modalDialog = null;
        /// <summary>
        /// Replaced with a new tag or the fetched tag right before the dialog opens.
        /// </summary>
        private RetentionTagUi _model;
        private SimpleTable<RetentionTagUi> _table;

        [Parameter]
        [SupplyParameterFromQuery(Name = "orgItemId")]
        public int OrgItemId { get; set; }

        [Inject]
        private IRetentionPoliciesController Controller { get; set; }

        [Inject]
        private IJSRuntime Js { get; set; }

        protected override void OnInitialized()
        {
            // Set here so _model is not null before any create or edit action runs.
            _model = new RetentionTagUi();
            base.OnInitialized();
        }

        private async Task<RetentionTagUi[]> DownloadPolicyTags()
        {
            try
            {
                return await Controller.GetRetentionPolicyTags(OrgItemId);
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }

            // Reached only after a failure has been toasted, so the caller gets no rows instead of
            // an exception.
            return [];
        }

        private async Task CreateTag()
        {
            try
            {
                _model = new RetentionTagUi();
                if (_modalDialog != null)
                {
                    await _modalDialog.OpenDialog();
                }
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
        }

        private async Task Update(int? tagId)
        {
            // A null id leaves nothing to fetch, so no controller call is made.
            if (tagId == null)
            {
                return;
            }

            try
            {
                // The spinner is disposed when the using block ends, so it also closes when the
                // fetch throws.
                await using (GlobalSpinner spinner = await JsHelper.ShowSpinner(Js))
                {
                    _model = await Controller.GetRetentionPolicyTag(OrgItemId, tagId.Value);
                    if (_modalDialog != null)
                    {
                        await _modalDialog.OpenDialog();
                    }
                }
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
        }

        private async Task DeleteTag(int? tagId)
        {
            if (tagId == null)
            {
                return;
            }

            try
            {
                // Deletes only after the user accepts the localized confirmation prompt.
                if (await JsHelper.Confirm(Js, LocalizationHelper.Localize<Index>(this, "Confirm.Delete")))
                {
                    await using (GlobalSpinner spinner = await JsHelper.ShowSpinner(Js))
                    {
                        await Controller.DeleteRetentionPolicyTag(OrgItemId, tagId.Value);
                        // Reloads after the delete so the removed tag no longer shows.
                        await _table.Reload(true);
                    }
                }
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
        }

        private async Task ChangesSaved()
        {
            // Refreshes the table so saved changes appear without a manual reload.
            await _table.Reload(true);
        }
    }
}

/*
 * Shows the additional groups of an organization policy in a table and shares one edit model with
 * the group editor. Clicking a row makes GroupModel that same list object, so edits change the
 * list in place. Add, update and delete all reset GroupModel to a new instance and then reload the
 * table. Delete asks for confirmation first and removes the row object itself. The table is fed a
 * snapshot array of the list, so every list change is followed by a reload.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.ExchangePolicies;
using TalleRex.Core.WebPortal.Shared.Helpers;
using static TalleRex.Core.WebPortal.Client.Helpers.ErrorHelper;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.ExchangePolicy.Components
{
    public partial class AdditionalGroupsPolicyEditor
    {
        private ISimpleTable _table;

        /// <summary>
        /// After a row click this refers to the same object as the list entry, not a copy.
        /// </summary>
        public AdditionalGroupUi GroupModel = new AdditionalGroupUi();

        [Inject]
        protected IJSRuntime JS { get; set; }

        [Parameter]
        public OrgPolicyUi Model { get; set; }

        private async Task<AdditionalGroupUi[]> LoadAdditionalGroups()
        {
            // ToArray copies the current entries into a new array, so later list changes only show
            // after another reload.
            return await Task.FromResult(Model.AdditionalGroups.ToArray());
        }

        private async Task Delete(AdditionalGroupUi group)
        {
            // A group with a null name is shown as "-" in the prompt.
            var confirm = await JsHelper.Confirm(JS, this.LocalizeFormat("ConfirmDelete", group.GroupName ?? "-"));
            if (confirm)
            {
                try
                {
                    await using (var spinner = await JsHelper.ShowSpinner(JS))
                    {
                        // The row itself is removed, not a lookup by id: groups added since the
                        // load all have GroupId 0.
                        Model.AdditionalGroups.Remove(group);
                        await JsHelper.ToastSuccess(JS);
                        // Clearing before the reload keeps the editor from holding the row that
                        // was just removed.
                        await ClearEditForm();
                        await _table.Reload(true);
                    }
                }
                catch (Exception ex)
                {
                    await JS.ToastError(ex);
                }
            }
        }

        private async Task AdditionalGroupClick(AdditionalGroupUi group)
        {
            try
            {
                await using (var spinner = await JsHelper.ShowSpinner(JS))
                {
                    // Assigned by reference, which is why the editor's changes go straight into
                    // Model.AdditionalGroups.
                    GroupModel = group;
                }
            }
            catch (Exception ex)
            {
                await JS.ToastError(ex);
            }
        }

        private async Task OnGroupAdd(AdditionalGroupUi group)
        {
            // A group added since the load still has GroupId 0 when opened for editing, so the
            // editor shows Add for it; it is already in the list and was edited in place.
            if (!Model.AdditionalGroups.Contains(group))
                Model.AdditionalGroups.Add(group);
            await ClearEditForm();
            await _table.Reload(true);
        }

        /// <summary>
        /// No list change is needed, because the edited model is the list entry itself.
        /// </summary>
        private async Task OnGroupUpdate(AdditionalGroupUi group)
        {
            await ClearEditForm();
            await _table.Reload(true);
        }

        private async Task ClearEditForm()
        {
            // A new instance detaches the editor from whichever row it was editing.
            GroupModel = new AdditionalGroupUi();

            await Task.CompletedTask;
        }
    }
}

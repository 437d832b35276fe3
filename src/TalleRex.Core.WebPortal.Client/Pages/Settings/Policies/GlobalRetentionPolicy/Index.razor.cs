/*
 * Code-behind for a page that lists global retention policies and edits one at a time. Each action
 * can ask for confirmation through JavaScript interop, then calls the retention policy controller
 * under a spinner and reports success or failure as a toast. After a change, the table reloads.
 * The policy shown in the editor lives in `_model`, which is loaded on a row click or after a
 * save, and cleared after a delete.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Organizations.RetentionPolicy;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using static TalleRex.Core.WebPortal.Shared.Consts.Control;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.GlobalRetentionPolicy
{
    [Authorize]
    [Authorize(Policy = "AccessToPolicies")]
    [Layout(typeof(MainLayout))]
    [Route("/settings/policies/global-retention-policy/index")]
    public partial class Index
    {
        [Inject] private IJSRuntime Js { get; set; }
        [Inject] private IRetentionPolicyController PlansProxy { get; set; }
        /// <summary>
        /// Formats the confirmation texts, with the policy name filled into the resource string.
        /// </summary>
        [Inject] private Microsoft.Extensions.Localization.IStringLocalizer<Index> _L { get; set; }

        private ISimpleTable _table;
        private RetentionPolicyEditor _editor;
        /// <summary>
        /// Replaced as a whole, never changed field by field, by `PolicyClick`, `PolicySaved` and
        /// `Delete`.
        /// </summary>
        public RetentionPolicyUi _model = new RetentionPolicyUi();

        private async Task Delete(int id, string name)
        {
            // A null name shows as "-" in the prompt. If the user declines, nothing is sent to the
            // server.
            var confirm = await JsHelper.Confirm(Js, _L["ConfirmDelete", name ?? "-"]);
            if (confirm)
            {
                try
                {
                    // The spinner is disposed when the block exits, including when a call throws,
                    // before the catch runs.
                    await using (var spinner = await JsHelper.ShowSpinner(Js))
                    {
                        await PlansProxy.DeleteRetentionPolicy(null, id);
                        await JsHelper.ToastSuccess(Js);
                        await _table.Reload(true);

                        // The editor is cleared only after the delete and the reload succeed. If
                        // any call throws, the old model stays in place.
                        _model = new();
                        await _editor.ResetAsync();
                    }
                }
                catch (Exception ex)
                {
                    // Any failure is shown as a toast and not rethrown, so the page stays usable.
                    await Helpers.ErrorHelper.ToastError(Js, ex);
                }
            }
        }

        private async Task RestampMailboxes(int id, string name)
        {
            var confirm = await JsHelper.Confirm(Js, _L["RestampConfirm", name ?? "-"]);
            if (confirm)
            {
                try
                {
                    await using (var spinner = await JsHelper.ShowSpinner(Js))
                    {
                        await PlansProxy.RestampMailboxes(id, id);
                        await JsHelper.ToastSuccess(Js);
                        await _table.Reload(true);
                    }
                }
                catch (Exception ex)
                {
                    await Helpers.ErrorHelper.ToastError(Js, ex);
                }
            }
        }

        private async Task StampUnassigned(int id, string name)
        {
            var confirm = await JsHelper.Confirm(Js, _L["StampUnassignedConfirm", name ?? "-"]);
            if (confirm)
            {
                try
                {
                    await using (var spinner = await JsHelper.ShowSpinner(Js))
                    {
                        // Differs from `RestampMailboxes` only in passing -1 as the first argument
                        // instead of the policy id.
                        await PlansProxy.RestampMailboxes(-1, id);
                        await JsHelper.ToastSuccess(Js);
                        await _table.Reload(true);
                    }
                }
                catch (Exception ex)
                {
                    await Helpers.ErrorHelper.ToastError(Js, ex);
                }
            }
        }

        private async Task SetDefault(int id)
        {
            try
            {
                await using (var spinner = await JsHelper.ShowSpinner(Js))
                {
                    // The table reloads so it shows the new default, while the editor model is
                    // left as it is.
                    await PlansProxy.SetOrganizationDefaultRetentionPolicy(null, id);
                    await JsHelper.ToastSuccess(Js);
                    await _table.Reload(true);
                }
            }
            catch (Exception ex)
            {
                await Helpers.ErrorHelper.ToastError(Js, ex);
            }
        }

        private async Task PolicyClick(int id)
        {
            try
            {
                await using (var spinner = await JsHelper.ShowSpinner(Js))
                {
                    // On failure `_model` keeps the previously selected policy. The table is not
                    // reloaded.
                    var data = await PlansProxy.GetRetentionPolicy(null, id);
                    _model = data;
                }
            }
            catch (Exception ex)
            {
                await Helpers.ErrorHelper.ToastError(Js, ex);
            }
        }

        private async Task PolicySaved(int? id)
        {
            // For a nullable int, a null id makes `id > 0` false. So null, 0 or a negative id
            // skips the fetch, and only the table reloads. For example, id 7 loads policy 7 into
            // the editor.
            if (id > 0)
            {
                await using (var spinner = await JsHelper.ShowSpinner(Js))
                {
                    var model = await PlansProxy.GetRetentionPolicy(null, id.Value);
                    _model = model;
                }
            }

            // This runs outside any try block, so an exception from the fetch or the reload
            // reaches the caller without an error toast.
            await _table.Reload(true);
        }
    }
}

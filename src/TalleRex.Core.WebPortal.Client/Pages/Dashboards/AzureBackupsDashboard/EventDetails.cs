/*
 * Loads one Azure protected item by the Id parameter and renders the detail component that matches
 * its type. OnInitializedAsync fetches the item through the injected dashboard controller, reports
 * any failure as a toast, and sets _isLoaded when it finishes. BuildRenderTree reads _model and
 * _isLoaded together: it shows a spinner while loading, a not-found note once loading ends without
 * a model, or one type-specific component fed with the matching sub-object of the model.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Dashboards;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Dashboards.AzureBackupsDashboard
{
    public class EventDetails : ComponentBase
    {
        /// <summary>
        /// Null until the fetch returns an item, and stays null if the fetch throws or returns
        /// null.
        /// </summary>
        private AzureProtectedItemUi _model;
        private bool _isLoaded;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (_model == null)
            {
                if (_isLoaded)
                {
                    builder.OpenComponent<Note>(0);
                    builder.AddComponentParameter(1, "Text", LocalizationHelper.Localize(this, "NotFound"));
                    builder.CloseComponent();
                }
                else
                {
                    builder.OpenComponent<Spinner>(2);
                    builder.CloseComponent();
                }
                return;
            }

            // A type with no branch below renders nothing. Each branch steps its sequence by two
            // because AddDetails uses both sequence and sequence + 1; for example, the Vm branch
            // uses 3 and 4 and the Dpm branch starts at 5.
            if (_model.Type == AzureProtectedItemTypeUi.Vm)
            {
                AddDetails<Details.VM>(builder, 3, _model.Vm);
            }
            else if (_model.Type == AzureProtectedItemTypeUi.Dpm)
            {
                AddDetails<Details.DPM>(builder, 5, _model.Dpm);
            }
            else if (_model.Type == AzureProtectedItemTypeUi.Storage)
            {
                AddDetails<Details.Storage>(builder, 7, _model.Storage);
            }
            else if (_model.Type == AzureProtectedItemTypeUi.BackupAgent)
            {
                AddDetails<Details.BackupAgent>(builder, 9, _model.BackupAgent);
            }
            else if (_model.Type == AzureProtectedItemTypeUi.SqlDatabase)
            {
                AddDetails<Details.SQL>(builder, 11, _model.Sql);
            }
            else if (_model.Type == AzureProtectedItemTypeUi.ReplicationItems)
            {
                AddDetails<Details.ReplicationItem>(builder, 13, _model.ReplicationItem);
            }
            else if (_model.Type == AzureProtectedItemTypeUi.AzureFileShare)
            {
                AddDetails<Details.AzureFileShare>(builder, 15, _model.AzureFileShare);
            }
            else if (_model.Type == AzureProtectedItemTypeUi.Microsoft365Backup)
            {
                AddDetails<Details.Microsoft365Backup>(builder, 17, _model.Microsoft365Backup);
            }
        }

        /// <summary>
        /// Opens TComponent and passes properties as its Properties parameter. The object is handed
        /// over untyped, so it must match the type that component's parameter expects.
        /// </summary>
        private static void AddDetails<TComponent>(RenderTreeBuilder builder, int sequence, object properties)
            where TComponent : Microsoft.AspNetCore.Components.IComponent
        {
            builder.OpenComponent<TComponent>(sequence);
            builder.AddComponentParameter(sequence + 1, "Properties", properties);
            builder.CloseComponent();
        }

        [Parameter] public int Id { get; set; }

        protected override async Task OnInitializedAsync()
        {
            try
            {
                _model = await AzureBackupsProxy.GetProtectedItemDetails(Id);
                // Reached only when the fetch succeeds; a throw skips this call and goes straight
                // to the catch.
                await base.OnInitializedAsync();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex);
            }
            finally
            {
                // Set in finally so the spinner is replaced even after an error; with _model still
                // null, the not-found note is shown instead.
                _isLoaded = true;
            }
        }

        [Inject] private IJSRuntime JS { get; set; }
        [Inject] private IAzureBackupsDashboardController AzureBackupsProxy { get; set; }
    }
}

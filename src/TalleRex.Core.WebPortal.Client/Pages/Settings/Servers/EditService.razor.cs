/*
 * Blazor page that loads one service by the query-string serviceId, edits its fields in a form
 * and, when the provider has its own settings editor, hosts that editor through a
 * DynamicComponent. Field edits are tracked through the EditContext, so saving sends the service
 * record only if something changed, while the provider editor saves its own settings at the same
 * time. After both finish, the service is installed. Any returned messages are shown and keep the
 * user on the page; otherwise the page goes back to the owning server's edit page, as it also does
 * after a confirmed delete.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Settings.Servers;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/settings/servers/edit-service")]
    public partial class EditService : ComponentBase
    {
        /// <summary>
        /// Stays null if GetServiceInfo throws, and then _editContext also stays null.
        /// </summary>
        private ServiceInfoEntryUi _model;
        private bool _isLoading;

        /// <summary>
        /// Set from the markup reference; when it is null, SaveServiceSettings treats the settings
        /// as already saved.
        /// </summary>
        private DynamicComponent _serviceSettingsComponent;
        private string _installResults;

        /// <summary>
        /// When true, no settings component type or parameters are set.
        /// </summary>
        private bool _providerWithoutSettings = false;

        /// <summary>
        /// Set by any field change and cleared only after UpdateService succeeds, so an unchanged
        /// form is not sent again.
        /// </summary>
        private bool _anyFieldChanged;
        private EditContext _editContext;

        [Parameter]
        [SupplyParameterFromQuery(Name = "serviceId")]
        public int ServiceId { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "id")]
        public int ServerId { get; set; }

        [Inject]
        private IJSRuntime JsRuntime { get; set; }

        [Inject]
        private IServiceController ServiceController { get; set; }

        [Inject]
        public NavigationManager NavigationManager { get; set; }

        private Type ServiceSettingsComponentType { get; set; }

        private Dictionary<string, object> ServiceSettingsComponentParameters { get; set; }

        protected override async Task OnInitializedAsync()
        {
            try
            {
                _isLoading = true;

                // BindProvider and the EditContext both depend on this result, so they must come
                // after it.
                _model = await ServiceController.GetServiceInfo(ServiceId);

                BindProvider();

                _editContext = new EditContext(_model);
                _editContext.OnFieldChanged += _editContext_OnFieldChanged;

                await base.OnInitializedAsync();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JsRuntime, ex);
            }
            finally
            {
                _isLoading = false;
            }
        }

        private void _editContext_OnFieldChanged(object sender, FieldChangedEventArgs e)
        {
            _anyFieldChanged = true;
        }

        private void BindProvider()
        {
            // An empty editor name leaves both the settings component type and its parameters
            // null.
            if (string.IsNullOrEmpty(_model.ProviderEditorControl))
            {
                return;
            }

            _providerWithoutSettings = ProvidersNames.ProvidersWithoutSettings.Contains(_model.ProviderEditorControl);
            if (_providerWithoutSettings)
            {
                return;
            }

            ServiceSettingsComponentType = ServiceSettingsComponentsHelper.GetProvider(_model.ProviderEditorControl);
            // The keys are member names, so the hosted component receives them as parameters named
            // ServiceId, ServerId and ProviderEditorControl.
            ServiceSettingsComponentParameters = new Dictionary<string, object>
            {
                { nameof(ServiceId), ServiceId },
                { nameof(ServerId), ServerId },
                { nameof(_model.ProviderEditorControl), _model.ProviderEditorControl }
            };
        }

        private async Task DeleteService()
        {
            // If the user cancels, nothing is sent and the loading flag is not touched.
            if (await JsHelper.Confirm(JsRuntime, LocalizationHelper.Localize(this, "DeleteConfirm")))
            {
                try
                {
                    _isLoading = true;

                    await ServiceController.DeleteService(ServiceId);

                    await JsHelper.ToastSuccess(JsRuntime);

                    NavigateToEditServer();
                }
                catch (Exception ex)
                {
                    await ErrorHelper.ToastError(JsRuntime, ex);
                }
                finally
                {
                    _isLoading = false;
                }
            }
        }

        private async Task UpdateServiceAndNavigate()
        {
            if (await UpdateService())
            {
                NavigateToEditServer();
            }
        }

        private void NavigateToEditServer()
        {
            NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.Servers_EditServer, null, null, null, new QueryParams
            {
                [QueryParam.Id] = ServerId.ToString(CultureInfo.InvariantCulture)
            }));
        }

        private async Task<bool> UpdateService()
        {
            try
            {
                _isLoading = true;

                // Started before awaiting, so the settings save and the service update run at the
                // same time; an exception from either one reaches the catch.
                var saveServiceSettingsTask = SaveServiceSettings();

                await Task.WhenAll(
                    saveServiceSettingsTask,
                    UpdateServiceTask());

                // The task has already finished, so Result does not block. A false from the
                // settings editor stops before install, even though the service update may already
                // have been sent.
                if (!saveServiceSettingsTask.Result)
                {
                    return false;
                }

                var installResults = await ServiceController.InstallService(ServiceId);
                // A non-null, non-empty array counts as failure. For example, two messages are
                // joined into two lines, StateHasChanged shows them, and false keeps the user on
                // the page.
                if (installResults is { Length: > 0 })
                {
                    _installResults = string.Join(Environment.NewLine, installResults);

                    StateHasChanged();

                    return false;
                }

                await JsHelper.ToastSuccess(JsRuntime);

                return true;
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JsRuntime, ex);
                return false;
            }
            finally
            {
                _isLoading = false;
            }
        }

        private async Task<bool> UpdateServiceTask()
        {
            // If no field changed, nothing is sent and true is returned at once.
            if (_anyFieldChanged)
            {
                await ServiceController.UpdateService(_model);

                _anyFieldChanged = false;
            }

            return true;
        }

        private async Task<bool> SaveServiceSettings()
        {
            // If no component is rendered, or it does not implement the settings interface, an
            // already-completed true task is awaited instead.
            return await ((_serviceSettingsComponent?.Instance as ServiceSettingsComponents.BaseServiceSettingsComponent.IBaseServiceSettingsComponent)?.UpdateSettings()
                          ?? Task.FromResult(true));
        }
    }
}

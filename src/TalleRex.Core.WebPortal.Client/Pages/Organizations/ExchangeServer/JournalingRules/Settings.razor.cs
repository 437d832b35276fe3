/*
 * Code-behind for a page that edits a journaling rule's send connector settings. On initialization
 * it loads the rule for the orgItemId and id query values, makes sure a send connector exists, and
 * keeps its maximum message size as whole megabytes in _maxMessageSize. On save, PopulateModel
 * copies the megabyte value and the smart host list back into the model, and an empty smart host
 * list is rejected. The update then runs through BackgroundActions. Save-and-exit and RedirectBack
 * both go back to the journaling rules list for the same package and organization item.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.JournalingRules;

public partial class Settings
{
        [Parameter]
        [SupplyParameterFromQuery(Name = "packageId")]
        public int PackageId { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "orgItemId")]
        public int OrgItemId { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "id")]
        public int RuleId { get; set; }

        [CascadingParameter]
        private BackgroundActions BackgroundActions { get; set; }

        [Inject]
        private NavigationManager NavigationManager { get; set; }

        [Inject]
        private IJournalingRulesController Controller { get; set; }

        [Inject]
        private IJSRuntime Js { get; set; }

        private SubmitButtonsPanel _buttonsPanel;
        /// <summary>
        /// Set to true just before the update call and reset to false once it ends, whether it
        /// succeeded or threw.
        /// </summary>
        private bool _isUpdating;
        private ExchangeJournalingRuleUi _model;
        /// <summary>
        /// The stored byte size is rewritten on save only when this value differs from the
        /// truncated megabyte value of that size.
        /// </summary>
        private int _maxMessageSize;
        /// <summary>
        /// Dereferenced with the null-forgiving operator in PopulateModel, so it must be assigned
        /// before any save.
        /// </summary>
        private SmartHosts? _smartHosts;

        private const int byteMultiplier = 1024;

        protected override async Task OnInitializedAsync()
        {
                try
                {
                        // If this throws, _model stays null and an error toast is shown;
                        // PopulateModel later substitutes an empty model.
                        _model = await Controller.GetJournaligRuleSettings(OrgItemId, RuleId);

                        // A rule without a connector gets one with an empty smart host collection
                        // rather than a null one.
                        _model.SendConnector ??= new ExchangeSendConnectorUi()
                        {
                                SmartHosts = []
                        };

                        if (_model.SendConnector != null)
                        {
                                // For example, 10,485,760 bytes becomes 10.
                                _maxMessageSize = ConvertToMegaBytes(_model.SendConnector.MaxMessageSize);
                        }
                }
                catch (Exception e)
                {
                        await ErrorHelper.ToastError(Js, e);
                }

                await base.OnInitializedAsync();
        }

        private void PopulateModel()
        {
                _model ??= new ExchangeJournalingRuleUi();
                _model.SendConnector ??= new ExchangeSendConnectorUi();
                // For example, changing a stored 1 MB to 2 writes 2,097,152 bytes.
                if (ConvertToMegaBytes(_model.SendConnector.MaxMessageSize) != _maxMessageSize)
                {
                        _model.SendConnector.MaxMessageSize = ConvertToBytes(_maxMessageSize);
                }

                // Replaces the model's list completely with what the smart hosts component
                // returns.
                _model.SendConnector.SmartHosts = _smartHosts!.GetSmartHosts();
        }

        private void RedirectBack()
        {
                var url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_Jrules, packageId: PackageId, orgItemId: OrgItemId);
                NavigationManager.NavigateTo(url);
        }

        private async Task UpdateJournalingRule()
        {
                try
                {
                        PopulateModel();
                        if (_model == null || _model.SendConnector == null)
                        {
                                return;
                        }

                        if (_model.SendConnector.SmartHosts == null || _model.SendConnector.SmartHosts.Any() == false)
                        {
                                // Returning here skips the save-and-exit navigation, so the user
                                // stays on the form.
                                await JsHelper.ToastError(Js, this.Localize("Error.SmartHosts"));
                                return;
                        }

                        _isUpdating = true;
                        // The two localized strings are the in-progress and success messages
                        // passed along with the action.
                        await BackgroundActions.RunActionAsync(async () =>
                                {
                                        await Controller.UpdateJournalingRuleSettings(OrgItemId, RuleId, _model ?? new ExchangeJournalingRuleUi());
                                },
                                this.Localize("Init.Update"),
                                this.Localize("Success.Update"),
                                ""
                        );
                }
                catch (Exception e)
                {
                        await ErrorHelper.ToastError(Js, e);
                }

                _isUpdating = false;

                // This navigation also runs after a caught exception, because the catch block does
                // not return.
                if (_buttonsPanel.IsSaveAndExitSubmit)
                {
                        var url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_Jrules, packageId: PackageId, orgItemId: OrgItemId);
                        NavigationManager.NavigateTo(url);
                }
        }

        private static long ConvertToBytes(int megaBytes)
        {
                // Casting to long before multiplying keeps large values in range: 4,096 MB gives
                // 4,294,967,296, which is beyond the range of int.
                return (long)megaBytes * byteMultiplier * byteMultiplier;
        }

        /// <summary>
        /// Integer division truncates toward zero: 1,572,864 bytes (1.5 MB) shows as 1; the stored
        /// byte value is kept on save unless the megabyte value was changed.
        /// </summary>
        private static int ConvertToMegaBytes(long bytes)
        {
                return (int)(bytes / 1024 / 1024);
        }
}

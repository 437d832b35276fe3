/*
 * Edits the settings of the Azure invoice creation scheduled task. It renders one searchable,
 * single-choice dropdown of organizations and keeps the chosen organization item id, while a
 * notify-admin flag and an admin email list are carried through without any control.
 * OnInitializedAsync first fills the dropdown from the hosted organizations of the menu's default
 * package, with an all-customers entry whose id is "0" placed first. SetParameters reads all three
 * values by key from the stored task parameters and re-renders, and GetParameters returns them in
 * the fixed order flag, emails, organization id.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

/// <inheritdoc />
public class AzureInvoiceCreate : ScheduleTaskBase
{
        /// <summary>
        /// These keys are used both to read stored values in SetParameters and to write them back
        /// in GetParameters, so changing one changes which stored parameter is matched.
        /// </summary>
        private const string NotifyOnAdmin = "NOTIFY_ON_ADMIN";
        private const string AdminEmailAddressesToNotify = "ADMIN_EMAIL_ADDRESSES_TO_NOTIFY";
        private const string OrganizationItemId = "ORGANIZATION_ITEM_ID";

        /// <summary>
        /// Starts at 0, the same id as the leading all-customers entry, so that entry stays
        /// selected until SetParameters loads a stored value.
        /// </summary>
        private int _organizationItemId = 0;
        /// <summary>
        /// Neither this flag nor the email list below has a control in the render tree. They only
        /// keep what SetParameters read so that GetParameters returns it unchanged, and the email
        /// list stays null until SetParameters runs.
        /// </summary>
        private bool _sendToAdmin = true;
        private string _adminEmails;

        /// <summary>
        /// Used only to show a toast when loading organizations fails.
        /// </summary>
        [Inject]
        private IJSRuntime Js { get; set; } = default!;
        
        [Inject]
        private IAzureDashboardController AzureDashboardController { get; set; } = default!;
        
        /// <summary>
        /// Supplies the default package whose id selects which organizations are listed.
        /// </summary>
        [Inject]
        private MenuSingleton Menu { get; set; } = default!;

        /// <summary>
        /// Stays empty until GetOrganizations succeeds; if that call throws, the dropdown renders
        /// without organizations.
        /// </summary>
        private Select2Item[] _organizations = [];

        /// <inheritdoc />
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(0);
            // The label key comes from nameof, so the lookup uses "OrganizationItemId" rather than
            // the constant's value "ORGANIZATION_ITEM_ID".
            __builder.AddComponentParameter(1, "Label", (object?)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(LocalizationHelper.Localize<AzureInvoiceCreate>(this, nameof(OrganizationItemId), (string?)null)));
            __builder.AddComponentParameter(2, "LabelClass", (object?)"form-label d-block");
            __builder.AddAttribute(3, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
                                          __builder2!.OpenComponent<DropdownSelector<int>>(4);
                                          __builder2.AddComponentParameter(5, "Class", (object?)"styled-as-input");
                                          // The items are converted from the current array on
                                          // every render, so the organizations loaded by
                                          // GetOrganizations appear on the render that follows
                                          // initialization.
                                          __builder2.AddComponentParameter(6, "Items", (object?)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(((IEnumerable<Select2Item>)_organizations).ToDropdownSelectorItems<int>()));
                                          __builder2.AddComponentParameter(7, "AllowClear", (object?)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(false));
                                          __builder2.AddComponentParameter(8, "Multiple", (object?)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(false));
                                          __builder2.AddComponentParameter(9, "ShowSearch", (object?)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(true));
                                          __builder2.AddComponentParameter(10, "SelectedValue", (object?)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(_organizationItemId));
                                          // Writes each selection back into the field that
                                          // GetParameters reads.
                                          __builder2.AddComponentParameter(11, "SelectedValueChanged", (object?)Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int>((object) this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _organizationItemId = __value, _organizationItemId)));
                                          __builder2.CloseComponent();
                                      }
            ));
            __builder.CloseComponent();
        }

        /// <inheritdoc />
        protected override async Task OnInitializedAsync()
        {
            // Organizations are loaded before the base initialization runs. Because
            // GetOrganizations catches its own errors, a failed load does not stop initialization.
            await GetOrganizations();
            await base.OnInitializedAsync();
        }

        /// <inheritdoc />
        public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
        {
            // The base call runs first so the parameters are in place before the keyed reads
            // below. StateHasChanged then re-renders so the dropdown shows the loaded id.
            base.SetParameters(parameters);

            _sendToAdmin = SetBooleanParameter(NotifyOnAdmin);
            _adminEmails = SetStringParameter(AdminEmailAddressesToNotify);
            _organizationItemId = SetIntegerParameter(OrganizationItemId);

            StateHasChanged();
        }

        /// <inheritdoc />
        public override ScheduleTaskParameterInfoUi[] GetParameters()
        {
            var annualOption = GetParameter(_sendToAdmin, NotifyOnAdmin);
            var daysBeforeOption = GetParameter(_adminEmails, AdminEmailAddressesToNotify);
            var organizationIdOption = GetParameter(_organizationItemId, OrganizationItemId);

            return [annualOption, daysBeforeOption, organizationIdOption];
        }
        
        private async Task GetOrganizations()
        {
            try
            {
                // A missing default package id becomes 0 through GetValueOrDefault, and that 0 is
                // what gets passed to the controller.
                var packageId = (await Menu.Defaults.Value).PackageId.GetValueOrDefault();
                var organizations = await AzureDashboardController.GetAllHostedOrganizations(packageId, true);

                // The all-customers entry comes first, followed by one entry per organization with
                // the item id as text and the name as label. For example, organizations 12 and 15
                // give the ids "0", "12" and "15".
                _organizations = 
                    new[] { new Select2Item("0", LocalizationHelper.Localize<AzureInvoiceCreate>(this, "AllCustomers")) }
                    .Union(organizations.Select(x => new Select2Item(x.OrgItemId.ToString(), x.Name))).ToArray();
            }
            catch (Exception exc)
            {
                // On failure the array keeps its previous value, and the error is shown as a toast
                // instead of being rethrown.
                await ErrorHelper.ToastError(Js, exc);
            }
        }
        
        /// <inheritdoc />
        public override string TaskId { get; } = "SCHEDULE_TASK_CREATE_AZURE_INVOICES";
}

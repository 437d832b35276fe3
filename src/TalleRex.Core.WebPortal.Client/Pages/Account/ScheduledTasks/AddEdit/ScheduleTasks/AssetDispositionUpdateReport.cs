/*
 * Edits the parameters of a scheduled task: an organization chosen from a searchable dropdown, an
 * email address, and notification groups placed inside NotificationGroupsAuthorize. When
 * parameters arrive, SetParametersAsync first loads the hosted organizations for the menu's
 * package and preselects the menu's default organization. It then replaces both field values with
 * the values read from the parameters. GetParameters turns the organization id and email address
 * back into parameters under the ORGANIZATION_ID and EMAIL_ADDRESS_TO_NOTIFY keys. The selected
 * notification group ids are kept in the base class's NotificationGroupIds and are not part of
 * that array.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Client.Shared.NotificationGroups;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks
{
    public class AssetDispositionUpdateReport : ScheduleTaskBase
{

    [Inject] private IJSRuntime JS { get; set; }
    [Inject] private MenuSingleton Menu { get; set; }
    [Inject] private IAzureDashboardController AzureDashboardController { get; set; }

    /// <summary>
    /// These keys are used for reading in SetParametersAsync and for writing in GetParameters, so a
    /// value saved under one key loads back into the same control.
    /// </summary>
    private const string OrganizationId = "ORGANIZATION_ID";
    private const string EmailAddressToNotify = "EMAIL_ADDRESS_TO_NOTIFY";

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<EditorWithLabel>(0);
        __builder.AddComponentParameter(1, "Label", LocalizationHelper.Localize<AssetDispositionUpdateReport>(this, "OrganizationId"));
        __builder.AddAttribute(2, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<DropdownSelector<int>>(3);
            __builder2.AddComponentParameter(4, "Class", "styled-as-input");
            // _organizations stays null until BindDropdownsItems has filled it, and it also stays
            // null if loading fails.
            __builder2.AddComponentParameter(5, "Items", _organizations.ToDropdownSelectorItems<int>());
            __builder2.AddComponentParameter(6, "DefaultLabel", LocalizationHelper.Localize<AssetDispositionUpdateReport>(this, "PlaceHolder.Organizations"));
            __builder2.AddComponentParameter(7, "AllowClear", false);
            __builder2.AddComponentParameter(8, "ShowSearch", true);
            __builder2.AddComponentParameter(9, "SelectedValue", _organizationId);
            // Two-way binding: the dropdown writes the chosen organization id into
            // _organizationId, which GetParameters later reads.
            __builder2.AddComponentParameter(10, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, (int __value) => { _organizationId = __value; }));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        __builder.AddMarkupContent(11, "\r\n");
        __builder.OpenComponent<EditorWithLabel>(12);
        __builder.AddComponentParameter(13, "Label", LocalizationHelper.Localize<AssetDispositionUpdateReport>(this, "EmailAddressToNotify"));
        __builder.AddAttribute(14, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<TextInput<string>>(15);
            __builder2.AddComponentParameter(16, "Value", _emailAddressToNotify);
            __builder2.AddComponentParameter(17, "ValueChanged", EventCallback.Factory.Create<string>(this, (string __value) => { _emailAddressToNotify = __value; }));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        __builder.AddMarkupContent(18, "\r\n");
        __builder.OpenComponent<NotificationGroupsAuthorize>(19);
        __builder.AddAttribute(20, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<EditorWithLabel>(21);
            __builder2.AddComponentParameter(22, "Label", LocalizationHelper.Localize<AssetDispositionUpdateReport>(this, "Label.NotificationGroups"));
            __builder2.AddAttribute(23, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.OpenComponent<NotificationGroupsSelector>(24);
                __builder3.AddComponentParameter(25, "Multiple", true);
                __builder3.AddComponentParameter(26, "SelectedValues", NotificationGroupIds);
                // Selected group ids are written straight to the base class's NotificationGroupIds
                // rather than to a field of this class.
                __builder3.AddComponentParameter(27, "SelectedValuesChanged", EventCallback.Factory.Create<int[]>(this, (int[] __value) => { NotificationGroupIds = __value; }));
                __builder3.CloseComponent();
            }
            ));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
    }
        public override string TaskId => "SCHEDULE_TASK_ASSSET_DISPOSITION_UPDATE_REPORT";
        public override bool AllowSetParrametersForNewSchedule => true;

        private string _emailAddressToNotify;

        private int _organizationId;

        /// <summary>
        /// Loading must come before reading the parameters. BindDropdownsItems sets _organizationId
        /// to the menu default, and the stored value read afterwards replaces it.
        /// </summary>
        public override async Task SetParametersAsync(ScheduleTaskParameterInfoUi[] parameters)
        {
            await base.SetParametersAsync(parameters);

            await BindDropdownsItems();

            _organizationId = SetIntegerParameter(OrganizationId);
            _emailAddressToNotify = SetStringParameter(EmailAddressToNotify);


            // Re-renders so that the dropdown and the text input show the values just loaded.
            StateHasChanged();
        }

        public override ScheduleTaskParameterInfoUi[] GetParameters()
        {
            var organizationIdParameter = GetParameter(_organizationId, OrganizationId);
            var emailAddressToNotifyParameter = GetParameter(_emailAddressToNotify, EmailAddressToNotify);

            return new[] {organizationIdParameter, emailAddressToNotifyParameter};
        }

        private Select2Item[] _organizations;

        private async Task BindDropdownsItems()
        {
            try
            {
                // When the menu defaults have no package id, 0 is used in the organization
                // request.
                var packageId = (await Menu.Defaults.Value).PackageId ?? 0;
                var orgs = await AzureDashboardController.GetAllHostedOrganizations(packageId, true);

                // Sorting by name lists the organizations alphabetically. Each value is the
                // OrgItemId formatted with the invariant culture, so 1234 always becomes "1234"
                // whatever the browser locale, and the dropdown can treat it as an int.
                var orderedByName = orgs.OrderBy(o => o.Name);
                _organizations = orderedByName.Select(item => new Select2Item
                {
                    Text = item.Name,
                    Value = item.OrgItemId.ToString(CultureInfo.InvariantCulture)
                }).ToArray();

                var defaults = await Menu.Defaults.Value;

                // Preselects the menu's default organization, or 0 when there is none.
                // SetParametersAsync replaces this right afterwards with the value from the
                // parameters.
                _organizationId = defaults.OrgId ?? 0;

            }
            catch (Exception e)
            {
                // A loading failure is shown as a toast instead of being rethrown, so
                // SetParametersAsync still goes on to read the parameters.
                await ErrorHelper.ToastError(JS, e);
            }

        }
    }
}

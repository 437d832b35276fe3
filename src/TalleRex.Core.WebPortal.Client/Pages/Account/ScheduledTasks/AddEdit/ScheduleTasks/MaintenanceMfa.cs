/*
 * Renders a searchable organization dropdown for the MFA task, bound two-way to _organizationId.
 * SetParametersAsync first builds the dropdown items. These are an "all organizations" entry with
 * value "0", followed by the package's Office 365 organizations sorted by name. It then reads the
 * stored organization id and re-renders. GetParameters returns that single id as a one-element
 * array under the same key.
 */
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Globalization;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks
{
    public class MaintenanceMfa : ScheduleTaskBase
    {
        [Inject] private IJSRuntime JS { get; set; }
        [Inject] private MenuSingleton Menu { get; set; }
        [Inject] private IOrganizationSharedController OrganizationSharedController { get; set; }

        public override string TaskId { get; } = "SCHEDULE_TASK_AUTO_ENFORCE_MFA_ON_USERS";

        private const string OrganizationId = "ORGANIZATION_ID";

        /// <summary>
        /// This constant is a localization key, not the text shown. The value "0" belongs to the
        /// first entry, so a stored ORGANIZATION_ID of 0 matches that entry.
        /// </summary>
        private const string AllOrganizationsDropdownText = "AllOrganizationsDropdownText";
        private const string AllOrganizationsDropdownValue = "0";

        /// <summary>
        /// This defaults to 0, the same value as the "all organizations" entry.
        /// </summary>
        private int _organizationId;

        /// <summary>
        /// This stays null until BindDropdownsItems completes without an exception. A failed load
        /// leaves its previous value in place.
        /// </summary>
        private Select2Item[]? _organizations;

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<EditorWithLabel>(0);
            __builder.AddComponentParameter(1, nameof(EditorWithLabel.Label), LocalizationHelper.Localize<MaintenanceMfa>(this, nameof(OrganizationId)));
            __builder.AddAttribute(2, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) =>
            {
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelector<int>>(3);
                __builder2.AddComponentParameter(4, "Class", "styled-as-input");
                __builder2.AddComponentParameter(5, nameof(DropdownSelector<int>.Items), Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.IReadOnlyList<TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelectorItem<int>>>(_organizations!.ToDropdownSelectorItems<int>()));
                __builder2.AddComponentParameter(6, nameof(DropdownSelector<int>.DefaultLabel), Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(LocalizationHelper.Localize<MaintenanceMfa>(this, "PlaceHolder.Organizations")));
                __builder2.AddComponentParameter(7, nameof(DropdownSelector<int>.AllowClear), Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(false));
                __builder2.AddComponentParameter(8, nameof(DropdownSelector<int>.ShowSearch), Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
                __builder2.AddComponentParameter(9, nameof(DropdownSelector<int>.SelectedValue), Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(_organizationId));
                __builder2.AddComponentParameter(10, nameof(DropdownSelector<int>.SelectedValueChanged), Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.Int32>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Int32>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _organizationId = __value, _organizationId))));
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();
        }

        public override bool AllowSetParrametersForNewSchedule { get; } = true;

        public override async Task SetParametersAsync(ScheduleTaskParameterInfoUi[] parameters)
        {
            // This calls the synchronous base.SetParameters with the array before any await.
            base.SetParameters(parameters);

            // The items are loaded before the id is read and StateHasChanged runs, so the
            // re-render already has the option list that the selected id refers to.
            await BindDropdownsItems();

            _organizationId = SetIntegerParameter(OrganizationId);
            StateHasChanged();
        }

        public override ScheduleTaskParameterInfoUi[] GetParameters()
        {
            var organizationParam = GetParameter(_organizationId, OrganizationId);
            return new[] { organizationParam };
        }

        private async Task BindDropdownsItems()
        {
            try
            {
                // A missing PackageId falls back to 0, and that 0 is passed on to the
                // organizations query.
                var packageId = (await Menu.Defaults.Value).PackageId ?? 0;

                var organizations = (await OrganizationSharedController.GetPackageO365Organizations(packageId))
                    .OrderBy(o => o.OrganizationName);

                // The "all" entry is added first. Only the fetched organizations are sorted, so it
                // always stays at the top of the list.
                var drodpownItems = new List<Select2Item>
                {
                    new()
                    {
                        Text = LocalizationHelper.Localize<MaintenanceMfa>(this, AllOrganizationsDropdownText),
                        Value = AllOrganizationsDropdownValue
                    }
                };

                drodpownItems.AddRange(organizations.Select(item => new Select2Item
                {
                    Text = item.OrganizationName ?? string.Empty,
                    Value = item.OrganizationId.ToString(CultureInfo.InvariantCulture)
                }));

                _organizations = drodpownItems.ToArray();
            }
            catch (Exception ex)
            {
                // Any exception from either await is shown as a toast instead of being thrown.
                // SetParametersAsync then goes on to read the parameter and re-render with
                // whatever _organizations already held.
                await ErrorHelper.ToastError(JS, ex);
            }
        }
    }
}

/*
 * Builds the service-level dropdown and the VIP checkbox for the user-creation form. At
 * initialization it fetches the package context, and only if the package's groups include
 * ExchangeOnline does it fetch the organization's service levels. Until then ServiceLevels stays
 * null and a spinner is rendered. It subscribes to the cascading Create page's
 * OnOrganizationUserChanged event and unsubscribes in Dispose. That handler can rebuild the list,
 * append the chosen user's level when a package quota allows it, and copy the user's level and VIP
 * flag into the model. Picking a level writes Model.ServiceLevel directly and notifies the parent
 * through OnServiceLevelChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.CreateControls
{
    public class SectionServiceLevel : ComponentBase, IDisposable
    {
        /// <summary>
        /// Fetched once and used only for the ExchangeOnline group check.
        /// </summary>
        private PackageContextUi? _packageContext;
        /// <summary>
        /// Keeps the raw levels so PopulateServiceLevels can rebuild the dropdown without fetching
        /// again.
        /// </summary>
        private ServiceLevelUi[]? _cachedServiceLevels;

        /// <summary>
        /// Null means the levels are not loaded, and the editor shows a spinner instead of the
        /// dropdown.
        /// </summary>
        public DropdownSelectorItem<int>[]? ServiceLevels { get; set; }

        [Inject]
        protected IPackageController PackageController { get; set; } = default!;
        [Inject]
        protected IOrganizationSharedController OrganizationSharedController { get; set; } = default!;
        [Inject]
        protected IPackageQuotasController QuotasController { get; set; } = default!;

        [Parameter]
        public OrgUserCreationModel Model { get; set; } = default!;
        [Parameter]
        public int OrgItemId { get; set; }
        [Parameter]
        public int PackageId { get; set; }
        [Parameter]
        public EventCallback OnServiceLevelsLoaded { get; set; }

        [CascadingParameter(Name = "Page")]
        protected Create? Page { get; set; }
        [Parameter]
        public EventCallback OnServiceLevelChanged { get; set; }

        protected override async Task OnInitializedAsync()
        {
            _packageContext = await PackageController.GetPackageContext(PackageId);

            // A null context or a package without ExchangeOnline skips loading, so ServiceLevels
            // stays null.
            if (_packageContext != null && _packageContext.Groups.Contains(ResourceGroupsUi.ExchangeOnline))
            {
                _cachedServiceLevels = await OrganizationSharedController.GetOrganizationServiceLevels(OrgItemId);
                PopulateServiceLevels();
            }

            if (Page != null)
            {
                // Must be matched by the unsubscription in Dispose, or the page would keep calling
                // a disposed component.
                Page.OnOrganizationUserChanged += ApplyOrganizationUser;
            }

            await base.OnInitializedAsync();
        }

        private void PopulateServiceLevels()
        {
            // Does nothing until the levels have been fetched.
            if (_cachedServiceLevels != null)
            {
                var serviceLevels = _cachedServiceLevels.Select(s => new DropdownSelectorItem<int>(s.LevelId, s.LevelName)).ToList();

                // The placeholder uses key 0, which also acts as "no level". For example, levels
                // {5 Gold, 7 Silver} become [0 placeholder, 5 Gold, 7 Silver].
                serviceLevels.Insert(0, new DropdownSelectorItem<int>(0, LocalizationHelper.Localize<SectionServiceLevel>(this, "SelectServiceLevel")));

                // Replacing the array also discards any level that ApplyOrganizationUser appended
                // earlier.
                ServiceLevels = serviceLevels.ToArray();

                // Если есть слушатели — вызываем
                if (OnServiceLevelsLoaded.HasDelegate)
                {
                    // The callback's task is not awaited, so this method returns before the
                    // listeners finish.
                    OnServiceLevelsLoaded.InvokeAsync();
                }
            }
        }

        private async Task OnServiceLevelSelected(int levelId)
        {
            // Writes the model directly, so no separate populate step is needed for this section.
            Model.ServiceLevel = levelId;

            if (OnServiceLevelChanged.HasDelegate)
            {
                await OnServiceLevelChanged.InvokeAsync();
            }
        }

        /// <summary>
        /// When fromRemoteAd is false, the list is first reset to the cached levels. When it is
        /// true, the current list, including any previously appended level, is kept.
        /// </summary>
        private async Task ApplyOrganizationUser(OrganizationUserUi user, bool fromRemoteAd)
        {
            if (!fromRemoteAd)
            {
                PopulateServiceLevels();
            }

            // сервис выбран, грузим из него доступность VIP учетки
            if (Model.CreationOptions.ServiceLevelsVisible)
            {
                // A LevelId of 0 or less skips the lookup and leaves Model.ServiceLevel unchanged.
                if (user.LevelId > 0)
                {
                    var supportServiceLevel = await OrganizationSharedController.GetSupportServiceLevel(user.LevelId);

                    // The quota name is built from the level name, for example LevelName "Gold"
                    // gives "ServiceLevel.Gold".
                    var quota = await QuotasController.GetQuotaByName(PackageId, $"ServiceLevel.{supportServiceLevel.LevelName}");
                    // presented ends up true only if the list is loaded, the level id is not
                    // already in it, the quota exists, and its allocated value is nonzero. With
                    // list [0, 5, 7], user level 9 and an allocated value of 2, level 9 is
                    // appended. With user level 5, nothing is appended.
                    bool presented = ServiceLevels != null && ServiceLevels.All(x => x.Key != supportServiceLevel.LevelId);
                    presented = presented && quota != null;
                    presented = presented ? quota.QuotaAllocatedValue != 0 : presented;

                    // если уровень SL существует в quotes, но не существует в выпадающем списке ServiceLevels (не указан контроллер в грани), то после выбора пользователя он не будет показываться
                    if (presented)
                    {
                        // Copies the current items and appends the user's level at the end.
                        var itemsList = new List<DropdownSelectorItem<int>>(ServiceLevels);
                        itemsList.Add(new DropdownSelectorItem<int>(supportServiceLevel.LevelId, supportServiceLevel.LevelName));
                        ServiceLevels = itemsList.ToArray();
                    }


                    // Set whether or not the level was appended, so the model can hold an id that
                    // is absent from the list.
                    Model.ServiceLevel = supportServiceLevel.LevelId;
                }

                // The VIP flag is copied only inside the visible-levels branch, so with levels
                // hidden the checkbox keeps its previous value.
                Model.Vip = user.IsVIP;
            }
            // The handler runs from a plain page event rather than an EventCallback, so the
            // re-render has to be requested explicitly.
            StateHasChanged();
        }

        public void Dispose()
        {
            if (Page != null)
            {
                Page.OnOrganizationUserChanged -= ApplyOrganizationUser;
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditorWithLabelFor<int>>(0);
            builder.AddComponentParameter(1, "For", (Expression<Func<int>>)(() => Model.ServiceLevel));
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(content =>
            {
                if (ServiceLevels == null)
                {
                    content.AddMarkupContent(3, "<br>");
                    content.OpenComponent<Spinner>(4);
                    content.CloseComponent();
                    return;
                }

                content.OpenComponent<DropdownSelector<int>>(5);
                content.AddComponentParameter(6, "Items", (IReadOnlyList<DropdownSelectorItem<int>>)ServiceLevels);
                // A value of 0 selects the placeholder entry.
                content.AddComponentParameter(7, "SelectedValue", Model.ServiceLevel);
                content.AddComponentParameter(8, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, OnServiceLevelSelected));
                content.AddComponentParameter(9, "ShowSearch", true);
                content.AddComponentParameter(10, "Class", "styled-as-input");
                content.CloseComponent();
            }));
            builder.CloseComponent();

            // The VIP checkbox renders whether or not the levels have loaded.
            builder.OpenComponent<CheckBoxFor<bool>>(12);
            builder.AddComponentParameter(13, "Class", "selection-control-field");
            builder.AddComponentParameter(14, "For", (Expression<Func<bool>>)(() => Model.Vip));
            builder.AddComponentParameter(15, "Value", Model.Vip);
            builder.AddComponentParameter(16, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => { Model.Vip = value; }));
            builder.CloseComponent();
        }
    }
}

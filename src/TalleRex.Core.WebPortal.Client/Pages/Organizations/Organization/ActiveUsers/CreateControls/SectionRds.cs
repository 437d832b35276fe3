/*
 * Loads the organization's RDS collections once when the component initializes, keeps only the
 * active ones, sorts them, and offers them in a searchable multi-select dropdown inside a labelled
 * editor. The dropdown's change callback stores the chosen ids in SelectedRdsCollections, not in
 * the model. Model.RdsCollections changes only when a caller invokes PopulateModel, so that call
 * has to happen before the model is read or submitted. The render tree is built in code with fixed
 * sequence numbers.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Comparison;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.CreateControls
{
    public class SectionRds : ComponentBase
    {
        [Inject]
        protected IRdsController Controller { get; set; } = default!;

        [Parameter]
        public OrgUserCreationModel Model { get; set; } = default!;
        [Parameter]
        public int OrgItemId { get; set; }

        /// <summary>
        /// Current selection of collection ids. Each dropdown change replaces the whole array. It
        /// starts empty, so calling PopulateModel before any selection writes an empty list.
        /// </summary>
        public int[] SelectedRdsCollections { get; set; } = [];

        /// <summary>
        /// Stays empty until OnInitializedAsync finishes, so a render before the load completes
        /// shows a dropdown with no options.
        /// </summary>
        private DropdownSelectorItem<int>[] _rdsCollectionItems = [];


        protected override async Task OnInitializedAsync()
        {
            // Collections with any status other than Active are dropped before sorting, so they
            // can never be selected.
            var collections = (await this.Controller.GetOrganizationRdsCollections(this.OrgItemId))
               .Where(x => x.CollectionStatus == RdsCollectionStatusUi.Active)
               .ToArray();

            // Sorts in place, so the option order is whatever RdsCollectionUiComparer defines.
            Array.Sort(collections, new RdsCollectionUiComparer());

            this._rdsCollectionItems =
                collections.Select(x => new DropdownSelectorItem<int>(x.Id, x.DisplayName)).ToArray();

            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Заполняет модель выбанными значениями
        /// </summary>
        public void PopulateModel()
        {
                // Builds a new list on every call and replaces whatever Model.RdsCollections held.
                // Each selected id becomes one creation model with only Id set, so ids [3, 8] give
                // two entries.
                Model.RdsCollections = this.SelectedRdsCollections.Select(x => new UserRdsCollectionCreationModel() { Id = x }).ToList();
        }

        private Task OnSelectedRdsCollectionsChanged(IReadOnlyList<int> selectedValues)
        {
            // ToArray makes a separate array, so later changes to the list the dropdown passed in
            // do not alter the stored selection.
            this.SelectedRdsCollections = selectedValues.ToArray();
            // The callback is created with this component as receiver, so Blazor re-renders the
            // section after it completes.
            return Task.CompletedTask;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditorWithLabelFor<List<UserRdsCollectionCreationModel>>>(0);
            // For points at Model.RdsCollections while the dropdown edits SelectedRdsCollections,
            // so the bound model field changes only through PopulateModel.
            builder.AddComponentParameter(1, "For", (Expression<Func<List<UserRdsCollectionCreationModel>>>)(() => Model.RdsCollections));
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<DropdownSelector<int>>(3);
                content.AddComponentParameter(4, "SelectedValues", (IReadOnlyList<int>)this.SelectedRdsCollections);
                content.AddComponentParameter(5, "SelectedValuesChanged", EventCallback.Factory.Create<IReadOnlyList<int>>(this, OnSelectedRdsCollectionsChanged));
                content.AddComponentParameter(6, "Items", (IReadOnlyList<DropdownSelectorItem<int>>)this._rdsCollectionItems);
                content.AddComponentParameter(7, "Multiple", true);
                content.AddComponentParameter(8, "ShowSearch", true);
                content.AddComponentParameter(9, "AllowClear", true);
                content.AddComponentParameter(10, "Class", "styled-as-input");
                // The placeholder text comes from the localization key PlaceHolder.Multiple.
                content.AddComponentParameter(11, "DefaultLabel", LocalizationHelper.Localize<SectionRds>(this, "PlaceHolder.Multiple"));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}

/*
 * Edits the skillsets a certification grants, each paired with a skill level. Skillset definitions
 * come from the Skillsets parameter or, when that is null, from the controller for UserId. The
 * working list is rebuilt from SelectedSkillsets on every parameter set, and each add, remove or
 * level change is sent back through SelectedSkillsetsChanged. The render lists each assignment
 * with a level picker and a remove button, then an add row whose pickers fill the pending fields
 * that AddSkillset consumes.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Shared.Skillset;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.SkillsetDefinitions;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.SkillsetDefinitionsPolicy.Components
{
    public class CertificationSkillsetsSelector : ComponentBase
    {
        [Parameter]
        public int UserId { get; set; }

        [Parameter]
        public CertificationSkillsetAssignmentUi[] SelectedSkillsets { get; set; } = System.Array.Empty<CertificationSkillsetAssignmentUi>();

        [Parameter]
        public EventCallback<CertificationSkillsetAssignmentUi[]> SelectedSkillsetsChanged { get; set; }

        [Parameter]
        public SkillsetDefinitionSettingsUi[] Skillsets { get; set; }

        [Inject]
        public ISkillsetDefinitionsController SkillsetDefinitionsController { get; set; }

        /// <summary>
        /// Stays null until OnInitializedAsync assigns it. OnParametersSetAsync and AddSkillset
        /// both treat null as nothing to look up.
        /// </summary>
        private SkillsetDefinitionSettingsUi[] _availableSkillsets;
        private List<CertificationSkillsetAssignmentUi> _selectedSkillsets = new();
        /// <summary>
        /// Pending values of the add row: the skillset id as the picker's string value, and the
        /// level to grant. AddSkillset reads both and then resets them.
        /// </summary>
        private string _newSkillsetValue = string.Empty;
        private SkillLevelUi _newSkillLevelValue = SkillLevelUi.None;

        /// <summary>
        /// Filled by reference captures in BuildRenderTree and null before the first render, which
        /// is why every Reload call on them is null-conditional.
        /// </summary>
        private SkillsetSelector _newSkillsetSelector;
        private SkillLevelSelector _newSkillLevelSelector;

        /// <summary>
        /// Recomputed on each read, so every render hands the add-row picker the ids already
        /// assigned. For example, assignments for ids 3 and 7 give [3, 7], and those two cannot be
        /// picked again.
        /// </summary>
        private int[] _disabledSkillsetIds => _selectedSkillsets.Select(s => s.SkillsetDefinitionId).ToArray();

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            if (Skillsets == null)
            {
                _availableSkillsets = await SkillsetDefinitionsController.GetSkillsetDefinitions(UserId);
            }
            else
            {
                _availableSkillsets = Skillsets;
            }
        }

        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();

            // The working list is replaced from the parameter on every parameter set, so an entry
            // added here survives a parent re-render only if the parent stores what
            // SelectedSkillsetsChanged sent. ToList copies the list but not its items, so names
            // filled in below are written onto the parent's objects.
            _selectedSkillsets = SelectedSkillsets?.ToList() ?? new List<CertificationSkillsetAssignmentUi>();

            if (_availableSkillsets != null)
            {
                foreach (var skillset in _selectedSkillsets)
                {
                    // Only blank names are filled, taken from the definition with the matching id.
                    // An id with no matching definition keeps its blank name.
                    if (string.IsNullOrEmpty(skillset.SkillsetName))
                    {
                        var definition = _availableSkillsets.FirstOrDefault(s => s.Id == skillset.SkillsetDefinitionId);
                        if (definition != null)
                        {
                            skillset.SkillsetName = definition.Name ?? string.Empty;
                        }
                    }
                }
            }
        }

        private async Task AddSkillset()
        {
            // The pending value must parse as an int; an empty or non-numeric value adds nothing.
            if (string.IsNullOrEmpty(_newSkillsetValue) || !int.TryParse(_newSkillsetValue, out var skillsetId))
            {
                return;
            }

            // Duplicates are refused: if id 7 is already assigned, choosing 7 again returns with
            // no change and no notification.
            if (_selectedSkillsets.Any(s => s.SkillsetDefinitionId == skillsetId))
            {
                return;
            }

            // The id must also exist among the available definitions, which supply the name shown
            // in the row.
            var skillset = _availableSkillsets?.FirstOrDefault(s => s.Id == skillsetId);
            if (skillset == null)
            {
                return;
            }

            var assignment = new CertificationSkillsetAssignmentUi
            {
                SkillsetDefinitionId = skillsetId,
                SkillsetName = skillset.Name ?? string.Empty,
                GrantedSkillLevel = _newSkillLevelValue
            };

            _selectedSkillsets.Add(assignment);
            // Clearing the pending values and reloading both pickers resets the add row, and the
            // new id joins the disabled list on the next render.
            _newSkillsetValue = string.Empty;
            _newSkillLevelValue = SkillLevelUi.None;

            _newSkillsetSelector?.Reload();
            _newSkillLevelSelector?.Reload();

            await NotifySelectionChanged();
        }

        private async Task RemoveSkillset(CertificationSkillsetAssignmentUi skillset)
        {
            // Only the skillset picker is reloaded, because removing an assignment frees its id
            // again while the level choices stay the same.
            _selectedSkillsets.Remove(skillset);

            _newSkillsetSelector?.Reload();

            await NotifySelectionChanged();
        }

        private async Task UpdateSkillLevel(CertificationSkillsetAssignmentUi skillset, SkillLevelUi newLevel)
        {
            // The level is set on the assignment object the list already holds, so the list is
            // current before the parent is told.
            skillset.GrantedSkillLevel = newLevel;
            await NotifySelectionChanged();
        }

        private async Task NotifySelectionChanged()
        {
            if (SelectedSkillsetsChanged.HasDelegate)
            {
                // The parent gets a fresh array rather than the internal list, so later adds or
                // removes here do not alter what it received. The items themselves are still
                // shared.
                await SelectedSkillsetsChanged.InvokeAsync(_selectedSkillsets.ToArray());
            }

            // StateHasChanged runs even when no listener is attached, so the rows and disabled ids
            // re-render.
            StateHasChanged();
        }

        public void Reload()
        {
            _newSkillsetSelector?.Reload();
            _newSkillLevelSelector?.Reload();
            StateHasChanged();
        }

        /// <summary>
        /// Clears assignments and pending values without raising SelectedSkillsetsChanged, so the
        /// next parameter set refills the list from the parent's SelectedSkillsets.
        /// </summary>
        public void Reset()
        {
            _selectedSkillsets.Clear();
            _newSkillsetValue = string.Empty;
            _newSkillLevelValue = SkillLevelUi.None;
            Reload();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed per source position, as Blazor's diffing expects; rows
            // built in the loop reuse the same numbers for each item.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "certification-skillsets-selector");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "mb-3");
            builder.OpenElement(4, "h6");
            builder.AddContent(5, LocalizationHelper.Localize(this, "AssociatedSkillsets"));
            builder.CloseElement();
            builder.CloseElement();

            // With no assignments nothing is listed, and a spinner is shown only while the
            // skillset definitions are still loading.
            if (_selectedSkillsets != null && _selectedSkillsets.Any())
            {
                builder.OpenElement(6, "div");
                builder.AddAttribute(7, "class", "selected-skillsets mb-3");

                // Each row's callbacks close over that row's assignment object, so its level
                // picker and remove button act on that entry alone.
                foreach (var skillset in _selectedSkillsets.ToList())
                {
                    builder.OpenElement(8, "div");
                    builder.AddAttribute(9, "class", "skillset-row d-flex align-items-center mb-2 p-3 border rounded");

                    builder.OpenElement(10, "div");
                    builder.AddAttribute(11, "class", "flex-grow-1");
                    builder.OpenElement(12, "strong");
                    builder.AddContent(13, skillset.SkillsetName);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(14, "\r\n                    ");

                    builder.OpenElement(15, "div");
                    builder.AddAttribute(16, "class", "mx-3");
                    builder.AddAttribute(17, "style", "min-width: 150px;");
                    builder.OpenComponent<SkillLevelSelector>(18);
                    builder.AddComponentParameter(19, "IncludeNoneLevel", false);
                    builder.AddComponentParameter(20, "SelectedValue", skillset.GrantedSkillLevel);
                    builder.AddComponentParameter(21, "SelectedValueChanged",
                        EventCallback.Factory.Create<SkillLevelUi>(this, value => UpdateSkillLevel(skillset, value)));
                    builder.CloseComponent();
                    builder.CloseElement();
                    builder.AddMarkupContent(22, "\r\n                    ");

                    builder.OpenElement(23, "div");
                    builder.OpenComponent<LinkButton>(24);
                    builder.AddComponentParameter(25, "IconClass", "fas fa-trash-alt text-danger");
                    builder.AddComponentParameter(26, "Title", LocalizationHelper.Localize(this, "Remove"));
                    builder.AddComponentParameter(27, "OnClick", EventCallback.Factory.Create(this, () => RemoveSkillset(skillset)));
                    builder.CloseComponent();
                    builder.CloseElement();

                    builder.CloseElement();
                }

                builder.CloseElement();
            }
            else if (_availableSkillsets == null)
            {
                builder.OpenComponent<Spinner>(28);
                builder.AddComponentParameter(29, "DisplayLabel", false);
                builder.CloseComponent();
            }

            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "add-skillset-section");
            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "row");

            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "class", "col-md-6");
            builder.OpenComponent<FormGroup>(36);
            builder.AddAttribute(37, "ChildContent", (RenderFragment)(childBuilder =>
            {
                childBuilder.OpenComponent<SkillsetSelector>(38);
                childBuilder.AddComponentParameter(39, "UserId", (int?)UserId);
                childBuilder.AddComponentParameter(40, "Skillsets", _availableSkillsets);
                childBuilder.AddComponentParameter(41, "DisabledSkillsetIds", (IEnumerable<int>)_disabledSkillsetIds);
                childBuilder.AddComponentParameter(42, "SelectedValue", _newSkillsetValue);
                // Callbacks created with this as receiver re-render this component after they run,
                // which updates the Add button's Disabled state as soon as a skillset is picked.
                childBuilder.AddComponentParameter(43, "SelectedValueChanged",
                    EventCallback.Factory.Create<string>(this, value => { _newSkillsetValue = value; }));
                childBuilder.AddComponentReferenceCapture(44, value => _newSkillsetSelector = (SkillsetSelector)value);
                childBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(45, "\r\n            ");

            builder.OpenElement(46, "div");
            builder.AddAttribute(47, "class", "col-md-4");
            builder.OpenComponent<FormGroup>(48);
            builder.AddAttribute(49, "ChildContent", (RenderFragment)(childBuilder =>
            {
                childBuilder.OpenComponent<SkillLevelSelector>(50);
                childBuilder.AddComponentParameter(51, "IncludeNoneLevel", false);
                childBuilder.AddComponentParameter(52, "SelectedValue", _newSkillLevelValue);
                childBuilder.AddComponentParameter(53, "SelectedValueChanged",
                    EventCallback.Factory.Create<SkillLevelUi>(this, value => { _newSkillLevelValue = value; }));
                childBuilder.AddComponentReferenceCapture(54, value => _newSkillLevelSelector = (SkillLevelSelector)value);
                childBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(55, "\r\n            ");

            builder.OpenElement(56, "div");
            builder.AddAttribute(57, "class", "col-md-2 d-flex align-items-end");
            builder.OpenComponent<Button>(58);
            builder.AddComponentParameter(59, "Style", ButtonStyle.Primary);
            builder.AddComponentParameter(60, "OnClick", EventCallback.Factory.Create(this, AddSkillset));
            // Disabled only while no skillset is pending; AddSkillset still validates the value
            // itself.
            builder.AddComponentParameter(61, "Disabled", string.IsNullOrEmpty(_newSkillsetValue));
            builder.AddAttribute(62, "ChildContent", (RenderFragment)(childBuilder =>
            {
                childBuilder.AddContent(63, LocalizationHelper.Localize(this, "Add"));
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}

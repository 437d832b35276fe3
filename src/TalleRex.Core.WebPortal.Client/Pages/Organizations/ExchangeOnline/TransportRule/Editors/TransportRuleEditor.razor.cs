/*
 * Builds a transport rule editing form in code rather than markup. BuildRenderTree emits five
 * expanded panels whose bodies are render fragments: general fields, three section editors and the
 * rule's properties. Every input writes straight into Model through a ValueChanged callback. The
 * checkbox, dropdown and date helpers each take a base sequence number and add fixed offsets to
 * it, so callers space their bases apart. The activation and expiry checkboxes bind to local
 * flags. Those flags are seeded from Model in OnParametersSet, and toggling them sets or clears
 * the matching date.
 */
using System.Linq.Expressions;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;

using Microsoft.JSInterop;

using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.Editors.Sections;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.DateInput;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule.Enums;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.Editors;

public class TransportRuleEditor : ComponentBase
{
    [Inject] protected IStringLocalizer<TransportRuleEditor> Loc { get; set; } = null!;
    [Inject] protected IJSRuntime JS { get; set; } = null!;
    [Inject] IconsService Icon { get; set; } = null!;
    [Inject] MenuSingleton Menu { get; set; } = null!;
    [Inject] protected NavigationManager NavigationManager { get; set; } = null!;

    /// <summary>
    /// Required, because OnParametersSet and every fragment dereference Model; a null value throws
    /// on the first render.
    /// </summary>
    [Parameter, EditorRequired] public ExchangeOnlineTransportRuleUi Model { get; set; }
    /// <summary>
    /// MinPriority and MaxPriority only reach the NumberInput as its bounds; nothing here clamps
    /// Model.Priority itself.
    /// </summary>
    [Parameter, EditorRequired] public int MinPriority { get; set; }
    [Parameter, EditorRequired] public int MaxPriority { get; set; }

    /// <summary>
    /// Read from the "orgItemId" query string and only forwarded to the section editors.
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    /// <summary>
    /// Chooses which of two priority layouts RenderGeneral emits, and is forwarded to the section
    /// editors.
    /// </summary>
    [Parameter] public bool IsGlobal { get; set; }

    /// <summary>
    /// These mirror whether a date is set, and they decide whether RenderProperties emits the date
    /// editors.
    /// </summary>
    private bool _showActivationDate;
    private bool _showExpiryDate;

    /// <summary>
    /// Re-derived on every parameter set, so a new or re-supplied Model resets both checkboxes to
    /// match its dates.
    /// </summary>
    protected override void OnParametersSet()
    {
        _showActivationDate = Model.ActivationDate.HasValue;
        _showExpiryDate = Model.ExpiryDate.HasValue;
    }

    /// <summary>
    /// Checking sets ActivationDate to today's UTC date at midnight, so toggling at 15:42 UTC
    /// yields that day at 00:00. Unchecking sets it to null, which discards any date already
    /// entered. StateHasChanged queues a render so the date editor appears or disappears.
    /// </summary>
    private bool ShowActivationDate
    {
        get => _showActivationDate;
        set
        {
            _showActivationDate = value;

            Model.ActivationDate = _showActivationDate ? DateTimeOffset.UtcNow.Date : null;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Same pattern as ShowActivationDate: checking sets ExpiryDate to today's UTC midnight, and
    /// unchecking nulls it.
    /// </summary>
    private bool ShowExpiryDate
    {
        get => _showExpiryDate;
        set
        {
            _showExpiryDate = value;
    
            Model.ExpiryDate = _showExpiryDate ? DateTimeOffset.UtcNow.Date : null;
            StateHasChanged();
        }
    }

    /// <summary>
    /// The bases 0, 10, 20, 30 and 40 leave room for the offsets 0 to 4 that RenderPanel adds. Each
    /// header string is a localization key, not display text.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        RenderPanel(builder, 0, "General", RenderGeneral);
        RenderPanel(builder, 10, "Conditions", RenderSection<TransportRuleConditionsEditor>);
        RenderPanel(builder, 20, "Actions", RenderSection<TransportRuleActionsEditor>);
        RenderPanel(builder, 30, "ExceptConditions", RenderSection<TransportRuleExceptConditionsEditor>);
        RenderPanel(builder, 40, "PropertiesOfThisRule", RenderProperties);
    }

    /// <summary>
    /// The body fragment is rendered by CollapsedPanel in its own frame, so its internal sequence
    /// numbers start again at 0 and cannot clash with these.
    /// </summary>
    private void RenderPanel(RenderTreeBuilder builder, int sequence, string headerKey, RenderFragment body)
    {
        builder.OpenComponent<CollapsedPanel>(sequence);
        builder.AddComponentParameter(sequence + 1, "Collapsed", false);
        builder.AddComponentParameter(sequence + 2, "Class", "mt-1");
        builder.AddComponentParameter(sequence + 3, "Header", (RenderFragment)(header => header.AddContent(0, this.Localize(headerKey))));
        builder.AddComponentParameter(sequence + 4, "Body", body);
        builder.CloseComponent();
    }

    /// <summary>
    /// Each nested fragment numbers its frames from 0, because a fragment is a separate render
    /// scope. The name input sits inside a wrapper that shows a trailing edit icon.
    /// </summary>
    private void RenderGeneral(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditorWithLabelFor<string>>(0);
        builder.AddComponentParameter(1, "For", (Expression<Func<string>>)(() => Model.Name));
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<TrailingIconWrapper>(0);
            content.AddComponentParameter(1, "IconClass", Icon.Class(IconUi.Edit, IconSize.Medium));
            content.AddComponentParameter(2, "ChildContent", (RenderFragment)(inner =>
            {
                inner.OpenComponent<TextInput<string>>(0);
                inner.AddComponentParameter(1, "Value", Model.Name);
                inner.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.Name = value));
                inner.CloseComponent();
            }));
            content.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<EditorWithLabelFor<string>>(3);
        builder.AddComponentParameter(4, "For", (Expression<Func<string>>)(() => Model.Comments));
        builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<TextAreaInput>(0);
            content.AddComponentParameter(1, "Value", Model.Comments);
            content.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.Comments = value));
            content.CloseComponent();
        }));
        builder.CloseComponent();

        // The branches use distinct sequence ranges (6 to 8 and 9 to 11). If IsGlobal changes, the
        // diff therefore replaces the priority editor instead of reusing one shaped differently.
        // Global rules get an "Order" label with no hint; others use the field's own label plus a
        // localized hint.
        if (IsGlobal)
        {
            builder.OpenComponent<EditorWithLabel>(6);
            builder.AddComponentParameter(7, "Label", this.Localize("Order"));
            builder.AddComponentParameter(8, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<EditorWithValidatiorFor<int>>(0);
                content.AddComponentParameter(1, "For", (Expression<Func<int>>)(() => Model.Priority));
                content.AddComponentParameter(2, "ChildContent", PriorityInput(null));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }
        else
        {
            builder.OpenComponent<EditorWithLabelFor<int>>(9);
            builder.AddComponentParameter(10, "For", (Expression<Func<int>>)(() => Model.Priority));
            builder.AddComponentParameter(11, "ChildContent", PriorityInput(this.Localize("PriorityHint")));
            builder.CloseComponent();
        }

        // The Enabled checkbox takes sequences 12 to 15, after both priority branches.
        RenderCheckBox(builder, 12, () => Model.Enabled, Model.Enabled, value => Model.Enabled = value);
    }

    /// <summary>
    /// With a null hint the Hint parameter is left out entirely, and sequence 3 is skipped. That is
    /// allowed because sequence numbers only have to stay in source order, not be contiguous.
    /// </summary>
    private RenderFragment PriorityInput(string? hint) => builder =>
    {
        builder.OpenComponent<NumberInput<int>>(0);
        builder.AddComponentParameter(1, "Max", MaxPriority);
        builder.AddComponentParameter(2, "Min", MinPriority);
        if (hint != null)
            builder.AddComponentParameter(3, "Hint", hint);
        builder.AddComponentParameter(4, "Value", Model.Priority);
        builder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<int>(this, value => Model.Priority = value));
        builder.CloseComponent();
    };

    /// <summary>
    /// All three section editors receive the same four parameters. ModelChanged reassigns this
    /// component's Model to the instance the section reports, and a later parameter set from the
    /// parent replaces it again.
    /// </summary>
    private void RenderSection<TSection>(RenderTreeBuilder builder) where TSection : Microsoft.AspNetCore.Components.IComponent
    {
        builder.OpenComponent<TSection>(0);
        builder.AddComponentParameter(1, "OrgItemId", OrgItemId);
        builder.AddComponentParameter(2, "IsGlobal", IsGlobal);
        builder.AddComponentParameter(3, "Model", Model);
        // The callback is created with this as receiver, so invoking it re-renders this editor
        // after Model is reassigned.
        builder.AddComponentParameter(4, "ModelChanged", EventCallback.Factory.Create<ExchangeOnlineTransportRuleUi>(this, value => Model = value));
        builder.CloseComponent();
    }

    /// <summary>
    /// Bases step by 10 while the helpers use at most +3. The date editors at 30 and 50 keep their
    /// slots whether or not they are emitted, so toggling a date does not shift the later controls.
    /// </summary>
    private void RenderProperties(RenderTreeBuilder builder)
    {
        RenderEnumDropdown(builder, 0, () => Model.SetAuditSeverity, Model.SetAuditSeverity, value => Model.SetAuditSeverity = value);

        builder.OpenComponent<EditorWithLabelFor<ExchangeOnlineTransportRuleMode>>(10);
        builder.AddComponentParameter(11, "For", (Expression<Func<ExchangeOnlineTransportRuleMode>>)(() => Model.Mode));
        builder.AddComponentParameter(12, "Class", "d-block w-100");
        builder.AddComponentParameter(13, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<RadioEnum<ExchangeOnlineTransportRuleMode>>(0);
            content.AddComponentParameter(1, "ItemClass", "mb-1");
            content.AddComponentParameter(2, "Inline", false);
            content.AddComponentParameter(3, "SelectedItem", Model.Mode);
            content.AddComponentParameter(4, "SelectedItemChanged", EventCallback.Factory.Create<ExchangeOnlineTransportRuleMode>(this, value => Model.Mode = value));
            content.CloseComponent();
        }));
        builder.CloseComponent();

        // Binds to the ShowActivationDate property rather than Model, so that its setter runs and
        // fills or clears the date.
        RenderCheckBox(builder, 20, () => ShowActivationDate, ShowActivationDate, value => ShowActivationDate = value);
        // Reads the flag after the checkbox, so the editor appears in the same render in which the
        // flag became true.
        if (ShowActivationDate)
            RenderDateEditor(builder, 30, () => Model.ActivationDate, Model.ActivationDate, value => Model.ActivationDate = value);

        RenderCheckBox(builder, 40, () => ShowExpiryDate, ShowExpiryDate, value => ShowExpiryDate = value);
        if (ShowExpiryDate)
            RenderDateEditor(builder, 50, () => Model.ExpiryDate, Model.ExpiryDate, value => Model.ExpiryDate = value);

        // StopRuleProcessing and RuleErrorAction are both bound as plain bools through the same
        // checkbox helper.
        RenderCheckBox(builder, 60, () => Model.StopRuleProcessing, Model.StopRuleProcessing, value => Model.StopRuleProcessing = value);
        RenderCheckBox(builder, 70, () => Model.RuleErrorAction, Model.RuleErrorAction, value => Model.RuleErrorAction = value);

        RenderEnumDropdown(builder, 80, () => Model.SenderAddressLocation, Model.SenderAddressLocation, value => Model.SenderAddressLocation = value);
    }

    /// <summary>
    /// Uses offsets 0 to 3 from sequence. The field expression tells CheckBoxFor which member it
    /// represents, while value and setValue carry the actual data, so all three must refer to the
    /// same member.
    /// </summary>
    private void RenderCheckBox(RenderTreeBuilder builder, int sequence, Expression<Func<bool>> field, bool value, Action<bool> setValue)
    {
        builder.OpenComponent<CheckBoxFor<bool>>(sequence);
        builder.AddComponentParameter(sequence + 1, "For", field);
        builder.AddComponentParameter(sequence + 2, "Value", value);
        builder.AddComponentParameter(sequence + 3, "ValueChanged", EventCallback.Factory.Create<bool>(this, setValue));
        builder.CloseComponent();
    }

    /// <summary>
    /// The nullable TEnum lets "no selection" round-trip as null. DropdownEnum is typed on the
    /// non-nullable enum but receives and reports TEnum?. Offsets 0 to 3 are used.
    /// </summary>
    private void RenderEnumDropdown<TEnum>(RenderTreeBuilder builder, int sequence, Expression<Func<TEnum?>> field, TEnum? value, Action<TEnum?> setValue)
        where TEnum : struct, Enum
    {
        builder.OpenComponent<EditorWithLabelFor<TEnum?>>(sequence);
        builder.AddComponentParameter(sequence + 1, "For", field);
        builder.AddComponentParameter(sequence + 2, "Class", "d-block w-100");
        // The inner fragment captures value and setValue from this call, so each dropdown stays
        // bound to its own member even though the helper is shared.
        builder.AddComponentParameter(sequence + 3, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<DropdownEnum<TEnum>>(0);
            content.AddComponentParameter(1, "Class", "mr-1");
            content.AddComponentParameter(2, "Value", value);
            content.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<TEnum?>(this, setValue));
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// DateInput and TimeSelector receive the same value and the same setter, so each one writes
    /// back the whole DateTime?. A change in either piece therefore replaces the single stored
    /// value that both read on the next render.
    /// </summary>
    private void RenderDateEditor(RenderTreeBuilder builder, int sequence, Expression<Func<DateTime?>> field, DateTime? value, Action<DateTime?> setValue)
    {
        builder.OpenComponent<EditorWithLabelFor<DateTime?>>(sequence);
        builder.AddComponentParameter(sequence + 1, "For", field);
        builder.AddComponentParameter(sequence + 2, "Class", "w-100");
        builder.AddComponentParameter(sequence + 3, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<DateInput>(0);
            content.AddComponentParameter(1, "Class", "w-auto");
            content.AddComponentParameter(2, "Value", value);
            content.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, setValue));
            content.CloseComponent();

            // Sequence 4 follows DateInput's frames 0 to 3 inside this fragment, keeping the
            // numbering increasing.
            content.OpenComponent<TimeSelector>(4);
            content.AddComponentParameter(5, "Class", "w-auto");
            content.AddComponentParameter(6, "Value", value);
            content.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, setValue));
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }
}

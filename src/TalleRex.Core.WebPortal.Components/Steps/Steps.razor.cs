using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Components.Steps;

/// <summary>
/// The tab collection component.
/// </summary>
/// <typeparam name="T"></typeparam>
public class Steps<T> : ComponentBase
{

    [CascadingParameter] public ViewMode ViewMode { get; set; }
    /// <summary>
    /// Item labels.
    /// </summary>
    [Parameter] public RenderFragment Items { get; set; } = default!;

    /// <summary>
    /// Content template.
    /// </summary>
    [Parameter] public RenderFragment Content { get; set; } = default!;

    /// <summary>
    /// Specify whether step content should be rendered eagerly.
    /// </summary>
    [Parameter] public StepsRenderMode RenderMode { get; set; }

    /// <summary>
    /// Currently selected step name.
    /// </summary>
    [Parameter] public T SelectedStepId { get; set; } = default!;

    /// <summary>
    /// Called whenever selected step name changes.
    /// </summary>
    [Parameter] public EventCallback<T> SelectedStepIdChanged { get; set; }

    /// <summary>
    /// Gets or sets the Cancel button Caption.
    /// </summary>
    [Parameter] public string CancelButtonCaption { get; set; } = "Cancel";
    /// <summary>
    /// Gets or sets the Next button Caption.
    /// </summary>
    [Parameter] public string NextButtonCaption { get; set; } = "Next";

    /// <summary>
    /// Gets or sets the Done button Caption.
    /// </summary>
    [Parameter] public string DoneButtonCaption { get; set; } = "Done";

    /// <summary>
    /// Gets or sets the Previous button Caption.
    /// </summary>
    [Parameter] public string PreviousButtonCaption { get; set; } = "Previous";

    /// <summary>
    /// Whether the Cancel button is visible or not
    /// </summary>
    [Parameter] public bool IsCancelButtonVisible { get; set; }
    /// <summary>
    /// Whether the Done button is visible or not
    /// </summary>
    [Parameter] public bool IsDoneButtonVisible { get; set; }

    /// <summary>
    /// Step ids reported by the step labels, in the order they first initialized; duplicates and
    /// null ids are ignored.
    /// </summary>
    private List<T> _stepItems = [];
    /// <summary>
    /// Step ids reported by the step panels. Navigation and first/last checks prefer this list over
    /// the label list.
    /// </summary>
    private List<T> _stepPanels = [];

    /// <summary>
    /// Gets or sets the Cancel Button Url
    /// </summary>
    [Parameter] public string CancelButtonNavigateUrl { get; set; } = "#";

    /// <inheritdoc />
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // The step labels register with this instance only as they render inside the label list, so
        // the list is emitted whenever Items is given.
        RenderFragment body = builder =>
        {
            if (Items is not null)
            {
                builder.OpenElement(10, "ol");
                // The arrow style is added only when the view mode is not the one that GetIsVw
                // detects.
                builder.AddAttribute(11, "class", "steps breadcrumb breadcrumb-lg " + (!ViewModeHelper.GetIsVw(this.ViewMode) ? "breadcrumb-arrow" : string.Empty));
                builder.AddAttribute(12, "b-ifv3u3mx9o");
                builder.AddContent(13, Items);
                builder.CloseElement();
            }

            if (Content is not null)
            {
                builder.OpenElement(14, "div");
                builder.AddAttribute(15, "class", "step-content");
                builder.AddAttribute(16, "b-ifv3u3mx9o");
                builder.AddContent(17, Content);
                builder.CloseElement();
            }
        };

        // The three cascading values nest outward: this instance, then the selected id, then the
        // render mode around the body, so steps and panels can read all three.
        RenderFragment renderModeValue = builder =>
        {
            builder.OpenComponent<CascadingValue<StepsRenderMode>>(7);
            builder.AddAttribute(8, "Value", RenderMode);
            builder.AddAttribute(9, "ChildContent", body);
            builder.CloseComponent();
        };

        RenderFragment selectedStepValue = builder =>
        {
            builder.OpenComponent<CascadingValue<T>>(4);
            builder.AddAttribute(5, "Value", SelectedStepId);
            builder.AddAttribute(6, "ChildContent", renderModeValue);
            builder.CloseComponent();
        };

        __builder.OpenComponent<CascadingValue<Steps<T>>>(0);
        __builder.AddAttribute(1, "Value", this);
        // IsFixed is set because this instance never changes, so descendants are not re-rendered
        // when it re-renders.
        __builder.AddAttribute(2, "IsFixed", true);
        __builder.AddAttribute(3, "ChildContent", selectedStepValue);
        __builder.CloseComponent();
    }

    /// <summary>
    /// Called by each step label as it initializes, which makes label order follow render order.
    /// </summary>
    internal void NotifyStepInitialized(T stepId)
    {
        if (stepId is not null && !_stepItems.Contains(stepId))
        {
            _stepItems.Add(stepId);
        }
    }

    internal void NotifyStepPanelInitialized(T stepId)
    {
        if (stepId is not null && !_stepPanels.Contains(stepId))
        {
            _stepPanels.Add(stepId);
        }
    }

    /// <summary>
    /// Only panels unregister, so a removed panel drops out of navigation while its label id stays
    /// listed.
    /// </summary>
    internal void NotifyStepPanelRemoved(T stepId)
    {
        if (stepId is not null && _stepPanels.Contains(stepId))
        {
            _stepPanels.Remove(stepId);
        }
    }

    /// <summary>
    /// Select the previous step.
    /// </summary>
    public Task SelectPreviousStep()
    {
        // Falls back to the label ids when no panel has registered, so Previous still works with
        // labels alone.
        var list = _stepPanels.Count > 0 ? _stepPanels : _stepItems;
        var idx = list.FindIndex(x => EqualityComparer<T>.Default.Equals(x, SelectedStepId));

        // Covers both the first step and a selected id that is not in the list (index -1); neither
        // changes the selection.
        if (idx <= 0)
        {
            return Task.CompletedTask; // first step
        }

        return SelectTab(list[idx - 1]);
    }

    /// <summary>
    ///Selects the next step.
    /// </summary>
    public Task SelectNextStep()
    {
        // Unlike Previous, Next uses only the panel list, so with no panels registered it does
        // nothing.
        if (!_stepPanels.Any())
        {
            return Task.CompletedTask;
        }

        var idx = _stepPanels.FindIndex(x => EqualityComparer<T>.Default.Equals(x, SelectedStepId));

        // Returns without change when the selected id is unknown or is already the last panel.
        if (idx < 0 || idx + 1 >= _stepPanels.Count)
        {
            return Task.CompletedTask;
        }

        return SelectTab(_stepPanels[idx + 1]);
    }

    private async Task SelectTab(T stepId)
    {
        // The local value is set before the callback so the next render shows the new step even if
        // the parent does not bind the value back.
        SelectedStepId = stepId;
        await SelectedStepIdChanged.InvokeAsync(stepId);
        // InvokeAsync marshals the re-render onto the renderer's context, since this may be called
        // from outside it.
        await InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Check if current step is the first one for get the correct behavior of Previous Button
    /// </summary>
    /// <param name="stepId"></param>
    public bool IsFirstStep(T stepId)
    {
        // Both checks return false when no panels have registered.
        return _stepPanels.Count > 0 && EqualityComparer<T>.Default.Equals(_stepPanels[0], stepId);
    }
    /// <summary>
    /// Check if current step is the last one for get the correct behavior of Next Button
    /// </summary>
    /// <param name="stepId"></param>
    public bool IsLastStep(T stepId)
    {
        return _stepPanels.Count > 0 && EqualityComparer<T>.Default.Equals(_stepPanels[^1], stepId);
    }
}

/*
 * Shows one step's content inside a parent Steps wizard and drives navigation from it. On
 * initialization it registers its StepId with the parent Steps and StepsContent and copies the
 * button settings from Steps, using localized defaults where Steps gives none. Disposal
 * unregisters the id again. Forward navigation can be vetoed by BeforeStepChanged, and child
 * content can lock the Next button through DisableNextButton and EnableNextButton.
 */
using Microsoft.Extensions.Localization;

namespace TalleRex.Core.WebPortal.Components.Steps;

/// <summary>
/// Display children elements when the current step id is selected. The step id is given by the parent steps component.
/// </summary>
public partial class StepPanel<T> : ComponentBase, IDisposable
{
    private bool _isCancelButtonVisible;
    private bool _isDoneButtonVisible;
    private bool _nextButtonDisabled;
    /// <summary>
    /// Updated only while this panel is active, so it keeps its last value after another step is
    /// selected.
    /// </summary>
    private bool _lazyLoaded;

    [CascadingParameter]
    public ViewMode ViewMode { get; set; }

    /// <summary>
    /// Identifier of the step.
    /// </summary>
    [Parameter] public T StepId { get; set; }
    
    /// <summary>
    /// Before the step changed event.
    /// </summary>
    [Parameter] public Func<Task<bool>> BeforeStepChanged { get; set; }
    
    /// <summary>
    /// Parent steps, cascading parameter.
    /// </summary>
    [CascadingParameter] protected Steps<T> Steps { get; set; }
    
    /// <summary>
    /// Parent steps content, cascading parameter.
    /// </summary>
    [CascadingParameter] protected StepsContent<T> StepsContent { get; set; }
    
    /// <summary>
    /// Current selected step id, cascading parameter.
    /// </summary>
    [CascadingParameter] protected T SelectedStepId { get; set; }
    
    /// <summary>
    /// Current user selected render mode, cascading parameter.
    /// </summary>
    [CascadingParameter] protected StepsRenderMode? RenderMode { get; set; }
    
    /// <summary>
    /// Renders the step content to the component.
    /// </summary>
    [Parameter] public RenderFragment ChildContent { get; set; }

    [Inject]
    protected IStringLocalizer<StepPanel<T>> Localizer { get; set; }
    
    private string _cancelButtonCaption { get; set; }
    private string _nextButtonCaption { get; set; }
    private string _doneButtonCaption { get; set; }
    private string _previousButtonCaption { get; set; }
    private string _cancelButtonNavigateUrl { get; set; }

    
    /// <summary>
    /// Uses the default equality comparer, so when both ids are null the panel counts as active.
    /// </summary>
    private bool Active => EqualityComparer<T>.Default.Equals(SelectedStepId, StepId);
    private StepsRenderMode RenderModeInternal => RenderMode ?? default;

    protected override void OnInitialized()
    {
        Steps?.NotifyStepPanelInitialized(StepId);
        StepsContent?.NotifyStepPanelInitialized(StepId);

        // Without a parent Steps the Cancel button is hidden and the Done button is shown.
        _isCancelButtonVisible = Steps?.IsCancelButtonVisible ?? false;
        _isDoneButtonVisible = Steps?.IsDoneButtonVisible ?? true;

        // Captions and the cancel URL are read once here, so later changes on Steps do not reach
        // an already initialized panel.
        _cancelButtonCaption = Steps?.CancelButtonCaption ?? Localizer?["Cancel"];
        _nextButtonCaption = Steps?.NextButtonCaption ?? Localizer?["Next"];
        _doneButtonCaption = Steps?.DoneButtonCaption ?? Localizer?["Done"];
        _previousButtonCaption = Steps?.PreviousButtonCaption ?? Localizer?["Previous"];
        _cancelButtonNavigateUrl = Steps?.CancelButtonNavigateUrl ?? "#";

        base.OnInitialized();
    }

    protected override Task OnParametersSetAsync()
    {
        if (Active)
        {
            // Becomes true when this panel is active and the render mode is LazyLoad, and false
            // when it is active in any other mode.
            _lazyLoaded = RenderModeInternal == StepsRenderMode.LazyLoad;
        }

        return base.OnParametersSetAsync();
    }

    public void DisableNextButton()
    {
        _nextButtonDisabled = true;
        // The flag is not a parameter, so the panel has to request its own re-render.
        StateHasChanged();
    }

    public void EnableNextButton()
    {
        _nextButtonDisabled = false;
        StateHasChanged();
    }

    private async Task NavigateToPrevious()
    {
        if (Steps is not null)
        {
            await Steps.SelectPreviousStep();
        }
    }

    private async Task NavigateToNext()
    {
        if (Steps is null)
        {
            return;
        }

        if (BeforeStepChanged is not null)
        {
            // A false result leaves the current step selected.
            if (await BeforeStepChanged())
            {
                await Steps.SelectNextStep();
            }
        }
        else
        {
            await Steps.SelectNextStep();
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        // Unregistering is done only on the explicit dispose path.
        if (!disposing)
        {
            return;
        }
        
        // Removes this id from both parents so they no longer count a panel that has left the
        // render tree.
        Steps?.NotifyStepPanelRemoved(StepId);
        StepsContent?.NotifyStepPanelRemoved(StepId);
        
    }
}

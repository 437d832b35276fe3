/*
 * Lays out a page as a Panel whose body holds a MessageBox above a container div with the page
 * content, and drives a global spinner from the ShowSpinner parameter. The MessageBox instance is
 * captured while rendering and exposed to the page, so it is set only after this component has
 * rendered. After each render the spinner is shown or hidden to match ShowSpinner. A one-slot
 * semaphore guards the single spinner handle, and disposal hides any spinner before disposing the
 * semaphore.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;

namespace TalleRex.Core.WebPortal.Components.FormGroups
{
    public class PageContainer : ComponentBase, IAsyncDisposable
    {
        /// <summary>
        /// Handle of the spinner now shown, or null when none is shown; HideSpinner ends it by
        /// disposing this handle.
        /// </summary>
        private GlobalSpinner? _spinner;
        /// <summary>
        /// Lets only one show or hide run at a time, so overlapping after-render calls cannot
        /// create two spinners or dispose one twice.
        /// </summary>
        private SemaphoreSlim _spinnerSemaphore = new(1, 1);

        [Inject]
        private IJSRuntime Js { get; set; } = default!;
        /// <summary>
        /// Null until the reference capture below runs during the first render, so read it only
        /// after that.
        /// </summary>
        public FormControls.MessageBox.MessageBox MessageBox { get; private set; } = default!;

        [Parameter]
        public string? Title { get; set; }

        [Parameter]
        public RenderFragment? ChildContent { get; set; }

        [Parameter]
        public RenderFragment? ToolbarActions { get; set; }

        [Parameter]
        public bool ShowSpinner { get; set; }

        [Parameter]
        public string? IconClass { get; set; }

        [Parameter]
        public string? Class { get; set; }

        [Parameter]
        public string? ContainerClass { get; set; } = "container";

        [Parameter]
        public string? BodyClass { get; set; } = "panel-body";

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Panel>(0);
            builder.AddComponentParameter(1, "Title", Title);
            builder.AddComponentParameter(2, "IconClass", IconClass);
            builder.AddComponentParameter(3, "Class", Class);
            builder.AddComponentParameter(4, "BodyClass", BodyClass);
            builder.AddAttribute(5, "ToolbarActions", (RenderFragment)(toolbar =>
            {
                toolbar.AddContent(6, ToolbarActions);
            }));
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<FormControls.MessageBox.MessageBox>(8);
                content.AddComponentParameter(9, "Class", "mb-4");
                // Runs whenever the MessageBox is rendered, keeping the property pointed at the
                // live instance.
                content.AddComponentReferenceCapture(10, value =>
                {
                    MessageBox = (FormControls.MessageBox.MessageBox)value;
                });
                content.CloseComponent();
                content.AddMarkupContent(11, "\r\n        ");
                content.OpenElement(12, "div");
                content.AddAttribute(13, "class", ContainerClass);
                content.AddContent(14, ChildContent);
                content.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Runs after every render, not only the first, so a change to ShowSpinner takes effect
        /// after the next render. A repeat call in the same state returns without taking the
        /// semaphore.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (ShowSpinner)
                await ShowSpinnerAsync();
            else
                await HideSpinner();
 
            await base.OnAfterRenderAsync(firstRender);
        }

        private async Task ShowSpinnerAsync()
        {
            if (_spinner == null)
            {
                await _spinnerSemaphore.WaitAsync();
                try
                {
                    // Checked again inside the lock, because another call may have created the
                    // spinner while this one waited.
                    if (_spinner == null)
                        _spinner = await JsHelper.ShowSpinner(Js);
                }
                finally
                {
                    _spinnerSemaphore.Release();
                }
            }
        }

        private async Task HideSpinner()
        {
            if (_spinner != null)
            {
                await _spinnerSemaphore.WaitAsync();
                try
                {
                    if (_spinner != null)
                    {
                        await _spinner.DisposeAsync();
                        // The field is cleared only after the handle is disposed, still under the
                        // lock, so a show that was waiting then sees null and creates a fresh
                        // spinner.
                        _spinner = null;
                    }
                }
                finally
                {
                    _spinnerSemaphore.Release();
                }
            }
        }

        /// <summary>
        /// Hides any spinner first, because HideSpinner still needs the semaphore, and only then
        /// disposes the semaphore.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            await HideSpinner();
            _spinnerSemaphore.Dispose();
        }
    }
}

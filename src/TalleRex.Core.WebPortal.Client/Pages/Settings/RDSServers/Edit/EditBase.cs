namespace TalleRex.Core.WebPortal.Client.Pages.Settings.RDSServers.Edit
{
    using Helpers;

    using Microsoft.AspNetCore.Components;
    using Microsoft.JSInterop;

    using TalleRex.Core.WebPortal.Client.Shared.Notifications;
    using TalleRex.Core.WebPortal.Controllers.Organizations.Rds;

    /// <summary>
    /// Represents the EditRds index page.
    /// </summary>
    public class EditBase : ComponentBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EditBase"/> class.
        /// </summary>
        protected EditBase()
        {
        }

        /// <summary>
        /// Gets or sets the EditRds identifier.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "id")]
        public int? Identity { get; set; }

        /// <summary>
        /// Gets or sets the background actions.
        /// </summary>
        [CascadingParameter] public BackgroundActions? BackgroundActions { get; set; }

        /// <summary>
        /// Gets or sets the controller.
        /// </summary>
        [Inject]
        public IRdsController Controller { get; set; } = null!;

        /// <summary>
        /// Gets or sets the js.
        /// </summary>
        [Inject]
        public IJSRuntime Js { get; set; } = null!;

        /// <summary>
        /// Gets or sets a boolean value indicating whether this instance is loading.
        /// </summary>
        protected bool IsLoading { get; set; }

        /// <summary>
        /// Called on initialization.
        /// </summary>
        /// <returns>No value is returned.</returns>
        protected override async Task OnInitializedAsync()
        {
            // Set before the try so the page shows its loading state for the whole of
            // InitializeAsync; it is cleared after the catch, so a failed load still stops
            // loading.
            IsLoading = true;
            try
            {
                // Runs before the base call, so a derived page's data is loaded first; an
                // exception here also skips the base call.
                await InitializeAsync();
                await base.OnInitializedAsync();
            }
            catch (Exception ex)
            {
                // Any failure is shown to the user as a toast instead of being rethrown, so the
                // page still renders with whatever data was loaded.
                await ErrorHelper.ToastError(Js, ex);
            }

            IsLoading = false;
        }

        /// <summary>
        /// Initialize the data.
        /// </summary>
        /// <returns>No value is returned.</returns>
        protected virtual async Task InitializeAsync()
        {
            // Default is a no-op; derived pages override this to fetch their data.
            await Task.CompletedTask;
        }
    }
}

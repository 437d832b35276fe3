/*
 * Backs an authorized page for the Azure file share details route in the main layout. It binds
 * customerId, customerName and view from the query string, builds a SupportedDocumentLangs from an
 * injected localizer at construction, and refuses to initialize without a customer id.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Lang;
using TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.Dashboards.AzureBackupsDashboard.Details.AzureFileShare
{
    [Authorize]
    [Layout(typeof(Shared.MainLayout))]
    [Route("/dashboards/azure-backups-dashboard/details/azure-file-share")]
    public partial class Index
    {
        [Inject]
        private IJSRuntime Js { get; set; } = null!;

        [Parameter]
        [SupplyParameterFromQuery(Name = "customerId")]
        public int? CustomerId { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "customerName")]
        public string? CustomerName { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "view")]
        public string? View { get; set; }

        public SupportedDocumentLangs SupportedDocumentLangs { get; }

        /// <summary>
        /// The localizer comes through constructor injection, so the wrapper exists before any
        /// parameter is set.
        /// </summary>
        public Index(IStringLocalizer<SupportedDocumentLangs> localizer)
        {
            SupportedDocumentLangs = new SupportedDocumentLangs(localizer);
        }

        protected override void OnInitialized()
        {
            // Throwing before base.OnInitialized stops initialization when the query lacks
            // customerId.
            if (CustomerId is null) throw new ArgumentNullException(nameof(CustomerId));
            base.OnInitialized();
        }
    }
}

/*
 * Authorized Microsoft 365 backup details page in the main layout that reads customerId,
 * customerName and view from the query string. Construction turns the injected localizer into a
 * SupportedDocumentLangs instance, and OnInitialized throws ArgumentNullException if no customerId
 * was supplied, so later lifecycle steps can treat CustomerId as present.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Dto.BackupManager;
using TalleRex.Core.WebPortal.Lang;
using TalleRex.Core.WebPortal.Shared.Consts;
using System.Text.Json;

namespace TalleRex.Core.WebPortal.Client.Pages.Dashboards.AzureBackupsDashboard.Details.Microsoft365Backup
{
    [Authorize]
    [Layout(typeof(Shared.MainLayout))]
    [Route("/dashboards/azure-backups-dashboard/details/microsoft-365-backup")]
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
        /// Constructor injection supplies the localizer; the property has no setter, so the wrapper
        /// cannot be swapped after construction.
        /// </summary>
        public Index(IStringLocalizer<SupportedDocumentLangs> localizer)
        {
            SupportedDocumentLangs = new SupportedDocumentLangs(localizer);
        }

        protected override void OnInitialized()
        {
            // The string parameters customerName and view may still be null; only CustomerId is
            // checked.
            if (CustomerId is null) throw new ArgumentNullException(nameof(CustomerId));
            base.OnInitialized();
        }
    }
}

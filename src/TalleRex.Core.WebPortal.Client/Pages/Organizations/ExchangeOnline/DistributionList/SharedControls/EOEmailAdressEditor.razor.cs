/*
 * Edits an organization email address as an account name plus a domain, writing both parts into
 * the bound Email object in place. Each change is pushed to the parent through EmailChanged and
 * then reported to the edit context through NotifyFieldChanged.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Shared.Organization;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Client.Shared.Organization.EmailAddress;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DistributionList.SharedControls
{
    public partial class EOEmailAdressEditor : EditorComponentBase
    {
        [Parameter, EditorRequired] public int OrgItemId { get; set; }
        [Parameter] public bool ShowOnlyMosDomains { get; set; }
        [Parameter] public bool IsNotUploadDomains { get; set; }
        /// <summary>
        /// Defaults to a new address so the handlers can assign its parts before any parameter is
        /// bound.
        /// </summary>
        [Parameter] public OrgEmailAddress Email { get; set; } = new();
        [Parameter] public EventCallback<OrgEmailAddress> EmailChanged { get; set; }
        [Parameter] public bool UseDropdownSelector { get; set; }

        /// <summary>
        /// Keeps the whole selected domain for the domain selector, while Email receives only its
        /// DomainName.
        /// </summary>
        private OrganizationDomainNameUi _domain = new();


        private async Task OnDomainChanged(OrganizationDomainNameUi arg)
        {
            _domain = arg;
            Email.DomainName = arg.DomainName;
            await OnEmailChangedInternal();
        }

        private async Task OnAccountNameChanged(ChangeEventArgs arg)
        {
            // A null event value yields a null AccountName instead of an empty string.
            Email.AccountName = arg.Value?.ToString();
            await OnEmailChangedInternal();
        }

        /// <summary>
        /// Virtual so derived editors can change what happens after either part changes; the parent
        /// is updated before the edit context is notified.
        /// </summary>
        protected virtual async Task OnEmailChangedInternal()
        {
            if (EmailChanged.HasDelegate)
                await EmailChanged.InvokeAsync(Email);

            NotifyFieldChanged();
        }
    }
}

/*
 * Loads an organization's domains once at startup, unless IsNotUploadDomains is set, and turns
 * them into dropdown items whose value and label are both the domain name. It then preselects a
 * domain. If InitialDomainName is null or empty, it picks the one marked as default; otherwise it
 * picks the one with that exact name. Each non-null selection, whether set at startup or by
 * OnDomainNameSelected, goes through SelectedDomain. That setter copies it into OrganizationDomain
 * and raises OrganizationDomainChanged, so a parent's two-way binding follows it.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Client.Shared.Organization
{
    public partial class DomainSelector : ComponentBase
    {
        [Parameter, EditorRequired]
        public int OrgItemId { get; set; }

        [Parameter]
        public bool ShowOnlyMosDomains { get; set; }

        [Parameter]
        public bool IsNotUploadDomains { get; set; }

        [Parameter]
        public string Class { get; set; }

        [Parameter]
        public OrganizationDomainNameUi OrganizationDomain { get; set; } = new OrganizationDomainNameUi();

        [Parameter]
        public EventCallback<OrganizationDomainNameUi> OrganizationDomainChanged { get; set; }

        [Parameter]
        public string? InitialDomainName { get; set; }

        [Parameter]
        public bool UseDropdownSelector { get; set; }

        private OrganizationDomainNameUi SelectedDomain
        {
            get => _selectedDomain;
            // A null value is stored but is neither copied nor reported, so OrganizationDomain
            // keeps its previous instance.
            set
            {
                _selectedDomain = value;

                if (_selectedDomain != null)
                {
                    OrganizationDomain = _selectedDomain;

                    if (OrganizationDomainChanged.HasDelegate)
                    {
                        // The returned task is not awaited, because a property setter cannot
                        // await.
                        OrganizationDomainChanged.InvokeAsync(_selectedDomain);
                    }
                }
            }
        }

        [Inject]
        private IDomainSelectorController DomainSelectorProxy { get; set; } = null!;

        private OrganizationDomainNameUi[] _domains = [];
        private List<DropdownSelectorItem<string>> _domainItems = [];
        private OrganizationDomainNameUi _selectedDomain = null!;

        protected override async Task OnInitializedAsync()
        {
            if (!IsNotUploadDomains)
            {
                _domains = await DomainSelectorProxy.GetOrganizationDomains(OrgItemId, ShowOnlyMosDomains);
                _domainItems = [.. _domains.Select(d => new DropdownSelectorItem<string>(d.DomainName, d.DomainName))];

                if (_domains.Any())
                {
                    // If no domain is marked default, or none matches InitialDomainName,
                    // FirstOrDefault yields null and the setter leaves OrganizationDomain
                    // unchanged.
                    SelectedDomain = string.IsNullOrEmpty(InitialDomainName)
                        ? _domains.FirstOrDefault(i => i.IsDefault)
                        : _domains.FirstOrDefault(i => i.DomainName == InitialDomainName);
                }
            }
        }

        private async Task OnDomainNameSelected(string domainName)
        {
            // A name missing from _domains leaves the selection as it was. This includes every
            // name when loading was skipped and _domains is still empty.
            var domain = _domains.FirstOrDefault(d => d.DomainName == domainName);
            if (domain is not null)
                SelectedDomain = domain;

            await Task.CompletedTask;
        }
    }
}

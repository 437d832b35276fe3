/*
 * Loads an organization's domains once and rebuilds the Select2 option list from them on every
 * parameter update, leaving out ExcludedDomain. Selections written through SelectedDomains are
 * copied into Domains and reported through DomainsChanged. Blazor runs OnParametersSet after
 * OnInitializedAsync completes, so even the first rebuild sees the loaded domains.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Client.Shared.Organization
{
	public partial class DomainsSelector : ComponentBase
	{
		[Parameter, EditorRequired]
		public int OrgItemId { get; set; }

		[Parameter]
		public bool ShowOnlyMosDomains { get; set; }

		[Parameter]
		public string[] Domains { get; set; } = [];

		private string[] SelectedDomains
		{
			get => _selectedDomains;
			set
			{
				_selectedDomains = value;
				Domains = _selectedDomains;

				if (DomainsChanged.HasDelegate)
				{
					DomainsChanged.InvokeAsync(Domains);
				}
			}
		}

		[Parameter]
		public EventCallback<string[]> DomainsChanged { get; set; }

		[Parameter]
		public string? ExcludedDomain { get; set; } //  domain that should be excluded

		[Inject]
		private IDomainSelectorController DomainSelectorProxy { get; set; } = null!;

		private Select2Item[] _domainsNames = [];
		private OrganizationDomainNameUi[] _domains = [];
		private string[] _selectedDomains = [];

		protected override async Task OnInitializedAsync()
		{
			_domains = await DomainSelectorProxy.GetOrganizationDomains(OrgItemId, ShowOnlyMosDomains);
		}

		protected override void OnParametersSet()
		{
			// With ExcludedDomain null, every loaded domain becomes an option.
			OrganizationDomainNameUi[] filteredOrgDomains = _domains;

			if (ExcludedDomain != null)
			{
				filteredOrgDomains = [.. _domains.Where(i => i.DomainName != ExcludedDomain)];
			}

			_domainsNames = [.. filteredOrgDomains.Select(i => new Select2Item(i.DomainName, i.DomainName))];
			// Drops selected names that are no longer options. For example, if "a" is selected and
			// ExcludedDomain becomes "a", "a" is removed from _selectedDomains. This step does not
			// touch Domains or raise DomainsChanged.
			_selectedDomains = [.. _selectedDomains.Where(domainName => _domainsNames.Any(d => d.Value == domainName))];

			base.OnParametersSet();
		}
	}
}

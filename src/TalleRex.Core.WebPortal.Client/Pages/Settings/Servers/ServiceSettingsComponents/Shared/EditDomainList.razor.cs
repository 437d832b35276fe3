/*
 * Edits a semicolon-separated list of domain names stored in the Settings dictionary under
 * SettingsName, which defaults to "nameservers" when blank. OnInitializedAsync splits the stored
 * string into row objects held in _servers. GetServiceNames hands those rows to the table, and
 * AddServiceName and RemoveConfirm change the list and then reload the table. SaveSettings joins
 * the rows back into the caller's dictionary, so it needs OnInitializedAsync to have run first.
 * Errors during loading are shown as a toast.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Shared;

public partial class EditDomainList : ComponentBase
{
    private List<EditDomainServiceUi> _servers;

	[Inject]
	private IJSRuntime JsRuntime { get; set; }

	[Parameter]
	public string Title { get; set; } = "";

	[Parameter]
	public int ServiceId { get; set; }

	[Parameter]
	public Dictionary<string, string> Settings { get; set; }

	[Parameter]
	public bool IsAddDomainEnabled { get; set; } = true;

	[Parameter]
	public string SettingsName { get; set; }

    [Parameter]
    public string[] NameTitles { get; set; }

    private ISimpleTable _table;

    [Inject]
	private IconsService Icons { get; set; }

	protected override async Task OnInitializedAsync()
	{
		try
		{
			if (String.IsNullOrEmpty(SettingsName))
			{
				SettingsName = "nameservers";
			}

            _servers = new List<EditDomainServiceUi>();

            // A missing key or an empty value leaves the list empty. Split keeps empty pieces, so
            // "a;;b" gives three rows, the middle one blank.
            if (Settings.TryGetValue(SettingsName, out var domains) &&
                !string.IsNullOrEmpty(domains))
            {
                _servers.AddRange(domains.Split(';').Select(x => new EditDomainServiceUi{ Name = x }));
            }

            await base.OnInitializedAsync();
		}
		catch (Exception e)
		{
			await ErrorHelper.ToastError(JsRuntime, e);
		}
	}

    public void SaveSettings(IDictionary<string, string> settings)
    {
        if (settings != null)
        {
            // Overwrites any existing entry under the key. Rows "ns1" and "ns2" give "ns1;ns2",
            // and no rows give an empty string.
            settings[SettingsName] = string.Join(";", _servers.Select(x => x.Name));
        }
    }

    private Task<EditDomainServiceUi[]> GetServiceNames()
    {
        // The table gets an array copy, so changes to _servers appear only after a Reload.
        return Task.FromResult(_servers.ToArray());
    }

    private void AddServiceName()
    {
        _servers.Add(new EditDomainServiceUi { Name = string.Empty });
        _table.Reload().ConfigureAwait(false);
    }

    private string GetServiceNameTitle(EditDomainServiceUi serviceName)
    {
        if (NameTitles == null ||
            NameTitles.Length == 0)
        {
            return string.Empty;
        }

        // The row's position picks its title. A row that is not found, or that sits past the last
        // title, reuses the last one: with two titles the third row gets NameTitles[1].
        var index = _servers.IndexOf(serviceName);

        if (index < 0 ||
            index >= NameTitles.Length)
        {
            index = NameTitles.Length - 1;
        }

        return NameTitles[index];
    }

    private async Task RemoveConfirm(EditDomainServiceUi serviceName)
    {
        // The row is removed only if the user accepts the localized confirmation prompt.
        if (await JsHelper.Confirm(JsRuntime, LocalizationHelper.Localize<EditDomainList>(this, "DeleteConfirm")))
        {
            _servers.Remove(serviceName);
            await _table.Reload();
        }
    }
}

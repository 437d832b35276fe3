/*
 * Lets the user choose cloud folder settings while creating an organization user. On
 * initialization it loads the organization's shared folders and a list of drive letters. It turns
 * these, and the permission and quota enums, into option lists for the markup, and keeps the
 * user's picks in private fields. Nothing reaches Model until a caller invokes PopulateModel,
 * which copies those picks into it.
 */
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Components;

public partial class CloudFoldersSection : ComponentBase
{
    #region Controls

    /// <summary>
    /// Rebuilt on every read; the SortedDictionary orders entries by enum value, each mapped to its
    /// localized label.
    /// </summary>
    private static SortedDictionary<FolderQuotaType, string> QuotaOptions => new(Enum.GetValues<FolderQuotaType>().ToDictionary(x => x, y => LocalizationHelper.Localize(y)));

    #endregion

    /// <summary>
    /// The leading empty entry stands for no drive mapping, as GetDriveLetters shows.
    /// </summary>
    private readonly List<string> _driveLetters = [string.Empty];
    private IEnumerable<SystemFileUi> _folders = [];
    /// <summary>
    /// Stored as localized text, the same form GetFolderAccessTypes uses for option values.
    /// </summary>
    private string _selectedFolderAccessType = LocalizationHelper.Localize(FolderPermissionType.ReadWrite);
    private FolderQuotaType _selectedFolderQuotaType = FolderQuotaType.Warning;
    private CloudFolderOption _selectedFolderOption;
    private string[] _selectedFolders = [];

    [Inject] protected Controllers.EnterpriseStorage.IEnterpriseStorageFoldersController Controller { get; set; } = null!;

    [Parameter, EditorRequired] public OrgUserCreationModel? Model { get; set; }
    [Parameter, EditorRequired] public int OrgItemId { get; set; }

    #region Overrides of ComponentBase

    protected override async Task OnInitializedAsync()
    {
        _folders = await Controller.GetEnterpriseSharedFoldersFast(OrgItemId);
        // Codes 69 through 90 cast to char give the letters E to Z, appended after the empty
        // entry.
        _driveLetters.AddRange(Enumerable.Range(69, 22).Select(x => ((char)x).ToString(CultureInfo.InvariantCulture)));
        await base.OnInitializedAsync();
    }

    #endregion

    #region Methods

    public void PopulateModel()
    {
        // With no model there is nothing to fill, so the call does nothing.
        if (Model is null)
        {
            return;
        }
        Model.IsNeedSetPersonalFolder = _selectedFolderOption == CloudFolderOption.CreateNewFolder;
        Model.CreateQuotaSoft = _selectedFolderQuotaType == FolderQuotaType.Warning;
        Model.SharedFolderAccessType = _selectedFolderAccessType;
        // Selections are joined with commas; none selected gives an empty string.
        Model.AssignToSharedFolder = string.Join(',', _selectedFolders);
    }

    #endregion

    #region For controls

    private static Select2Item[] GetFolderAccessTypes()
    {
        return Enum.GetValues<FolderPermissionType>().Select(x => new Select2Item
        {
            Value = LocalizationHelper.Localize(x),
            Text = LocalizationHelper.Localize(x)
        }).ToArray();
    }

    private Select2Item[] GetSharedFolders()
    {
        return _folders.Select(x => new Select2Item
        {
            Value = x.FullName,
            Text = x.Name
        }).ToArray();
    }

    private DropdownItem<string>[] GetDriveLetters()
    {
        // An empty key shows the localized no-mapping label; others show as, for example, "E:".
        return _driveLetters.Select(x => new DropdownItem<string>
        {
            Key = x,
            Label = string.IsNullOrEmpty(x) ? LocalizationHelper.Localize(this, "DoNotCreateDriveMap") : x + ":"
        }).ToArray();
    }

    #endregion
}

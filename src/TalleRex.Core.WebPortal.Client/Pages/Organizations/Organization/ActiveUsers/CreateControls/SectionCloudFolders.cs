/*
 * Renders the cloud-folder part of a user-creation form: a radio for the personal-folder option, a
 * size, drive-letter and quota block shown only when a new folder is chosen, and a multi-select of
 * shared folders with an access level. On initialization it loads the organization's shared
 * folders through the injected controller and builds the drive-letter list. Radio choices,
 * selected folders and access level live in component fields, while size and drive letter are
 * written straight into Model. PopulateModel copies the field-held choices into Model, so Model is
 * incomplete until it runs.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.CreateControls;

public class SectionCloudFolders : ComponentBase
{
    /// <summary>
    /// Starts at the enum's default value; comparing it with CreateNewFolder decides both whether
    /// the folder-detail block renders and the value PopulateModel writes to
    /// IsNeedSetPersonalFolder.
    /// </summary>
    private CloudFolderOption _selectedFolderOption;

    private FolderQuotaType _selectedFolderQuotaType = FolderQuotaType.Soft;

    /// <summary>
    /// The leading empty string is the "no drive map" choice; OnInitializedAsync appends the
    /// letters after it, so it stays first in the dropdown.
    /// </summary>
    private readonly List<string> _driveLetters =
    [
        string.Empty
    ];

    /// <summary>
    /// Starts empty so SharedFolders can be built safely if a render happens before the controller
    /// call completes.
    /// </summary>
    private IEnumerable<SystemFileUi> _folders = new List<SystemFileUi>();

    public string[] SelectedFolders = Array.Empty<string>();
    /// <summary>
    /// Holds the localized label, not the enum value, because FolderAccessTypes uses the localized
    /// text as both key and label; PopulateModel passes this text on as is.
    /// </summary>
    public string SelectedFolderAccessType = FolderPermissionType.ReadOnly.Localize();

    /// <summary>
    /// Rebuilt on every access, so each render re-localizes; SortedDictionary orders the radio
    /// items by enum value rather than by label.
    /// </summary>
    private SortedDictionary<CloudFolderOption, string> FolderOptions
    {
        get
        {
            return new SortedDictionary<CloudFolderOption, string>(Enum.GetValues<CloudFolderOption>()
                .ToDictionary(x => x, y => y.Localize()));
        }
    }

    private SortedDictionary<FolderQuotaType, string> QuotaOptions
    {
        get
        {
            return new SortedDictionary<FolderQuotaType, string>(Enum.GetValues<FolderQuotaType>()
                .ToDictionary(x => x, y => y.Localize()));
        }
    }

    private DropdownSelectorItem<string>[] FolderAccessTypes
    {
        get
        {
            return Enum.GetValues<FolderPermissionType>()
                .Select(x => new DropdownSelectorItem<string>(x.Localize(), x.Localize())).ToArray();
        }
    }

    /// <summary>
    /// Folder names serve as both key and display text, so selected values are names, and two
    /// folders with the same name give items with the same key.
    /// </summary>
    private DropdownSelectorItem<string>[] SharedFolders
    {
        get { return _folders.Select(x => new DropdownSelectorItem<string>(x.Name, x.Name)).ToArray(); }
    }

    /// <summary>
    /// The empty entry gets a localized "do not create" label, and every other entry is shown with
    /// a trailing colon, e.g. a stored key of one letter displays as that letter followed by ":".
    /// </summary>
    private DropdownSelectorItem<string>[] DriveLetters
    {
        get
        {
            return _driveLetters
                .Select(x => new DropdownSelectorItem<string>
                {
                    Key = x,
                    Label = string.IsNullOrEmpty(x) ? this.Localize("DoNotCreateDriveMap") : $"{x}:"
                })
                .ToArray();
        }
    }

    /// <summary>
    /// The dropdown may report null when cleared; mapping it to an empty string keeps
    /// Model.DriverLetter equal to the "no drive map" key.
    /// </summary>
    private void OnDriverLetterChanged(string value)
    {
        Model.DriverLetter = value ?? string.Empty;
    }

    [Inject] protected IEnterpriseStorageFoldersController Controller { get; set; }

    [Parameter] public OrgUserCreationModel Model { get; set; }

    [Parameter] public int OrgItemId { get; set; }

    /// <summary>
    /// Runs once per component instance, so the drive letters are appended only once and the list
    /// does not grow across re-renders.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        _folders = await Controller.GetEnterpriseSharedFoldersFast(OrgItemId);

        // Produces 22 consecutive single-character strings starting at code point 0x45.
        var range = Enumerable
            .Range(0x45, 22)
            .Select(x => Convert.ToChar(x).ToString());
        _driveLetters.AddRange(range);

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Radio selections are held only in fields, so nothing reaches Model for them until this runs.
    /// CreateQuotaSoft is overwritten even when the quota block is hidden.
    /// </summary>
    public void PopulateModel()
    {
        Model.IsNeedSetPersonalFolder = _selectedFolderOption == CloudFolderOption.CreateNewFolder;
        Model.CreateQuotaSoft = _selectedFolderQuotaType == FolderQuotaType.Soft;
        Model.SharedFolderAccessType = SelectedFolderAccessType.ToString();
        // An empty selection yields an empty string; selecting "A" and "B" yields "A,B".
        Model.AssignToSharedFolder = string.Join(',', SelectedFolders);
    }

    /// <summary>
    /// Copies into a fresh array so SelectedFolders does not share the list instance handed back by
    /// the dropdown.
    /// </summary>
    private Task OnSelectedFoldersChanged(IReadOnlyList<string> selectedFolders)
    {
        SelectedFolders = selectedFolders.ToArray();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Sequence numbers are fixed per call site so the renderer can diff trees between renders; the
    /// conditional block owns 8–33, and reusing those numbers elsewhere would confuse the diff.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditorWithLabelFor<bool>>(0);
        builder.AddComponentParameter(1, "For", (Expression<Func<bool>>)(() => Model.IsNeedSetPersonalFolder));
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<Radio<CloudFolderOption>>(3);
            content.AddComponentParameter(4, "Items", FolderOptions);
            content.AddComponentParameter(5, "Class", "mb-3");
            content.AddComponentParameter(6, "SelectedItem", _selectedFolderOption);
            // Creating the callback with this as receiver re-renders this component after the
            // change, which is what shows or hides the conditional block below.
            content.AddComponentParameter(7, "SelectedItemChanged",
                EventCallback.Factory.Create<CloudFolderOption>(this, value => _selectedFolderOption = value));
            content.CloseComponent();
        }));
        builder.CloseComponent();

        // When another option is chosen the block disappears, but values already entered for size
        // and drive letter stay in Model.
        if (_selectedFolderOption == CloudFolderOption.CreateNewFolder)
        {
            builder.OpenComponent<EditorWithLabelFor<decimal>>(8);
            builder.AddComponentParameter(9, "For", (Expression<Func<decimal>>)(() => Model.PersonalFolderSize));
            builder.AddComponentParameter(10, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<NumberInput<decimal>>(11);
                // The input accepts 0 to 99999999 in steps of 0.1, e.g. 2.5 is valid while a
                // negative size is not.
                content.AddComponentParameter(12, "Step", 0.1m);
                content.AddComponentParameter(13, "Min", 0m);
                content.AddComponentParameter(14, "Max", 99999999m);
                content.AddComponentParameter(15, "Value", Model.PersonalFolderSize);
                content.AddComponentParameter(16, "ValueChanged",
                    EventCallback.Factory.Create<decimal>(this, value => Model.PersonalFolderSize = value));
                content.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<EditorWithLabelFor<string>>(17);
            builder.AddComponentParameter(18, "For", (Expression<Func<string>>)(() => Model.DriverLetter));
            builder.AddComponentParameter(19, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<DropdownSelector<string>>(20);
                content.AddComponentParameter(21, "Items", (IReadOnlyList<DropdownSelectorItem<string>>)DriveLetters);
                content.AddComponentParameter(22, "SelectedValue", Model.DriverLetter);
                content.AddComponentParameter(23, "SelectedValueChanged",
                    EventCallback.Factory.Create<string>(this, OnDriverLetterChanged));
                content.AddComponentParameter(24, "ShowSearch", true);
                content.AddComponentParameter(25, "Class", "styled-as-input");
                content.CloseComponent();
            }));
            builder.CloseComponent();

            // Bound to CreateQuotaSoft only for its label; the real choice is the enum in
            // _selectedFolderQuotaType, mapped to true only for Soft.
            builder.OpenComponent<EditorWithLabelFor<bool>>(26);
            builder.AddComponentParameter(27, "For", (Expression<Func<bool>>)(() => Model.CreateQuotaSoft));
            builder.AddComponentParameter(28, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<Radio<FolderQuotaType>>(29);
                content.AddComponentParameter(30, "Items", QuotaOptions);
                content.AddComponentParameter(31, "Class", "mb-3");
                content.AddComponentParameter(32, "SelectedItem", _selectedFolderQuotaType);
                content.AddComponentParameter(33, "SelectedItemChanged",
                    EventCallback.Factory.Create<FolderQuotaType>(this, value => _selectedFolderQuotaType = value));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        // Shown regardless of the folder option, so shared-folder assignment is independent of
        // creating a personal folder.
        builder.OpenComponent<EditorWithLabelFor<string>>(34);
        builder.AddComponentParameter(35, "For", (Expression<Func<string>>)(() => Model.AssignToSharedFolder));
        builder.AddComponentParameter(36, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(37, "div");
            content.AddAttribute(38, "class", "cloud-folder-row");

            content.OpenComponent<DropdownSelector<string>>(40);
            // Passes the current array back in so the multi-select reflects choices made earlier
            // after each re-render.
            content.AddComponentParameter(41, "SelectedValues", (IReadOnlyList<string>)SelectedFolders);
            content.AddComponentParameter(42, "SelectedValuesChanged",
                EventCallback.Factory.Create<IReadOnlyList<string>>(this, OnSelectedFoldersChanged));
            content.AddComponentParameter(43, "Items", (IReadOnlyList<DropdownSelectorItem<string>>)SharedFolders);
            content.AddComponentParameter(44, "Multiple", true);
            content.AddComponentParameter(45, "ShowSearch", true);
            content.AddComponentParameter(46, "AllowClear", true);
            content.AddComponentParameter(47, "DefaultLabel", this.Localize("Placeholder_SelectFolders"));
            content.AddComponentParameter(48, "Class", "styled-as-input cloud-folder-main");
            content.CloseComponent();

            // A single access level chosen here applies to every selected shared folder, since
            // only one value is stored.
            content.OpenComponent<DropdownSelector<string>>(50);
            content.AddComponentParameter(51, "Items", (IReadOnlyList<DropdownSelectorItem<string>>)FolderAccessTypes);
            content.AddComponentParameter(52, "Class", "styled-as-input cloud-folder-access");
            content.AddComponentParameter(53, "SelectedValue", SelectedFolderAccessType);
            content.AddComponentParameter(54, "SelectedValueChanged",
                EventCallback.Factory.Create<string>(this, value => SelectedFolderAccessType = value));
            content.CloseComponent();

            content.CloseElement();
        }));
        builder.CloseComponent();
    }
}

/*
 * Edits the profile-disk settings of one RDS collection. The model is fetched through the injected
 * controller using the organization item and collection ids from the query string, and its
 * predefined-folder flags are unpacked into one checkbox state per folder. On submit the checked
 * folders are folded back into a single flags value, the model is saved, a toast reports the
 * outcome, and the data is reloaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using DtoUi = TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection;
using SharedHelpers = TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Rds;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.EditTabs.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.EditTabs;

public partial class ProfileDisksTab : ComponentBase
{
    /// <summary>
    /// Starts true because Model stays null until the first LoadData call has finished.
    /// </summary>
    private bool _isLoading = true;

    /// <summary>
    /// The keys are a fixed set of folders; only the bool values change, set by LoadData and by
    /// checkbox changes.
    /// </summary>
    Dictionary<DtoUi.PredefinedProfileDiskItemUi, bool> PredefinedPathSelection = new()
    {
        { DtoUi.PredefinedProfileDiskItemUi.Documents, false },
        { DtoUi.PredefinedProfileDiskItemUi.Pictures, false },
        { DtoUi.PredefinedProfileDiskItemUi.Music, false },
        { DtoUi.PredefinedProfileDiskItemUi.Videos, false },
        { DtoUi.PredefinedProfileDiskItemUi.Favorites, false },
        { DtoUi.PredefinedProfileDiskItemUi.Contacts, false },
        { DtoUi.PredefinedProfileDiskItemUi.Downloads, false },
        { DtoUi.PredefinedProfileDiskItemUi.Links, false },
        { DtoUi.PredefinedProfileDiskItemUi.SavedGames, false },
    };

    [Inject] protected IRdsCollectionController Controller { get; set; } = null!;

    [Inject] protected IJSRuntime JS { get; set; } = null!;

    [Parameter, SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "collectionId")]
    public int CollectionId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "accountId")]
    public int AccountId { get; set; }

    private DtoUi.EditRdsCollectionProfileDiskUi Model { get; set; } = null!;

    protected override async Task OnInitializedAsync()
    {
        _isLoading = true;
        await LoadData();
        _isLoading = false;
        await base.OnInitializedAsync();
    }

    private async Task LoadData()
    {
        Model = await Controller.GetRdsCollectionProfileDisk(OrgItemId, CollectionId);

        // Keys are enumerated while values are assigned; only existing keys are updated.
        foreach (var x in PredefinedPathSelection.Keys)
            PredefinedPathSelection[x] = Model.PredefinedSelection.HasFlag(x);
    }

    private async Task DoSubmit()
    {
        try
        {
            // Disposal at the end of the try block hides the spinner before any error toast is
            // shown.
            await using var spinner = await JsHelper.ShowSpinner(JS);
            // The seed is the default (no-flag) value, so checking nothing saves no folders;
            // checking Documents and Music saves Documents | Music.
            Model.PredefinedSelection = PredefinedPathSelection.Where(x => x.Value).Select(x => x.Key)
                .Aggregate(default(DtoUi.PredefinedProfileDiskItemUi), (result, value) => result | value);
            await Controller.UpdateRdsCollectionProfileDisk(Model);

            await JsHelper.ToastSuccess(JS,
                SharedHelpers.LocalizationHelper.Localize<ProfileDisksTab>(this,
                    "Message_SaveCollectionDiskProfileSuccess"), timeout: 5000);
            // Reloading brings the checkboxes back in line with what the server stored.
            await LoadData();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex,
                SharedHelpers.LocalizationHelper.Localize<ProfileDisksTab>(this,
                    "Message_SaveCollectionDiskProfileFailed"), 5000);
            // Rethrows after the toast so the caller still sees the failure.
            throw;
        }
    }

    void PredefinedPathSelectionChanged(DtoUi.PredefinedProfileDiskItemUi key, bool isChecked)
    {
        // Changes only local state; nothing is saved until DoSubmit runs.
        PredefinedPathSelection[key] = isChecked;
    }
}

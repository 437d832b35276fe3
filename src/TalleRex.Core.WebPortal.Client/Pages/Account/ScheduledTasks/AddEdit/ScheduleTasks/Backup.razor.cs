/*
 * Code-behind for the editor of the backup scheduled task. Its fields hold the task's settings:
 * SetParameters reads them from a parameter array through the base helpers and fills in defaults,
 * and GetParameters writes them back under the same keys. OnInitializedAsync reads the default
 * package id from the injected menu before running the base initialization. SetParameters builds
 * its defaults from that id, so if it runs before initialization finishes, the defaults use 0.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public partial class Backup : ScheduleTaskBase
{
    /// <summary>
    /// These keys are shared by SetParameters and GetParameters, so changing one changes both the
    /// reading and the writing of that setting.
    /// </summary>
    private const string BackupFileName = "BACKUP_FILE_NAME";
    private const string StorePackageId = "STORE_PACKAGE_ID";
    private const string StorePackageFolder = "STORE_PACKAGE_FOLDER";
    private const string StoreServerFolder = "STORE_SERVER_FOLDER";
    private const string DeleteTempBackup = "DELETE_TEMP_BACKUP";

    #region Backup

    [Inject]
    private MenuSingleton Menu { get; set; }

    public override string TaskId => "SCHEDULE_TASK_BACKUP";

    private string _backupFileName;
    private int _storePackageId;
    private string _storePackageFolder;
    private string _storeServerFolder;

    private bool _deleteTempBackup;

    public override bool AllowSetParrametersForNewSchedule => true;

    #endregion

    private int _packageId;

    #region Methods

    protected override async Task OnInitializedAsync()
    {
        var menuDefaults = await Menu.Defaults.Value;
        // A missing package id becomes 0.
        _packageId = menuDefaults.PackageId.GetValueOrDefault();

        await base.OnInitializedAsync();
    }

    public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
        base.SetParameters(parameters);

        _backupFileName = SetStringParameter(BackupFileName);
        _storePackageId = SetIntegerParameter(StorePackageId);
        _storePackageFolder = SetStringParameter(StorePackageFolder);
        _storeServerFolder = SetStringParameter(StoreServerFolder);

        _deleteTempBackup = SetBooleanParameter(DeleteTempBackup);

        // The default name joins the menu package id with the local date as day, month and
        // four-digit year with no separators, formatted in the invariant culture.
        if (string.IsNullOrEmpty(_backupFileName))
            _backupFileName = $"SpaceBackup_{_packageId}_{DateTime.Now.ToString("ddMMyyyy", CultureInfo.InvariantCulture)}";

        // Any value below 1, including a missing parameter, falls back to the menu package id.
        if (_storePackageId < 1)
            _storePackageId = _packageId;

        // Asks the component to re-render so the inputs show the loaded and defaulted values.
        StateHasChanged();
    }

    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        var pBackupFileName = GetParameter(_backupFileName, BackupFileName);
        var pStorePackageId = GetParameter(_storePackageId, StorePackageId);
        var pStorePackageFolder = GetParameter(_storePackageFolder, StorePackageFolder);
        var pStoreServerFolder = GetParameter(_storeServerFolder, StoreServerFolder);

        var pDeleteTempBackup = GetParameter(_deleteTempBackup, DeleteTempBackup);

        // All five settings are returned on every call, including defaulted or empty ones.
        return [pBackupFileName, pStorePackageId, pStorePackageFolder, pStoreServerFolder, pDeleteTempBackup];
    }

    #endregion
}

/*
 * Shows one Veeam backup job session, its backup file and that file's restore points as three
 * collapsible panels, built in code in BuildRenderTree instead of markup. OnInitializedAsync
 * parses Id as "deviceId|sessionGuid". It loads the session and the storage, then loads the job by
 * the session's JobId, and finally sets _isInitialized. The render methods read these fields on
 * each render. The restore-point table pulls its rows later through GetRestorePoints, which needs
 * the loaded storage Id and the session EndTime.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Dashboards.VeeamBackupsDashboard;

#region Using Directives

using System.IO;
using System.Linq.Expressions;
using System.Text;
using Components;
using Components.FormControls;
using Components.FormGroups;
using Components.Helpers;
using Components.SimpleTable;
using Controllers.Dashboards;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using Dto.Dashboards.Backups.Veeam;
using Helpers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Shared;

#endregion

/// <summary>
/// Отображает информацию о задании.
/// </summary>
[Authorize]
[Layout(typeof(MainLayout))]
public class EventJob : ComponentBase
{
    #region Fields

    /// <summary>
    /// Stays null if the service returns no session; then _job is never loaded and GetRestorePoints
    /// returns an empty array.
    /// </summary>
    private BackupJobSessionUi _backupSession;

    private BackupStorageUi _backupStorage;

    private BackupJobUi _job;

    /// <summary>
    /// Taken from the part of Id before the first '|'.
    /// </summary>
    private int _deviceId;

    /// <summary>
    /// Taken from the part of Id after the last '|'.
    /// </summary>
    private Guid _sessionId;

    /// <summary>
    /// Set only after every load succeeds; if any call throws, it stays false and the session and
    /// restore-point panels keep showing a spinner.
    /// </summary>
    private bool _isInitialized;

    #endregion

    #region Injected Properties

    [Inject]
    private CommonJS CommonJs { get; set; }

    [Inject]
    private IJSRuntime JS { get; set; }

    [Inject]
    private IVeeamBackupsDashboardController VeeamBackupsProxy { get; set; }

    #endregion

    #region Public Properties

    [Parameter]
    public int? CustomerId { get; set; }

    [Parameter]
    public string Id { get; set; }

    [Parameter]
    public VeeamBackupMetricType Metric { get; set; }

    [Parameter]
    public string ReportType { get; set; }
    #endregion

    #region Protected Methods

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Each panel gets its own region number, so the sequence numbers inside AddPanel can
        // repeat without clashing.
        AddPanel(builder, 0, "Job Session", RenderSessionBody);
        AddPanel(builder, 1, "Backup File", RenderStorageBody);
        AddPanel(builder, 2, "Restore Points", RenderRestorePointsBody);
    }

    protected override async Task OnInitializedAsync()
    {
        // The spinner is disposed when the method exits, whether the loads succeed or fail.
        await using GlobalSpinner spinner = await JsHelper.ShowSpinner(JS);
        try
        {
            // Example: Id "12|<guid>" gives device 12. A null Id falls back to "0" and Guid.Empty.
            // An Id without '|' feeds the same text to both parsers, so one of them throws and the
            // catch below handles it.
            _deviceId = int.Parse(Id?.Split('|').FirstOrDefault() ?? "0");
            _sessionId = Guid.Parse(Id?.Split('|').LastOrDefault() ?? Guid.Empty.ToString());
            _backupSession = await VeeamBackupsProxy.GetBackupJobSession(_deviceId, _sessionId);
            _backupStorage = await VeeamBackupsProxy.GetBackupStorage(_deviceId, _sessionId);
            // The job can only be looked up through the session's JobId.
            if (_backupSession != null)
                _job = await VeeamBackupsProxy.GetBackupJob(_deviceId, _backupSession.JobId);
            _isInitialized = true;
        }
        catch (Exception ex)
        {
            // The error is shown as a toast, and the page renders with whatever fields were loaded
            // before the failure.
            await ErrorHelper.ToastError(JS, ex);
        }
    }

    /// <summary>
    /// Passed to the SimpleTable as its Data source. It returns an empty array instead of calling
    /// the service when the storage or the session is missing.
    /// </summary>
    protected async Task<BackupRestorePointUi[]> GetRestorePoints()
    {
        if (_backupStorage == null || _backupSession == null)
            return [];
        return await VeeamBackupsProxy.GetBackupRestorePoints(_deviceId, _backupStorage.Id, _backupSession.EndTime);
    }
    #endregion

    #region Private Methods

    private string FormatFileSize(long? size)
    {
        // A null size stays null, so the form control renders no text rather than "0".
        return size == null ? null : BytesConverter.BytesSizeToString(size.Value);
    }

    private void AddPanel(RenderTreeBuilder builder, int sequence, string header, RenderFragment body)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<CollapsedPanel>(0);
        builder.AddComponentParameter(1, "ThinLayout", true);
        // The header text is localized in the context of this component.
        builder.AddAttribute(2, "Header", new RenderFragment(headerBuilder => headerBuilder.AddContent(3, LocalizationHelper.Localize(this, header))));
        builder.AddAttribute(4, "Body", body);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    private void RenderSessionBody(RenderTreeBuilder builder)
    {
        if (!_isInitialized)
        {
            builder.OpenComponent<Spinner>(0);
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<EditorWithLabel>(1);
        builder.AddComponentParameter(2, "Label", LocalizationHelper.Localize(this, "Job Name"));
        // Uses the plain EditorWithLabel with an explicit label, because the name comes from _job,
        // not from the session the other rows bind to.
        builder.AddAttribute(3, "ChildContent", FormControlContent(_job?.Name));
        builder.CloseComponent();

        AddEditor(builder, 4, () => _backupSession.CreationTime, FormControlContent(_backupSession?.CreationTime));
        AddEditor(builder, 5, () => _backupSession.EndTime, FormControlContent(_backupSession?.EndTime));
        // The key is "Result." followed by the result value; with no session it becomes just
        // "Result.".
        AddEditor(builder, 6, () => _backupSession.Result, FormControlContent(LocalizationHelper.Localize(this, $"Result.{_backupSession?.Result}")));
        AddEditor(builder, 7, () => _backupSession.Progress, FormControlContent(_backupSession?.Progress));
        AddEditor(builder, 8, () => _backupSession.Reason, FormControlContent(_backupSession?.Reason));

        // The download link appears only when the session carries log XML. Clicking it saves the
        // XML as UTF-8 bytes to "log.xml".
        if (!string.IsNullOrEmpty(_backupSession?.LogXml))
        {
            builder.OpenComponent<LinkButton>(9);
            builder.AddComponentParameter(10, "OnClick", EventCallback.Factory.Create(this, () => CommonJs.SaveAs("log.xml", Encoding.UTF8.GetBytes(_backupSession.LogXml))));
            builder.AddAttribute(11, "ChildContent", new RenderFragment(content => content.AddContent(12, LocalizationHelper.Localize(this, "Download Log"))));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Unlike the other panels, this one does not check _isInitialized, so it shows empty values
    /// until loading finishes.
    /// </summary>
    private void RenderStorageBody(RenderTreeBuilder builder)
    {
        // Backslashes become '/' so Path.GetFileName also splits Windows paths. For example,
        // "D:\Backups\Job\file.vbk" yields "file.vbk".
        AddEditor(builder, 0, () => _backupStorage.FilePath, FormControlContent(string.IsNullOrEmpty(_backupStorage?.FilePath) ? null : Path.GetFileName(_backupStorage.FilePath.Replace('\\', '/'))));
        AddEditor(builder, 1, () => _backupStorage.DataSize, FormControlContent(FormatFileSize(_backupStorage?.DataSize)));
        AddEditor(builder, 2, () => _backupStorage.BackupSize, FormControlContent(FormatFileSize(_backupStorage?.BackupSize)));
        // The " %" suffix is appended only after the value, as markup.
        AddEditor(builder, 3, () => _backupStorage.DedupRatio, FormControlContent(_backupStorage?.DedupRatio, " %"));
        AddEditor(builder, 4, () => _backupStorage.CompressRatio, FormControlContent(_backupStorage?.CompressRatio, " %"));
        AddEditor(builder, 5, () => _backupStorage.CreationTime, FormControlContent(_backupStorage?.CreationTime));
    }

    private void RenderRestorePointsBody(RenderTreeBuilder builder)
    {
        if (!_isInitialized)
        {
            builder.OpenComponent<Spinner>(0);
            builder.CloseComponent();
            return;
        }

        // The table is sorted ascending by object name by default.
        Expression<Func<BackupRestorePointUi, object>> defaultOrder = x => x.ObjectName;
        builder.OpenComponent<SimpleTable<BackupRestorePointUi>>(1);
        builder.AddComponentParameter(2, "Title", LocalizationHelper.Localize(this, "Restore Points"));
        builder.AddComponentParameter(3, "Data", new Func<Task<BackupRestorePointUi[]>>(GetRestorePoints));
        builder.AddComponentParameter(4, "DefaultOrderByAsc", defaultOrder);
        builder.AddAttribute(5, "Columns", new RenderFragment(columns =>
        {
            AddColumn(columns, 0, x => x.ObjectName);
            AddColumn(columns, 1, x => x.CreationTime);
            // Enum and boolean values are shown through localization keys. For example,
            // IsCorrupted false becomes the key "RestorePointStatus.False".
            AddColumn(columns, 2, x => x.Type,
                point => content => content.AddContent(0, LocalizationHelper.Localize(this, $"RestorePointType.{point.Type}")));
            AddColumn(columns, 3, x => x.IsCorrupted,
                point => content => content.AddContent(0, LocalizationHelper.Localize(this, $"RestorePointStatus.{point.IsCorrupted}")));
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Wraps one labelled field in its own region. The expression goes to the For parameter, and
    /// the visible value comes from the separate content fragment.
    /// </summary>
    private static void AddEditor<TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TValue>> field, RenderFragment content)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<EditorWithLabelFor<TValue>>(0);
        builder.AddComponentParameter(1, "For", field);
        builder.AddAttribute(2, "ChildContent", content);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// When content is null, no ChildContent is passed and the column gets only its Field
    /// expression.
    /// </summary>
    private static void AddColumn(RenderTreeBuilder builder, int sequence, Expression<Func<BackupRestorePointUi, object>> field, RenderFragment<BackupRestorePointUi> content = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<SimpleColumn<BackupRestorePointUi>>(0);
        builder.AddComponentParameter(1, "Field", field);
        if (content != null)
            builder.AddAttribute(2, "ChildContent", content);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Captures value and suffix in a fragment that is rendered later. The value is added as text,
    /// while the suffix is added as raw markup.
    /// </summary>
    private static RenderFragment FormControlContent(object value, string suffix = null)
    {
        return builder =>
        {
            builder.OpenComponent<FormControl>(0);
            builder.AddAttribute(1, "ChildContent", new RenderFragment(content =>
            {
                content.AddContent(2, value);
                if (suffix != null)
                    content.AddMarkupContent(3, suffix);
            }));
            builder.CloseComponent();
        };
    }
    #endregion
}

/*
 * Renders and saves the General settings tab of one shared cloud folder for an organization item.
 * On initialization it loads the current user, then the folder named by FolderName, then the
 * folder's file count. The form is built by hand in BuildRenderTree and edits the loaded folder
 * object in place. On submit it optionally renames the folder, pushes general settings (plus share
 * settings for customers) and quota notifications, then navigates back to the list or to the
 * renamed folder's URL. Until the folder loads, only a spinner is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using DriveLetterSelector = TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls.DriveLetterSelector;
using EditContext = Microsoft.AspNetCore.Components.Forms.EditContext;
using EditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;
using FolderQuotaType = TalleRex.Core.WebPortal.Dto.Organizations.Organization.FolderQuotaType;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.CloudFolders.SharedFolders.Components.DetailsTabs
{
    public class General : ComponentBase
    {
        [Inject]
        public IEnterpriseStorageFoldersController EnterpriseStorageFoldersController { get; set; }

        [Inject]
        public AuthStateProvider AuthStateProvider { get; set; }

        [Inject]
        public IJSRuntime Js { get; set; }

        [Inject]
        public NavigationManager NavigationManager { get; set; }

        [Parameter]
        public int OrgItemId { get; set; }

        [Parameter]
        public int PackageId { get; set; }

        [Parameter]
        public string FolderName { get; set; }

        /// <summary>
        /// Set once during initialization; stays 0 when the folder has no name, the count is
        /// negative or the lookup fails.
        /// </summary>
        private int _filesCount;
        /// <summary>
        /// Loaded folder that doubles as the form model; input callbacks write straight into it, so
        /// SaveSettings sends the edited state. It stays null if FolderName is null or loading
        /// fails.
        /// </summary>
        private Dto.EnterpriseStorage.SharedFolderEdit _folder;
        /// <summary>
        /// Sorted by enum value, so the radio buttons keep a stable Soft/Hard order whatever the
        /// localized labels say.
        /// </summary>
        private SortedDictionary<FolderQuotaType, string> _folderQuoteTypes;
        /// <summary>
        /// True only while HandleSubmit runs; drives the loading state of whichever save button was
        /// pressed.
        /// </summary>
        private bool _isSubmitting;
        private AuthUser _user;
        /// <summary>
        /// Filled by the reference capture when the buttons panel renders. It is null before the
        /// form's first render.
        /// </summary>
        private SubmitButtonsPanel _buttonsPanel;

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            // The user is loaded before the folder because the role decides which fields render
            // and whether share settings are saved.
            _user = await AuthStateProvider.GetCurrentUser();
            await GetFolder();

            _folderQuoteTypes = new SortedDictionary<FolderQuotaType, string>
            {
                {
                    FolderQuotaType.Soft, LocalizationHelper.Localize(FolderQuotaType.Soft)
                },
                {
                    FolderQuotaType.Hard,
                    LocalizationHelper.Localize(FolderQuotaType.Hard)
                }
            };

            // Runs after GetFolder because the count is looked up by the loaded folder's name.
            _filesCount = await GetFilesCount();
        }

        private async Task GetFolder()
        {
            try
            {
                if (FolderName != null)
                {
                    // The two trailing true flags and the false flag are passed through unchanged
                    // to the controller.
                    _folder =
                        await EnterpriseStorageFoldersController.GetEnterpriseFolderV2(OrgItemId, FolderName, true, true, false);
                }
            }
            catch (Exception e)
            {
                // A failure is only reported as a toast; _folder stays null and the tab keeps
                // showing the spinner.
                await JsHelper.ToastError(Js, e.Message, LocalizationHelper.Localize(this, "GetFolderSettingsError"));
            }
        }

        private async Task<int> GetFilesCount()
        {
            try
            {
                if (_folder?.Name != null)
                {
                    var result = await EnterpriseStorageFoldersController.GetEnterpriseFolderFilesCount(OrgItemId, _folder.Name);
                    // A negative count falls through to the 0 return below, as does a thrown
                    // exception after its toast.
                    if (result >= 0)
                    {
                        return result;
                    }
                }
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e, LocalizationHelper.Localize(this, "GetFolderStatisticsError"));
            }

            return 0;
        }

        /// <summary>
        /// Handles both Save and Save-and-exit. The panel reports which button was used, and
        /// leaving the page happens only when SaveSettings returns true.
        /// </summary>
        private async Task HandleSubmit()
        {
            try
            {
                _isSubmitting = true;

                // Read from the captured panel, which exists by now because submitting requires
                // the rendered form.
                if (_buttonsPanel.IsSaveAndExitSubmit)
                {
                    if (await SaveSettings())
                    {
                        CancelClick();
                    }

                    return;
                }

                await SaveSettings();
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e);
            }
            finally
            {
                // Reset in finally so the loading indicator clears on success, on a false result
                // and on an exception.
                _isSubmitting = false;
            }
        }

        /// <summary>
        /// Returns false when the rename hits an existing name or any call throws, and true
        /// otherwise. A true result only means no step failed, since several branches skip work
        /// when names are null.
        /// </summary>
        private async Task<bool> SaveSettings()
        {
            try
            {
                // Starts as the loaded folder so the redirect further down can use the rename
                // result when a rename took place.
                var folder = _folder;

                // FolderName still holds the name the tab was opened with, while _folder.Name
                // holds the edited one. A rename runs only when they differ ignoring case, so
                // changing "Docs" to "docs" does not trigger it.
                if (_folder?.Name != null && FolderName != null
                                          && !string.Equals(FolderName, _folder.Name,
                                              StringComparison.InvariantCultureIgnoreCase))
                {
                    folder = await EnterpriseStorageFoldersController.RenameEnterpriseFolder(OrgItemId, FolderName,
                        _folder.Name);

                    // A null rename result is treated as a name clash. The method stops before
                    // saving any other settings.
                    if (folder == null)
                    {
                        await JsHelper.ToastError(Js, LocalizationHelper.Localize(this, "FolderAlreadyExist"));
                        return false;
                    }
                }

                if (_folder != null)
                {
                    // The edited _folder, not the rename result, is what gets saved.
                    await EnterpriseStorageFoldersController.SetEnterpriseFolderGeneralSettings(OrgItemId, _folder, false);

                    // Only customers see and change the share-related fields, so only their saves
                    // send share settings.
                    if (_user?.Role == UserRoleUi.Customer)
                    {
                        await EnterpriseStorageFoldersController.SetEsFolderShareSettings(OrgItemId, _folder);
                    }

                    if (_folder.Name != null)
                    {
                        // Uses the edited name, which after a rename is the name the folder now
                        // has on the server.
                        await UpdateQuotaNotifications(_folder.Name);

                        // After a rename the current URL still names the old folder. Navigating to
                        // the settings URL keyed by the new name keeps later loads on the right
                        // folder.
                        if (!string.Equals(FolderName, _folder.Name, StringComparison.InvariantCultureIgnoreCase))
                        {
                            var url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_EnterpriseStorageFolderSettings, packageId: PackageId, orgItemId: OrgItemId, queryParams: new QueryParams
                            {
                                {QueryParam.SpaceExchangeServer_EnterprisestorageFolderSettings_FolderId, folder?.Name}
                            });
                            NavigationManager.NavigateTo(url);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e,
                    LocalizationHelper.Localize(this, "UpdatingFolderSettingsError"));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Skips everything when no administrator email is set. Otherwise it resolves the folder's
        /// id by name, reads its storage-space record, and sends an update only when the email or
        /// limit percent changed. For example, a stored limit of 80 against an edited 90 triggers
        /// the update call, while identical values make no call.
        /// </summary>
        private async Task UpdateQuotaNotifications(string folderName)
        {
            if (!string.IsNullOrEmpty(_folder?.AdministratorEmail))
            {
                var folder = await EnterpriseStorageFoldersController.GetEnterpriseFolder(OrgItemId, folderName);
                var storageSpaceFolder = await EnterpriseStorageFoldersController.GetStorageSpaceFolderById(folder.Id);

                if (storageSpaceFolder.AdministratorEmail != _folder.AdministratorEmail ||
                    storageSpaceFolder.LimitPercent != _folder.LimitPercent)
                {
                    await EnterpriseStorageFoldersController.UpdateStorageSpaceNotifications(storageSpaceFolder.Id,
                        _folder.AdministratorEmail, _folder.LimitPercent, storageSpaceFolder.StorageSpaceId);
                }
            }
        }

        /// <summary>
        /// Goes to the folder list for the same package and organization item, with no save. It is
        /// used by the cancel button and after a successful Save-and-exit.
        /// </summary>
        private void CancelClick()
        {
            var url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_EnterpriseStorageFolders, packageId: PackageId, orgItemId: OrgItemId);
            NavigationManager.NavigateTo(url);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Frames inside this branch use sequences 0–3, and the spinner uses 105. Sequence
            // numbers must stay fixed per call site so Blazor can diff renders.
            if (_folder != null)
            {
                builder.OpenComponent<EditForm>(0);
                builder.AddComponentParameter(1, "Model", _folder);
                builder.AddComponentParameter(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
                // The edit context argument is ignored, and the same content builder is returned
                // for every render.
                builder.AddAttribute(3, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormContent));
                builder.CloseComponent();
                return;
            }

            builder.OpenComponent<Spinner>(105);
            builder.CloseComponent();
        }

        /// <summary>
        /// Each helper uses a run of sequence numbers starting at the one passed in: AddEditorFor
        /// takes three, the text helpers three, and AddCheckBoxFor four. For example, the name
        /// editor uses 4–6 and its input 7–9. New fields need a gap large enough to avoid clashes.
        /// </summary>
        private void BuildFormContent(RenderTreeBuilder builder)
        {
            AddEditorFor(builder, 4, () => _folder.Name,
                editor => AddTextInput(editor, 7, _folder.Name, value => _folder.Name = value));

            AddEditorFor(builder, 11, () => _folder.FolderSize, editor =>
            {
                // Size editor limited to 0–99999999 in steps of 0.1. The component enforces the
                // limits, not the model.
                editor.OpenComponent<NumberInput<double>>(14);
                editor.AddComponentParameter(15, "Step", 0.1);
                editor.AddComponentParameter(16, "Min", 0d);
                editor.AddComponentParameter(17, "Max", 99999999d);
                editor.AddComponentParameter(18, "Value", _folder.FolderSize);
                editor.AddComponentParameter(19, "ValueChanged",
                    EventCallback.Factory.Create<double>(this, value => _folder.FolderSize = value));
                editor.CloseComponent();
            });

            AddEditorFor(builder, 21, () => _folder.LimitPercent, editor =>
            {
                // Percent input limited to 1–100. Its value feeds the notification comparison in
                // UpdateQuotaNotifications.
                editor.OpenComponent<NumberInput<int>>(24);
                editor.AddComponentParameter(25, "Min", 1);
                editor.AddComponentParameter(26, "Max", 100);
                editor.AddComponentParameter(27, "Value", _folder.LimitPercent);
                editor.AddComponentParameter(28, "ValueChanged",
                    EventCallback.Factory.Create<int>(this, value => _folder.LimitPercent = value));
                editor.CloseComponent();
            });

            AddEditorFor(builder, 30, () => _folder.AdministratorEmail,
                editor => AddTextInput(editor, 33, _folder.AdministratorEmail, value => _folder.AdministratorEmail = value));

            AddEditorFor(builder, 37, () => _folder.FsrmQuotaType, editor =>
            {
                editor.OpenComponent<Radio<FolderQuotaType>>(40);
                editor.AddComponentParameter(41, "Items", _folderQuoteTypes);
                editor.AddComponentParameter(42, "SelectedItem", _folder.FsrmQuotaType);
                editor.AddComponentParameter(43, "SelectedItemChanged",
                    EventCallback.Factory.Create<FolderQuotaType>(this, value => _folder.FsrmQuotaType = value));
                editor.CloseComponent();
            });

            AddEditorFor(builder, 45, () => _folder.DriveLetter, editor =>
            {
                editor.OpenComponent<DriveLetterSelector>(48);
                // Lets the user pick an empty drive letter as well as a real one.
                editor.AddComponentParameter(49, "IncludeEmpty", true);
                editor.AddComponentParameter(50, "DriveLetter", _folder.DriveLetter);
                editor.AddComponentParameter(51, "DriveLetterChanged",
                    EventCallback.Factory.Create<string>(this, value => _folder.DriveLetter = value));
                editor.CloseComponent();
            });

            AddEditorFor(builder, 53, () => _folder.Url,
                editor => AddReadOnlyTextInput(editor, 56, _folder.Url));

            // Gated on the same role check as the share-settings save.
            if (_user?.Role == UserRoleUi.Customer)
            {
                AddEditorFor(builder, 59, () => _folder.UncPath,
                    editor => AddReadOnlyTextInput(editor, 62, _folder.UncPath));

                AddEditorFor(builder, 66, () => _folder.FullName,
                    editor => AddReadOnlyTextInput(editor, 69, _folder.FullName));
            }

            AddEditorFor(builder, 72, () => _folder.UsedSpace,
                editor => AddReadOnlyTextInput(editor, 75, $"{_folder.UsedSpace:F2} MB"));

            // Built without the For helper because the file count is not a model property and has
            // no validation binding.
            builder.OpenComponent<EditorWithLabel>(79);
            builder.AddComponentParameter(80, "Label", LocalizationHelper.Localize(this, "FilesCount"));
            builder.AddAttribute(81, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<NumberInput<int>>(82);
                editor.AddComponentParameter(83, "Value", _filesCount);
                editor.AddComponentParameter(84, "ReadOnly", true);
                editor.CloseComponent();
            }));
            builder.CloseComponent();

            AddCheckBoxFor(builder, 86, () => _folder.FolderAbeStatus, _folder.FolderAbeStatus,
                value => _folder.FolderAbeStatus = value);

            AddCheckBoxFor(builder, 91, () => _folder.FolderEncryptDataAccessStatus, _folder.FolderEncryptDataAccessStatus,
                value => _folder.FolderEncryptDataAccessStatus = value);

            builder.OpenComponent<SubmitButtonsPanel>(96);
            builder.AddComponentParameter(97, "SaveAccess", (AuthAccessType?)AuthAccessType.Write);
            builder.AddComponentParameter(98, "ShowSaveButton", true);
            builder.AddComponentParameter(99, "ShowSaveAndExitButton", true);
            builder.AddComponentParameter(100, "ShowCancelAndExitButton", true);
            builder.AddComponentParameter(101, "OnCancelAndExitClick", EventCallback.Factory.Create(this, CancelClick));
            // The short-circuit matters here: on the first render _isSubmitting is false, so the
            // not-yet-captured _buttonsPanel is never read.
            builder.AddComponentParameter(102, "IsSaveLoading", _isSubmitting && !_buttonsPanel.IsSaveAndExitSubmit);
            builder.AddComponentParameter(103, "IsSaveAndExitLoading", _isSubmitting && _buttonsPanel.IsSaveAndExitSubmit);
            // Captures the panel instance so HandleSubmit and later renders can ask which button
            // started the submit.
            builder.AddComponentReferenceCapture(104, value => _buttonsPanel = (SubmitButtonsPanel)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Wraps an editor in a labelled field bound to the given property expression, so the label
        /// and validation come from that property.
        /// </summary>
        private static void AddEditorFor<TValue>(RenderTreeBuilder builder, int sequence,
            Expression<Func<TValue>> field, RenderFragment editor)
        {
            builder.OpenComponent<EditorWithLabelFor<TValue>>(sequence);
            builder.AddComponentParameter(sequence + 1, "For", field);
            builder.AddComponentParameter(sequence + 2, "ChildContent", editor);
            builder.CloseComponent();
        }

        /// <summary>
        /// Instance method because the change callback must be bound to this component, which
        /// re-renders after the value changes.
        /// </summary>
        private void AddTextInput(RenderTreeBuilder builder, int sequence, string value, Action<string> valueChanged)
        {
            builder.OpenComponent<TextInput<string>>(sequence);
            builder.AddComponentParameter(sequence + 1, "Value", value);
            builder.AddComponentParameter(sequence + 2, "ValueChanged", EventCallback.Factory.Create<string>(this, valueChanged));
            builder.CloseComponent();
        }

        /// <summary>
        /// Static because a read-only input has no callback and needs no component instance.
        /// </summary>
        private static void AddReadOnlyTextInput(RenderTreeBuilder builder, int sequence, string value)
        {
            builder.OpenComponent<TextInput<string>>(sequence);
            builder.AddComponentParameter(sequence + 1, "Value", value);
            builder.AddComponentParameter(sequence + 2, "ReadOnly", true);
            builder.CloseComponent();
        }

        /// <summary>
        /// Binds a checkbox to a bool property through the expression so its validator can find the
        /// field. The separate value and callback keep it in step with the model.
        /// </summary>
        private void AddCheckBoxFor(RenderTreeBuilder builder, int sequence, Expression<Func<bool>> field,
            bool value, Action<bool> valueChanged)
        {
            builder.OpenComponent<CheckBoxWithValidatorFor<bool>>(sequence);
            builder.AddComponentParameter(sequence + 1, "For", field);
            builder.AddComponentParameter(sequence + 2, "Checked", value);
            builder.AddComponentParameter(sequence + 3, "CheckedChanged", EventCallback.Factory.Create<bool>(this, valueChanged));
            builder.CloseComponent();
        }
    }
}

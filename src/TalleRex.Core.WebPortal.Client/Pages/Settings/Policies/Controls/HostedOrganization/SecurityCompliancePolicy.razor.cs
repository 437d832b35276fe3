/*
 * Renders and edits a hosted organization's security and compliance policy as a hand-built Blazor
 * render tree. On initialization the policy is fetched through PoliciesController into the
 * inherited Model. A valid form submit saves Model and replaces it with the returned copy. Seven
 * collapsible panels bind editors directly to Model properties. The sensitivity label panel
 * instead edits _labelDefinitionsInput; on parse it turns JSON or PowerShell hashtable text into
 * ParsedLabel objects, which are serialized back into Model. A separate table and modal list and
 * edit data columns through UsersController, sharing the captured table and modal references and
 * the row being edited.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormControls.Tooltip;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.MicrosoftOnline;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.JSInterop;
using Microsoft.AspNetCore.Components.Forms;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.HostedOrganization
{
    /// <summary>
    /// Model, IsLoading and UserId are not declared here, so they come from ControlBase. Every
    /// Model-bound editor reads and writes those inherited members during render.
    /// </summary>
    public class
        SecurityCompliancePolicy : ControlBase<SecurityCompliancePolicyUi>
    {
        /// <summary>
        /// Filled by the component reference capture in BuildSecurityComplianceDataColumns, so it
        /// stays unset until the table has rendered once. The modal methods check it before
        /// reloading.
        /// </summary>
        private SimpleTable<SecurityComplianceDataColumnUi> _securityComplianceDataColumnsTable = null!;
        /// <summary>
        /// Assigned by the reference capture in BuildRenderTree. It is opened by
        /// OpenSecurityComplianceDataColumnEditModal and closed by the submit and cancel handlers.
        /// </summary>
        private ModalDialog _securityComplianceDataColumnEditModal = null!;
        /// <summary>
        /// The row shown in the edit modal. It is set by the open handler and cleared by the cancel
        /// handler. While it is null, BuildEditModalContent renders nothing.
        /// </summary>
        private SecurityComplianceDataColumnUi? _editingDataSecurityComplianceDataColumn;

        /// <summary>
        /// True only while SecurityComplianceDataColumnEditModalSubmit runs. It is passed as
        /// IsLoading to both modal buttons.
        /// </summary>
        private bool _securityComplianceDataColumnEditModalLoading;

        /// <summary>
        /// One sensitivity label. The PowerShell parser builds it, System.Text.Json reads and
        /// writes it, and its property names are the JSON keys stored in
        /// Model.SensitivityLabelsDefinitionsJson.
        /// </summary>
        private class ParsedLabel
        {
            public string Name { get; set; } = string.Empty;
            public string? DisplayName { get; set; }
            public string? Tooltip { get; set; }
            public string? Parent { get; set; }
            public bool EncryptionEnabled { get; set; }
            public string? EncryptionProtectionType { get; set; }
            public bool EncryptionDoNotForward { get; set; }
            public bool EncryptionPromptUser { get; set; }
            public string? EncryptionRightsDefinitions { get; set; }
            /// <summary>
            /// Kept as the raw text found in the definitions; nothing here interprets it as a
            /// number of days or a date.
            /// </summary>
            public string? EncryptionContentExpiredOnDateInDaysOrNever { get; set; }
            /// <summary>
            /// The int fields default to 0 when the key is missing or unparsable. Because
            /// SaveParsedLabelsToModel omits default values, a 0 here never appears in the stored
            /// JSON.
            /// </summary>
            public int EncryptionOfflineAccessDays { get; set; }
            public bool FooterEnabled { get; set; }
            public string? FooterText { get; set; }
            public int FooterFontSize { get; set; }
            public string? FooterFontColor { get; set; }
            public string? FooterAlignment { get; set; }
            public int FooterMargin { get; set; }
        }

        /// <summary>
        /// The current parse result. It drives the preview table, and SaveParsedLabelsToModel
        /// serializes it into Model.
        /// </summary>
        private List<ParsedLabel> _parsedLabels = new();
        /// <summary>
        /// Set by every parse, so the panel can tell "never parsed" (no message) from "parsed and
        /// found nothing" (warning).
        /// </summary>
        private bool _parseAttempted;

        /// <summary>
        /// Loads and saves the whole policy for UserId.
        /// </summary>
        [Inject] protected IHostedOrganizationPoliciesController PoliciesController { get; set; } = null!;
        [Inject] private IStringLocalizer<FormBase<PolicyUiBase>> LocBase { get; set; } = null!;
        [Inject] private IStringLocalizer<SecurityCompliancePolicy> Loc { get; set; } = null!;
        [Inject] private IJSRuntime JS { get; set; } = null!;
        [Inject] private IStringLocalizer<AuthorizationPolicyUserConsentUi> LocUserConsent { get; set; } = null!;
        /// <summary>
        /// Serves the data column list, single-row fetch and update used by the table and the edit
        /// modal.
        /// </summary>
        [Inject] protected IUsersController UsersController { get; set; } = null!;

        /// <summary>
        /// A fresh array is built on each access. Labels are the enum names from ToString, not
        /// localized text.
        /// </summary>
        private DropdownItem<DayOfWeek>[] _dayOfWeekDropdownItems
        {
            get
            {
                return new[]
                {
                    new DropdownItem<DayOfWeek>(DayOfWeek.Sunday, DayOfWeek.Sunday.ToString()),
                    new DropdownItem<DayOfWeek>(DayOfWeek.Monday, DayOfWeek.Monday.ToString()),
                    new DropdownItem<DayOfWeek>(DayOfWeek.Tuesday, DayOfWeek.Tuesday.ToString()),
                    new DropdownItem<DayOfWeek>(DayOfWeek.Wednesday, DayOfWeek.Wednesday.ToString()),
                    new DropdownItem<DayOfWeek>(DayOfWeek.Thursday, DayOfWeek.Thursday.ToString()),
                    new DropdownItem<DayOfWeek>(DayOfWeek.Friday, DayOfWeek.Friday.ToString()),
                    new DropdownItem<DayOfWeek>(DayOfWeek.Saturday, DayOfWeek.Saturday.ToString())
                };
            }
        }

        /// <summary>
        /// SortedDictionary with the default enum comparer orders the radio options by the enum's
        /// underlying values, not by insertion. A new dictionary is built on each access, so the
        /// localized texts follow the current culture.
        /// </summary>
        private SortedDictionary<AuthorizationPolicyUserConsentUi, string> UserConsentTypesDictionary
        {
            get
            {
                return new SortedDictionary<AuthorizationPolicyUserConsentUi, string>
                {
                    {
                        AuthorizationPolicyUserConsentUi.NoUserConsent,
                        LocUserConsent[AuthorizationPolicyUserConsentUi.NoUserConsent.ToString()]
                    },
                    {
                        AuthorizationPolicyUserConsentUi.AllowUserConsentForLowImpactApps,
                        LocUserConsent[AuthorizationPolicyUserConsentUi.AllowUserConsentForLowImpactApps.ToString()]
                    },
                    {
                        AuthorizationPolicyUserConsentUi.ManagedByMicrosoft,
                        LocUserConsent[AuthorizationPolicyUserConsentUi.ManagedByMicrosoft.ToString()]
                    }
                };
            }
        }

        /// <summary>
        /// Tooltip texts keyed by the same enum values as the radio items. The resource keys differ
        /// from the enum names, so they are listed explicitly.
        /// </summary>
        private Dictionary<AuthorizationPolicyUserConsentUi, string> UserConsentTypesTooltips
        {
            get
            {
                return new Dictionary<AuthorizationPolicyUserConsentUi, string>
                {
                    {
                        AuthorizationPolicyUserConsentUi.NoUserConsent,
                        LocUserConsent["DoNotAllowUserConsent.Tooltip"]
                    },
                    {
                        AuthorizationPolicyUserConsentUi.AllowUserConsentForLowImpactApps,
                        LocUserConsent["AllowUserConsentLowImpact.Tooltip"]
                    },
                    {
                        AuthorizationPolicyUserConsentUi.ManagedByMicrosoft,
                        LocUserConsent["MicrosoftManagedRecommended.Tooltip"]
                    }
                };
            }
        }

        /// <summary>
        /// Only the low-impact consent option gets a link; the other two options have no entry.
        /// </summary>
        private Dictionary<AuthorizationPolicyUserConsentUi, (string LinkUrl, string LinkText)> UserConsentTypesLinks
        {
            get
            {
                return new Dictionary<AuthorizationPolicyUserConsentUi, (string LinkUrl, string LinkText)>
                {
                    {
                        AuthorizationPolicyUserConsentUi.AllowUserConsentForLowImpactApps,
                        (LocUserConsent["AllowUserConsentLowImpact.LinkUrl"],
                            LocUserConsent["AllowUserConsentLowImpact.LinkText"])
                    }
                };
            }
        }

        /// <summary>
        /// Order matters here. Model is loaded first, then the label definitions are parsed from
        /// it, then the base initialization runs. If the load or parse throws, the base
        /// initialization is skipped and an error toast is shown instead. IsLoading is reset in
        /// every case.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            IsLoading = true;

            try
            {
                Model = await PoliciesController.GetSecurityCompliancePolicy(UserId);
                
                // Must follow the Model assignment, because it reads
                // SensitivityLabelsDefinitionsJson from the freshly loaded policy.
                InitializeLabelDefinitionsFromModel();
                await base.OnInitializedAsync();
            }
            catch (Exception ex)
            {
                // LocBase supplies the shared "settings loading failed" text; 5000 is passed
                // through to ErrorHelper unchanged.
                await ErrorHelper.ToastError(JS, ex, LocBase["Message_SettingsLoadingFailed"], 5000);
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Runs on a valid submit of FormBase. Exceptions are not caught here and go back to the
        /// caller. Only Model is replaced; _labelDefinitionsInput and _parsedLabels keep their
        /// current values.
        /// </summary>
        protected override async Task HandleSubmit()
        {
            Model = await PoliciesController.SaveSecurityCompliancePolicy(UserId, Model);
        }

        /// <summary>
        /// With no stored definitions this returns before parsing, so _parseAttempted stays false
        /// and the panel shows neither preview nor warning.
        /// </summary>
        private void InitializeLabelDefinitionsFromModel()
        {
            if (Model == null || string.IsNullOrEmpty(Model.SensitivityLabelsDefinitionsJson))
            {
                return;
            }

            // Copies the stored JSON into the text area's backing field before parsing. A
            // successful JSON parse then re-serializes it into both places in indented form, with
            // default values dropped.
            _labelDefinitionsInput = Model.SensitivityLabelsDefinitionsJson;
            ParseLabelDefinitions();
        }

        /// <summary>
        /// Also bound to the Parse button. The text area edits only _labelDefinitionsInput, so
        /// Model.SensitivityLabelsDefinitionsJson changes only when a parse reaches
        /// SaveParsedLabelsToModel. Blank input leaves Model untouched but marks the parse as
        /// attempted, which shows the warning.
        /// </summary>
        private void ParseLabelDefinitions()
        {
            _parseAttempted = true;
            _parsedLabels = new List<ParsedLabel>();

            if (string.IsNullOrWhiteSpace(_labelDefinitionsInput))
            {
                return;
            }

            // Try JSON first (our serialized format)
            if (TryParseJsonDefinitions(_labelDefinitionsInput))
            {
                // Rewrites the text area with the normalized JSON, so the next parse of the same
                // text again takes the JSON path.
                SaveParsedLabelsToModel();
                return;
            }

            // Fall back to PowerShell hashtable parsing
            ParsePowerShellDefinitions(_labelDefinitionsInput);
            // Text that gives no labels leaves the stored ones, unless it is the empty list "[]",
            // which clears them.
            if (_parsedLabels.Count > 0 || _labelDefinitionsInput.Trim() == "[]")
            {
                // Trace for "[]": the JSON attempt deserializes an empty list and reports failure.
                // The PowerShell pass finds no "@{" and adds nothing. The trimmed text equals
                // "[]", so the empty list is serialized as "[]" into Model.
                SaveParsedLabelsToModel();
            }
        }

        /// <summary>
        /// Returns true only for a non-empty list. Text not starting with "[" or "{" is rejected
        /// without deserializing. Any JSON error is swallowed and reported as false, so the caller
        /// falls back to the PowerShell parser.
        /// </summary>
        private bool TryParseJsonDefinitions(string input)
        {
            try
            {
                var trimmed = input.Trim();
                // PowerShell input begins with "@{", so it fails this test and skips the exception
                // path. A single JSON object starting with "{" passes, fails to deserialize into a
                // list, and is also reported as false.
                if (!trimmed.StartsWith("[") && !trimmed.StartsWith("{"))
                {
                    return false;
                }

                // Case-insensitive matching lets keys such as "name" or "NAME" fill Name.
                var parsed = System.Text.Json.JsonSerializer.Deserialize<List<ParsedLabel>>(trimmed,
                    new System.Text.Json.JsonSerializerOptions
                    {
                        PropertyNameCaseInsensitive = true
                    });

                // An empty array returns false here, leaving _parsedLabels as the empty list the
                // caller created.
                if (parsed != null && parsed.Count > 0)
                {
                    _parsedLabels = parsed;
                    return true;
                }
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Appends each block that yields a Name, then reorders: each parentless label in input
        /// order, followed by the labels whose Parent equals its Name. A label whose parent is
        /// missing, or whose parent itself has a parent, has no place in that order and is left
        /// out. Example: input Child(Parent A), A, B gives A, Child, B.
        /// </summary>
        private void ParsePowerShellDefinitions(string input)
        {
            var blocks = SplitTopLevelBlocks(input);

            foreach (var block in blocks)
            {
                var label = ParseSingleBlock(block);
                if (label != null)
                {
                    _parsedLabels.Add(label);
                }
            }

            // Sort: parents first, then children
            var sorted = new List<ParsedLabel>();
            // ToList snapshots the parents before iterating. The Parent comparison is ordinal and
            // case-sensitive, so "a" does not match a label named "A".
            foreach (var parent in _parsedLabels.Where(l => string.IsNullOrEmpty(l.Parent)).ToList())
            {
                sorted.Add(parent);
                sorted.AddRange(_parsedLabels.Where(l => l.Parent == parent.Name));
            }

            _parsedLabels = sorted;
        }

        /// <summary>
        /// Returns the text between the braces of each outermost "@{ ... }". Inner "@{" and "{"
        /// raise depth and "}" lowers it; quotes are not tracked. Example: @{Name="A";
        /// Encryption=@{X=$true}} opens at depth 1 with start after the outer brace. The inner "@{"
        /// goes to 2, the first "}" back to 1, and the second to 0, which emits the whole inner
        /// text.
        /// </summary>
        private static List<string> SplitTopLevelBlocks(string input)
        {
            var blocks = new List<string>();
            var depth = 0;
            var start = -1;

            for (var i = 0; i < input.Length; i++)
            {
                if (i < input.Length - 1 && input[i] == '@' && input[i + 1] == '{')
                {
                    if (depth == 0)
                    {
                        // Records where the block body begins only for an outermost "@{", so
                        // nested hashtables stay inside their parent's block.
                        start = i + 2;
                    }

                    depth++;
                    // Steps over the '{' of "@{" so it is not counted a second time by the
                    // bare-brace branch.
                    i++; // skip the '{'
                }
                else if (input[i] == '{')
                {
                    // A bare "{" outside any block is ignored, so script blocks or other braces
                    // before the first "@{" do not start a block.
                    if (depth > 0)
                    {
                        depth++;
                    }
                }
                else if (input[i] == '}')
                {
                    depth--;
                    // start is -1 outside a block, so a closing brace that returns depth to zero
                    // emits a block only when an "@{" actually opened one.
                    if (depth == 0 && start >= 0)
                    {
                        blocks.Add(input.Substring(start, i - start));
                        start = -1;
                    }
                }
            }

            return blocks;
        }

        /// <summary>
        /// A block without a double-quoted, non-empty Name yields null and is skipped by the
        /// caller. Top-level keys are read with regexes over the whole block text, so the first
        /// match anywhere in it wins, including matches inside nested hashtables.
        /// </summary>
        private static ParsedLabel? ParseSingleBlock(string content)
        {
            var name = ExtractString(content, "Name");
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            var parentName = ExtractString(content, "ParentName");
            // ExtractString only returns quoted values, so this catches ParentName = "$null" or
            // "null" written in quotes. An unquoted $null already yields null.
            if (parentName == "$null" || parentName == "null") parentName = null;

            var label = new ParsedLabel
            {
                Name = name,
                DisplayName = ExtractString(content, "DisplayName"),
                Tooltip = ExtractString(content, "Tooltip"),
                Parent = parentName
            };

            // Encryption fields are read only from inside the Encryption = @{...} sub-block.
            // Without that block they keep false, null and 0.
            var encryptionBlock = ExtractSubBlock(content, "Encryption");
            if (encryptionBlock != null)
            {
                label.EncryptionEnabled = ExtractBool(encryptionBlock, "EncryptionEnabled");
                label.EncryptionProtectionType = ExtractString(encryptionBlock, "EncryptionProtectionType");
                label.EncryptionDoNotForward = ExtractBool(encryptionBlock, "EncryptionDoNotForward");
                label.EncryptionPromptUser = ExtractBool(encryptionBlock, "EncryptionPromptUser");
                label.EncryptionRightsDefinitions = ExtractString(encryptionBlock, "EncryptionRightsDefinitions");
                label.EncryptionContentExpiredOnDateInDaysOrNever =
                    ExtractString(encryptionBlock, "EncryptionContentExpiredOnDateInDaysOrNever");
                label.EncryptionOfflineAccessDays = ExtractInt(encryptionBlock, "EncryptionOfflineAccessDays");
            }

            // Footer fields come only from the ContentMarking sub-block and stay at their defaults
            // when it is absent.
            var markingBlock = ExtractSubBlock(content, "ContentMarking");
            if (markingBlock != null)
            {
                label.FooterEnabled = ExtractBool(markingBlock, "ApplyContentMarkingFooterEnabled");
                label.FooterText = ExtractString(markingBlock, "ApplyContentMarkingFooterText");
                label.FooterFontSize = ExtractInt(markingBlock, "ApplyContentMarkingFooterFontSize");
                label.FooterFontColor = ExtractString(markingBlock, "ApplyContentMarkingFooterFontColor");
                label.FooterAlignment = ExtractString(markingBlock, "ApplyContentMarkingFooterAlignment");
                label.FooterMargin = ExtractInt(markingBlock, "ApplyContentMarkingFooterMargin");
            }

            return label;
        }

        /// <summary>
        /// The \b keeps "Name" from matching inside "DisplayName" or "ParentName", because there is
        /// no word boundary between "y" and "N". The value must be in double quotes and non-empty:
        /// Tooltip = "Internal only" gives "Internal only", while Tooltip = "" or single quotes
        /// give null.
        /// </summary>
        private static string? ExtractString(string content, string key)
        {
            var match = Regex.Match(content, @"\b" + key + @"\s*=\s*""([^""]+)""");
            return match.Success ? match.Groups[1].Value : null;
        }

        /// <summary>
        /// Accepts $true, true, True, $false and similar, ignoring case. A missing key or any other
        /// value gives false. The key has no leading \b, so it also matches as the tail of a longer
        /// key name.
        /// </summary>
        private static bool ExtractBool(string content, string key)
        {
            var match = Regex.Match(content, key + @"\s*=\s*\$?(true|false)", RegexOptions.IgnoreCase);
            return match.Success && match.Groups[1].Value.Equals("true", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Takes only an unsigned run of digits. "EncryptionOfflineAccessDays = 7" gives 7. "-1", a
        /// non-numeric value, a missing key or a value too large for int all give 0.
        /// </summary>
        private static int ExtractInt(string content, string key)
        {
            var match = Regex.Match(content, key + @"\s*=\s*(\d+)");
            return match.Success && int.TryParse(match.Groups[1].Value, out var val) ? val : 0;
        }

        /// <summary>
        /// Finds "key = @{" and walks forward counting braces from depth 1 until they balance.
        /// Example: "Encryption=@{A=1}" starts at index 13. The '}' at 16 brings depth to 0 and i
        /// to 17, so Substring(13, 17-13-1) returns "A=1". Unbalanced braces return null.
        /// </summary>
        private static string? ExtractSubBlock(string content, string key)
        {
            var pattern = key + @"\s*=\s*@\{";
            var match = Regex.Match(content, pattern);
            if (!match.Success)
            {
                return null;
            }

            var start = match.Index + match.Length;
            var depth = 1;
            var i = start;

            while (i < content.Length && depth > 0)
            {
                if (content[i] == '{') depth++;
                else if (content[i] == '}') depth--;
                i++;
            }

            return depth == 0 ? content.Substring(start, i - start - 1) : null;
        }

        /// <summary>
        /// Writes the same indented JSON into the text area's backing field and into Model.
        /// WhenWritingDefault drops false, 0 and null members, so a label with encryption off
        /// stores no Encryption keys at all. With no Model nothing is written.
        /// </summary>
        private void SaveParsedLabelsToModel()
        {
            if (Model == null || _parsedLabels == null)
            {
                return;
            }

            var json = System.Text.Json.JsonSerializer.Serialize(_parsedLabels, new System.Text.Json.JsonSerializerOptions
            {
                WriteIndented = true,
                DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingDefault
            });

            _labelDefinitionsInput = json;
            Model.SensitivityLabelsDefinitionsJson = json;
        }

        /// <summary>
        /// Fetches the row fresh by id under a spinner that is disposed when the try block ends. If
        /// the row no longer exists, the table is reloaded instead of opening the modal. Any
        /// failure is shown as a toast.
        /// </summary>
        private async Task OpenSecurityComplianceDataColumnEditModal(int id)
        {
            try
            {
                await using var _ = await JsHelper.ShowSpinner(JS);

                _editingDataSecurityComplianceDataColumn = await UsersController.GetSecurityComplianceDataColumn(id);

                if (_editingDataSecurityComplianceDataColumn == null)
                {
                    if (_securityComplianceDataColumnsTable != null)
                    {
                        await _securityComplianceDataColumnsTable.Reload(true);
                    }
                }
                else
                {
                    // The modal reference comes from the capture in BuildRenderTree. Its content
                    // renders from _editingDataSecurityComplianceDataColumn, which was set just
                    // above.
                    await _securityComplianceDataColumnEditModal?.OpenDialog();
                }
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex);
            }
        }

        /// <summary>
        /// Sends the edited row, refreshes the table, closes the modal and shows a success toast,
        /// in that order. On an exception the error toast is shown and the modal stays open with
        /// the edits. The loading flag is cleared either way.
        /// </summary>
        private async Task SecurityComplianceDataColumnEditModalSubmit()
        {
            try
            {
                _securityComplianceDataColumnEditModalLoading = true;

                // The null-forgiving operator relies on the Save button being rendered only while
                // a row is being edited.
                await UsersController.UpdateSecurityComplianceDataColumn(_editingDataSecurityComplianceDataColumn!);

                if (_securityComplianceDataColumnsTable != null)
                {
                    await _securityComplianceDataColumnsTable.Reload(false);
                }

                await _securityComplianceDataColumnEditModal?.Close();

                await JsHelper.ToastSuccess(JS,
                    Loc["SecurityComplianceDataColumnEditModal.SuccessMessage"]);
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex);
            }
            finally
            {
                _securityComplianceDataColumnEditModalLoading = false;
            }
        }

        /// <summary>
        /// Clears the row before closing, so the modal body renders empty until the next open
        /// fetches a row again.
        /// </summary>
        private async Task CloseSecurityComplianceDataColumnEditModal()
        {
            _editingDataSecurityComplianceDataColumn = null;

            await _securityComplianceDataColumnEditModal?.Close();
        }

        /// <summary>
        /// Builds two sibling components: the policy form bound to Model, and the data column edit
        /// modal. Sequence numbers are fixed literals so Blazor's diffing can match frames between
        /// renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormBase<SecurityCompliancePolicyUi>>(0);
            builder.AddComponentParameter(1, "Model", Model);
            builder.AddComponentParameter(2, "IsLoading", IsLoading);
            builder.AddComponentParameter(3, "UserId", UserId);
            builder.AddComponentParameter(4, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
            // The EditContext is not used; every render builds the form body through
            // BuildFormContent.
            builder.AddAttribute(5, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormContent));
            builder.CloseComponent();

            builder.OpenComponent<ModalDialog>(6);
            builder.AddComponentParameter(7, "Title", Text("SecurityComplianceDataColumnEditModal.Title"));
            builder.AddComponentParameter(8, "ShowCloseButton", true);
            builder.AddComponentParameter(9, "ShowMessageBox", true);
            builder.AddComponentParameter(10, "ShowCancelButton", false);
            builder.AddComponentParameter(11, "ShowOkButton", false);
            builder.AddComponentParameter(12, "Width", "800px");
            builder.AddAttribute(13, "ChildContent", (RenderFragment)BuildEditModalContent);
            // Captures the modal instance so the open, submit and close handlers can call
            // OpenDialog and Close.
            builder.AddComponentReferenceCapture(14,
                modal => _securityComplianceDataColumnEditModal = (ModalDialog)modal);
            builder.CloseComponent();
        }

        /// <summary>
        /// Each panel body is wrapped in its own region by AddPanel, so the small sequence numbers
        /// here do not clash with those inside the bodies.
        /// </summary>
        private void BuildFormContent(RenderTreeBuilder builder)
        {
            AddPanel(builder, 0, "Section_SecurityComplianceSettings", BuildSecurityComplianceSettings);
            AddPanel(builder, 1, "Section_BaselinePolicySettings", BuildBaselinePolicySettings);
            AddPanel(builder, 2, "Section_EmailAuthenticationBaseline", BuildEmailAuthenticationBaseline);
            AddPanel(builder, 3, "Section_AzureMfaSettings", BuildAzureMfaSettings);
            AddPanel(builder, 4, "Section_DefaultSensitivityLabels", BuildDefaultSensitivityLabels);
            AddPanel(builder, 5, "Section_AiSecurityAnalysisSettings", BuildAiSecurityAnalysisSettings);
            AddPanel(builder, 6, "Section_SecurityComplianceDataColumns", BuildSecurityComplianceDataColumns);
        }

        /// <summary>
        /// Every section builder returns early while Model is null, for example before the initial
        /// load completes or after it fails.
        /// </summary>
        private void BuildSecurityComplianceSettings(RenderTreeBuilder builder)
        {
            if (Model == null)
            {
                return;
            }

            // The dropdown writes the chosen day straight into Model through the
            // SelectedKeyChanged callback.
            AddEditor(builder, 0, () => Model.SendReportToCustomerAtDayOfWeek, editor =>
            {
                editor.OpenComponent<FormGroup>(0);
                editor.AddAttribute(1, "ChildContent", (RenderFragment)(group =>
                {
                    group.OpenComponent<Dropdown<DayOfWeek>>(0);
                    group.AddComponentParameter(1, "Class", "mr-1");
                    group.AddComponentParameter(2, "Items", (IEnumerable<DropdownItem<DayOfWeek>>)_dayOfWeekDropdownItems);
                    group.AddComponentParameter(3, "SelectedKey", Model.SendReportToCustomerAtDayOfWeek);
                    group.AddComponentParameter(4, "SelectedKeyChanged",
                        EventCallback.Factory.Create<DayOfWeek>(this, value => Model.SendReportToCustomerAtDayOfWeek = value));
                    group.CloseComponent();
                }));
                editor.CloseComponent();
            });
            // The three thresholds are separate number inputs; this code does not compare them to
            // each other.
            AddEditor(builder, 1, () => Model.RecommendationsSeverityHighThreshold,
                NumberInputFor(Model.RecommendationsSeverityHighThreshold, value => Model.RecommendationsSeverityHighThreshold = value));
            AddEditor(builder, 2, () => Model.RecommendationsSeverityMediumThreshold,
                NumberInputFor(Model.RecommendationsSeverityMediumThreshold, value => Model.RecommendationsSeverityMediumThreshold = value));
            AddEditor(builder, 3, () => Model.RecommendationsSeverityLowThreshold,
                NumberInputFor(Model.RecommendationsSeverityLowThreshold, value => Model.RecommendationsSeverityLowThreshold = value));
        }

        /// <summary>
        /// The nested Panel is created only after the Model null check, and it is the only path to
        /// BuildBaselinePolicyDefaultSettings, which has no check of its own.
        /// </summary>
        private void BuildBaselinePolicySettings(RenderTreeBuilder builder)
        {
            if (Model == null)
            {
                return;
            }

            AddCheckBox(builder, 0, () => Model.BaselineAutoRemediateEnabled, Model.BaselineAutoRemediateEnabled,
                value => Model.BaselineAutoRemediateEnabled = value, "mb-4");

            builder.OpenComponent<Panel>(1);
            builder.AddComponentParameter(2, "Title", Text("Section_BaselinePolicyDefaultSettings"));
            builder.AddAttribute(3, "ChildContent", (RenderFragment)BuildBaselinePolicyDefaultSettings);
            builder.CloseComponent();
        }

        private void BuildBaselinePolicyDefaultSettings(RenderTreeBuilder builder)
        {
            AddCheckBox(builder, 0, () => Model.BaselineSafeLinksEnabled, Model.BaselineSafeLinksEnabled,
                value => Model.BaselineSafeLinksEnabled = value, "mb-4");
            AddCheckBox(builder, 1, () => Model.BaselineMfaEnforcedByConditionalAccess, Model.BaselineMfaEnforcedByConditionalAccess,
                value => Model.BaselineMfaEnforcedByConditionalAccess = value, "mb-4");
            AddCheckBox(builder, 2, () => Model.BaselineDiagnosticSettingsEnabled, Model.BaselineDiagnosticSettingsEnabled,
                value => Model.BaselineDiagnosticSettingsEnabled = value, "mb-4");
            AddCheckBox(builder, 3, () => Model.BaselineUsersCanRegisterApplications, Model.BaselineUsersCanRegisterApplications,
                value => Model.BaselineUsersCanRegisterApplications = value, "mb-4");
            AddCheckBox(builder, 4, () => Model.BaselineRestrictAccessToAzureADPortal, Model.BaselineRestrictAccessToAzureADPortal,
                value => Model.BaselineRestrictAccessToAzureADPortal = value, "mb-4");
            AddCheckBox(builder, 5, () => Model.BaselineRequireMfaAuthToJoinDevices, Model.BaselineRequireMfaAuthToJoinDevices,
                value => Model.BaselineRequireMfaAuthToJoinDevices = value, "mb-4");
            AddEditor(builder, 6, () => Model.BaselineAzureAdLicense,
                TextInputFor(Model.BaselineAzureAdLicense, value => Model.BaselineAzureAdLicense = value));
            AddCheckBox(builder, 7, () => Model.BaselineBlockLegacyAuthenticationEnabled, Model.BaselineBlockLegacyAuthenticationEnabled,
                value => Model.BaselineBlockLegacyAuthenticationEnabled = value);
            AddCheckBox(builder, 8, () => Model.BaselineSpamFilteringEnabled, Model.BaselineSpamFilteringEnabled,
                value => Model.BaselineSpamFilteringEnabled = value);
            AddCheckBox(builder, 9, () => Model.BaselineUnifiedAuditLogEnabled, Model.BaselineUnifiedAuditLogEnabled,
                value => Model.BaselineUnifiedAuditLogEnabled = value);

            // The minimum-days editor renders only while the audit log box is checked. Ticking the
            // box re-renders and shows it in region 10, and its value stays in Model when it is
            // hidden.
            if (Model.BaselineUnifiedAuditLogEnabled)
            {
                AddEditor(builder, 10, () => Model.BaselineUnifiedAuditLogMinimumDays,
                    TextInputFor(Model.BaselineUnifiedAuditLogMinimumDays, value => Model.BaselineUnifiedAuditLogMinimumDays = value));
            }

            // The radio gets the sorted labels, tooltips and links built by the properties above,
            // and writes the selection back into Model.
            AddEditor(builder, 11, () => Model.BaselineUserConsentSettings, editor =>
            {
                editor.OpenComponent<Radio<AuthorizationPolicyUserConsentUi>>(0);
                editor.AddComponentParameter(1, "Items", UserConsentTypesDictionary);
                editor.AddComponentParameter(2, "Inline", false);
                editor.AddComponentParameter(3, "Class", "my-2");
                editor.AddComponentParameter(4, "Tooltips", UserConsentTypesTooltips);
                editor.AddComponentParameter(5, "TooltipPlacement", TooltipPlacement.Top);
                editor.AddComponentParameter(6, "Links", UserConsentTypesLinks);
                editor.AddComponentParameter(7, "SelectedItem", Model.BaselineUserConsentSettings);
                editor.AddComponentParameter(8, "SelectedItemChanged",
                    EventCallback.Factory.Create<AuthorizationPolicyUserConsentUi>(this, value => Model.BaselineUserConsentSettings = value));
                editor.CloseComponent();
            });

            // Multi-select of approvers for UserId; the chosen ids replace
            // Model.ConsentApproverPeers as an int array.
            AddEditor(builder, 12, () => Model.ConsentApproverPeers, editor =>
            {
                editor.OpenComponent<AncestorsPeersTagSelector>(0);
                editor.AddComponentParameter(1, "Multiple", true);
                editor.AddComponentParameter(2, "UserId", UserId);
                editor.AddComponentParameter(3, "AddGlobalAdmin", true);
                editor.AddComponentParameter(4, "SelectorPlaceholder", Text("SelectorPlaceholder_Approvers"));
                editor.AddComponentParameter(5, "SelectedValues", Model.ConsentApproverPeers);
                editor.AddComponentParameter(6, "SelectedValuesChanged",
                    EventCallback.Factory.Create<int[]>(this, value => Model.ConsentApproverPeers = value));
                editor.CloseComponent();
            });

            AddEditor(builder, 13, () => Model.ConsentApproverContactEmail,
                TextInputFor(Model.ConsentApproverContactEmail, value => Model.ConsentApproverContactEmail = value));
            AddEditor(builder, 14, () => Model.ConsentApprovalResendAfterDays,
                NumberInputFor(Model.ConsentApprovalResendAfterDays, value => Model.ConsentApprovalResendAfterDays = value));
            AddCheckBox(builder, 15, () => Model.BaselineStandardProtectionEnabled, Model.BaselineStandardProtectionEnabled,
                value => Model.BaselineStandardProtectionEnabled = value);
        }

        private void BuildEmailAuthenticationBaseline(RenderTreeBuilder builder)
        {
            if (Model == null)
            {
                return;
            }

            AddEditor(builder, 0, () => Model.DefaultDmarcRecordValue,
                TextInputFor(Model.DefaultDmarcRecordValue, value => Model.DefaultDmarcRecordValue = value));
        }

        private void BuildAzureMfaSettings(RenderTreeBuilder builder)
        {
            if (Model == null)
            {
                return;
            }

            AddCheckBox(builder, 0, () => Model.EnforceMfaForEntraIdFreeUsers, Model.EnforceMfaForEntraIdFreeUsers,
                value => Model.EnforceMfaForEntraIdFreeUsers = value);
            AddCheckBox(builder, 1, () => Model.IncludeEntraIdFreeUsersInMfaConditionalAccess, Model.IncludeEntraIdFreeUsersInMfaConditionalAccess,
                value => Model.IncludeEntraIdFreeUsersInMfaConditionalAccess = value);
            AddCheckBox(builder, 2, () => Model.EnforceMfaForEntraIdGuestUsers, Model.EnforceMfaForEntraIdGuestUsers,
                value => Model.EnforceMfaForEntraIdGuestUsers = value);
        }

        /// <summary>
        /// The text area is bound to _labelDefinitionsInput, not to Model, so typed text reaches
        /// Model only through the Parse button. Below it, either a preview of _parsedLabels with a
        /// count or, after a parse with no labels, a warning is rendered.
        /// </summary>
        private void BuildDefaultSensitivityLabels(RenderTreeBuilder builder)
        {
            if (Model == null)
            {
                return;
            }

            AddCheckBox(builder, 0, () => Model.SensitivityLabelComplianceCheckEnabled, Model.SensitivityLabelComplianceCheckEnabled,
                value => Model.SensitivityLabelComplianceCheckEnabled = value, "mb-4");
            AddEditor(builder, 1, () => Model.SensitivityLabelPolicyName,
                TextInputFor(Model.SensitivityLabelPolicyName, value => Model.SensitivityLabelPolicyName = value));
            AddEditor(builder, 2, () => Model.SensitivityLabelsDefinitionsJson,
                TextAreaFor(10, _labelDefinitionsInput, value => _labelDefinitionsInput = value, Text("SensitivityLabels_Placeholder")));

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "mb-3");
            builder.OpenComponent<Button>(5);
            builder.AddComponentParameter(6, "Type", ButtonType.Button);
            builder.AddComponentParameter(7, "Style", ButtonStyle.Info);
            // The callback wraps the synchronous ParseLabelDefinitions, and the component
            // re-renders after it, which refreshes the text area with any re-serialized JSON.
            builder.AddComponentParameter(8, "OnClick", EventCallback.Factory.Create(this, ParseLabelDefinitions));
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(content => content.AddContent(0, Text("SensitivityLabels_ParseButton"))));
            builder.CloseComponent();
            builder.CloseElement();

            if (_parsedLabels != null && _parsedLabels.Count > 0)
            {
                builder.OpenElement(10, "div");
                builder.AddAttribute(11, "class", "mb-3");
                builder.OpenElement(12, "strong");
                builder.AddContent(13, Text("SensitivityLabels_PreviewTitle"));
                builder.AddContent(14, " (");
                builder.AddContent(15, _parsedLabels.Count);
                builder.AddContent(16, ")");
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(17, "table");
                builder.AddAttribute(18, "class", "table table-sm table-bordered");
                builder.OpenElement(19, "thead");
                builder.OpenElement(20, "tr");
                builder.OpenElement(21, "th");
                builder.AddContent(22, Text("SensitivityLabels_Col_Name"));
                builder.CloseElement();
                builder.OpenElement(23, "th");
                builder.AddContent(24, Text("SensitivityLabels_Col_Parent"));
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.OpenElement(25, "tbody");
                // The same sequence numbers are reused for every row, which Blazor accepts for
                // frames produced in a loop.
                foreach (var label in _parsedLabels)
                {
                    builder.OpenElement(26, "tr");
                    builder.OpenElement(27, "td");
                    if (!string.IsNullOrEmpty(label.Parent))
                    {
                        // Child labels get an indented arrow before their name; the Parent cell
                        // shows "—" for top-level labels.
                        builder.AddMarkupContent(28, "<span class=\"ml-3\">&#8627; </span>");
                    }

                    builder.AddContent(29, label.Name);
                    builder.CloseElement();
                    builder.OpenElement(30, "td");
                    builder.AddContent(31, label.Parent ?? "—");
                    builder.CloseElement();
                    builder.CloseElement();
                }

                builder.CloseElement();
                builder.CloseElement();
                // Returning here keeps the warning from showing while there are labels to preview.
                return;
            }

            // Shown after a parse that found no labels. The text Model held before that parse may
            // still be in place, because an empty result is saved only for "[]" or failed JSON.
            if (_parseAttempted)
            {
                builder.OpenElement(32, "div");
                builder.AddAttribute(33, "class", "alert alert-warning");
                builder.AddContent(34, Text("SensitivityLabels_NoLabelsFound"));
                builder.CloseElement();
            }
        }

        private void BuildAiSecurityAnalysisSettings(RenderTreeBuilder builder)
        {
            if (Model == null)
            {
                return;
            }

            // Both prompt texts are bound directly to Model in 14-row text areas.
            AddEditor(builder, 0, () => Model.AiCustomerPostureAnalysisPrompt,
                TextAreaFor(14, Model.AiCustomerPostureAnalysisPrompt, value => Model.AiCustomerPostureAnalysisPrompt = value));
            AddEditor(builder, 1, () => Model.AiGlobalPortfolioSummaryPrompt,
                TextAreaFor(14, Model.AiGlobalPortfolioSummaryPrompt, value => Model.AiGlobalPortfolioSummaryPrompt = value));
        }

        /// <summary>
        /// The table sits in its own form whose browser submit is prevented. Each page request
        /// turns the table filter into query options over the searchable column names and passes
        /// the controller result through TableDataHelper.
        /// </summary>
        private void BuildSecurityComplianceDataColumns(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "form");
            builder.AddEventPreventDefaultAttribute(1, "onsubmit", true);
            builder.OpenComponent<SimpleTable<SecurityComplianceDataColumnUi>>(2);
            builder.AddComponentParameter(3, "Title", Text("SecurityComplianceDataColumnsTable.Title"));
            builder.AddComponentParameter(4, "DetailsColumnVisible", true);
            builder.AddComponentParameter(5, "AutoFocusSearch", false);
            builder.AddComponentParameter(6, "PagedData",
                (Func<SimpleTablePagedFilter, Task<SimpleTablePagedData<SecurityComplianceDataColumnUi>>>)(filter =>
                    TableDataHelper.ForSimpleTable<SecurityComplianceDataColumnUi>(
                        UsersController.GetSecurityComplianceDataColumns(
                            TableDataHelper.ToDataQueryOptions(filter, _securityComplianceDataColumnsSearchableColumns)))));
            builder.AddAttribute(7, "Columns", (RenderFragment)BuildSecurityComplianceDataColumnsTableColumns);
            // Expanding a row shows its LongDescription.
            builder.AddAttribute(8, "Details", (RenderFragment<SecurityComplianceDataColumnUi>)(detailsRow =>
                details => details.AddContent(0, detailsRow.LongDescription)));
            builder.AddComponentReferenceCapture(9,
                table => _securityComplianceDataColumnsTable = (SimpleTable<SecurityComplianceDataColumnUi>)table);
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Three columns: an edit link that opens the modal for that row's Id, then sortable,
        /// searchable Name and ShortDescription. LongDescription is searchable through the query
        /// options but has no column.
        /// </summary>
        private void BuildSecurityComplianceDataColumnsTableColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SimpleColumn<SecurityComplianceDataColumnUi>>(0);
            builder.AddComponentParameter(1, "Title", Text("SecurityComplianceDataColumnsTable.EditColumn"));
            builder.AddComponentParameter(2, "Sortable", false);
            builder.AddComponentParameter(3, "Searchable", false);
            builder.AddComponentParameter(4, "Width", (int?)25);
            builder.AddAttribute(5, "ChildContent", (RenderFragment<SecurityComplianceDataColumnUi>)(editColumn => cell =>
            {
                cell.OpenComponent<LinkButton>(0);
                cell.AddComponentParameter(1, "IconClass", "fas fa-edit");
                cell.AddComponentParameter(2, "OnClick",
                    EventCallback.Factory.Create(this, () => OpenSecurityComplianceDataColumnEditModal(editColumn.Id)));
                cell.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<SimpleColumn<SecurityComplianceDataColumnUi>>(6);
            builder.AddComponentParameter(7, "For", (Expression<Func<SecurityComplianceDataColumnUi, object>>)(x => x.Name));
            builder.AddComponentParameter(8, "Sortable", true);
            builder.AddComponentParameter(9, "Searchable", true);
            builder.CloseComponent();

            builder.OpenComponent<SimpleColumn<SecurityComplianceDataColumnUi>>(10);
            builder.AddComponentParameter(11, "For", (Expression<Func<SecurityComplianceDataColumnUi, object>>)(x => x.ShortDescription));
            builder.AddComponentParameter(12, "Sortable", true);
            builder.AddComponentParameter(13, "Searchable", true);
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders only while a row is being edited. Name is shown read-only; ShortDescription and
        /// LongDescription write straight into the edited row object, which Save then sends.
        /// </summary>
        private void BuildEditModalContent(RenderTreeBuilder builder)
        {
            if (_editingDataSecurityComplianceDataColumn == null)
            {
                return;
            }

            builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm>(0);
            builder.AddComponentParameter(1, "Model", _editingDataSecurityComplianceDataColumn);
            builder.AddAttribute(2, "ChildContent", (RenderFragment<EditContext>)(context => form =>
            {
                AddEditor(form, 0, () => _editingDataSecurityComplianceDataColumn.Name,
                    TextInputFor(_editingDataSecurityComplianceDataColumn.Name,
                        value => _editingDataSecurityComplianceDataColumn.Name = value, true));
                AddEditor(form, 1, () => _editingDataSecurityComplianceDataColumn.ShortDescription,
                    TextInputFor(_editingDataSecurityComplianceDataColumn.ShortDescription,
                        value => _editingDataSecurityComplianceDataColumn.ShortDescription = value));
                AddEditor(form, 2, () => _editingDataSecurityComplianceDataColumn.LongDescription,
                    TextAreaFor(6, _editingDataSecurityComplianceDataColumn.LongDescription,
                        value => _editingDataSecurityComplianceDataColumn.LongDescription = value));

                form.OpenElement(3, "div");
                form.AddAttribute(4, "class", "card-body text-center");

                form.OpenComponent<Button>(5);
                form.AddComponentParameter(6, "Type", ButtonType.Submit);
                form.AddComponentParameter(7, "Style", ButtonStyle.Primary);
                form.AddComponentParameter(8, "IconClass", I.Class(IconUi.Save, IconSize.Medium));
                form.AddComponentParameter(9, "OnClick", EventCallback.Factory.Create(this, SecurityComplianceDataColumnEditModalSubmit));
                // Both buttons share the loading flag, so save and cancel show loading together
                // while the update runs.
                form.AddComponentParameter(10, "IsLoading", _securityComplianceDataColumnEditModalLoading);
                form.AddAttribute(11, "ChildContent",
                    (RenderFragment)(content => content.AddContent(0, Text("SecurityComplianceDataColumnEditModal.SaveButton"))));
                form.CloseComponent();

                form.OpenComponent<Button>(12);
                form.AddComponentParameter(13, "Type", ButtonType.Button);
                form.AddComponentParameter(14, "Style", ButtonStyle.Secondary);
                form.AddComponentParameter(15, "IconClass", I.Class(IconUi.Cancel, IconSize.Medium));
                form.AddComponentParameter(16, "Class", "ml-1");
                form.AddComponentParameter(17, "OnClick", EventCallback.Factory.Create(this, CloseSecurityComplianceDataColumnEditModal));
                form.AddComponentParameter(18, "IsLoading", _securityComplianceDataColumnEditModalLoading);
                form.AddAttribute(19, "ChildContent",
                    (RenderFragment)(content => content.AddContent(0, Text("SecurityComplianceDataColumnEditModal.CancelButton"))));
                form.CloseComponent();

                form.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The region gives each panel its own sequence space, so callers can number panels 0, 1, 2
        /// without colliding with frames inside the header or body.
        /// </summary>
        private void AddPanel(RenderTreeBuilder builder, int sequence, string headerKey, RenderFragment body)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<CollapsedPanel>(0);
            builder.AddAttribute(1, "Header", (RenderFragment)(header => header.AddContent(0, Text(headerKey))));
            builder.AddAttribute(2, "Body", body);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Wraps any editor fragment in EditorWithLabelFor, passing the field expression as For.
        /// The region lets callers number editors independently of the inner frames.
        /// </summary>
        private static void AddEditor<TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TValue>> field,
            RenderFragment editor)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<EditorWithLabelFor<TValue>>(0);
            builder.AddComponentParameter(1, "For", field);
            builder.AddAttribute(2, "ChildContent", editor);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// The Class parameter is added only when a CSS class is given, so the checkbox otherwise
        /// keeps its own default. Skipping sequence 2 is harmless.
        /// </summary>
        private void AddCheckBox(RenderTreeBuilder builder, int sequence, Expression<Func<bool>> field, bool value,
            Action<bool> setValue, string? cssClass = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<CheckBoxFor<bool>>(0);
            builder.AddComponentParameter(1, "For", field);
            if (cssClass != null)
            {
                builder.AddComponentParameter(2, "Class", cssClass);
            }

            builder.AddComponentParameter(3, "Value", value);
            builder.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<bool>(this, setValue));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// The value is captured when the fragment is created. Fragments are rebuilt on each
        /// render, so they show the current Model value. readOnly adds the ReadOnly parameter only
        /// when true.
        /// </summary>
        private RenderFragment TextInputFor<TValue>(TValue value, Action<TValue> setValue, bool readOnly = false)
        {
            return builder =>
            {
                builder.OpenComponent<TextInput<TValue>>(0);
                if (readOnly)
                {
                    builder.AddComponentParameter(1, "ReadOnly", true);
                }

                builder.AddComponentParameter(2, "Value", value);
                builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<TValue>(this, setValue));
                builder.CloseComponent();
            };
        }

        /// <summary>
        /// Same pattern as TextInputFor: the value is captured per render and changes flow back
        /// through setValue.
        /// </summary>
        private RenderFragment NumberInputFor<TValue>(TValue value, Action<TValue> setValue)
        {
            return builder =>
            {
                builder.OpenComponent<NumberInput<TValue>>(0);
                builder.AddComponentParameter(1, "Value", value);
                builder.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<TValue>(this, setValue));
                builder.CloseComponent();
            };
        }

        /// <summary>
        /// Rows is passed as a nullable int to match the component parameter type; the placeholder
        /// is set only when one is given.
        /// </summary>
        private RenderFragment TextAreaFor(int rows, string? value, Action<string> setValue, string? placeholder = null)
        {
            return builder =>
            {
                builder.OpenComponent<TextAreaInput>(0);
                builder.AddComponentParameter(1, "Rows", (int?)rows);
                if (placeholder != null)
                {
                    builder.AddComponentParameter(2, "Placeholder", placeholder);
                }

                builder.AddComponentParameter(3, "Value", value);
                builder.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
                builder.CloseComponent();
            };
        }

        /// <summary>
        /// Section titles, button texts and column titles are looked up through LocalizationHelper
        /// with this component as the context. Loc and LocBase are used directly elsewhere.
        /// </summary>
        private string Text(string key)
        {
            return LocalizationHelper.Localize(this, key);
        }

        /// <summary>
        /// Builds the icon CSS classes for the modal's Save and Cancel buttons.
        /// </summary>
        [Inject]
        private IconsService I { get; set; } = null!;

        /// <summary>
        /// Column names handed to ToDataQueryOptions for table search; a new array is built on each
        /// access.
        /// </summary>
        private string[] _securityComplianceDataColumnsSearchableColumns
        {
            get
            {
                return new[] { "Name", "ShortDescription", "LongDescription" };
            }
        }

        /// <summary>
        /// The raw text area content. It starts empty, holds whatever the user types, and is
        /// replaced by indented JSON whenever SaveParsedLabelsToModel runs.
        /// </summary>
        private string _labelDefinitionsInput = string.Empty;
    }
}

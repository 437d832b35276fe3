/*
 * Lets an authorized user propose changes to their own skill levels and certifications, then sends
 * only the changed levels and newly selected certifications as one request. On initialization it
 * checks whether the user is included in self-assessment, loads the skillset definitions, the
 * certifications and the current assessment, records that assessment as a baseline and seeds one
 * editable row per skillset from it. Submit compares the edited rows and the selected
 * certifications against that baseline and posts the result. It then uploads any attached proof
 * files against the returned request id and navigates back. The baseline fields are written during
 * initialization and read during submit, so submitting depends on initialization having finished.
 */
#pragma warning disable CA1416

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Skillset;
using TalleRex.Core.WebPortal.Components.FilesUpload;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.SkillsetDefinitions;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Peers
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/account/peers/self-assess")]
    public partial class SkillsetSelfAssess : ComponentBase
    {
        /// <summary>
        /// Starts true so the page counts as loading before OnInitializedAsync runs; the finally
        /// block clears it on every outcome, including the early return.
        /// </summary>
        private bool _isLoading = true;
        private bool _isSubmitting;

        private List<SkillsetDefinitionSettingsUi> _allSkillsets = [];
        private List<CertificationUi> _allCertifications = [];

        private List<SkillsetUpdateRequestSkillUi> _requestSkills = [];
        private HashSet<int> _selectedCertificationIds = [];

        private Dictionary<int, string> _skillsetDescriptions = [];

        /// <summary>
        /// Holds levels as strings produced by ToString, so they compare directly with each row's
        /// SkillLevel; a skillset id with no entry is treated as None.
        /// </summary>
        private Dictionary<int, string> _baselineSkillLevels = [];
        private HashSet<int> _baselineCertificationIds = [];

        private FilesUpload? _filesUpload;
        private bool _teamsChannelExists;
        private bool _isConnectWiseMember = true;
        private bool _isIncluded;

        [Inject] public IJSRuntime Js { get; set; } = default!;
        [Inject] public ISkillsetDefinitionsController SkillsetDefinitionsController { get; set; } = default!;
        [Inject] public NavigationManager NavigationManager { get; set; } = default!;

        [Parameter]
        [SupplyParameterFromQuery(Name = "userId")]
        public int UserId { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "peerId")]
        public int PeerId { get; set; }

        protected override async Task OnInitializedAsync()
        {
            try
            {
                _isLoading = true;

                // When the user is not included, the method returns here with every list still
                // empty, and the finally block still ends loading.
                _isIncluded = await SkillsetDefinitionsController.IsIncludedInSelfAssessment();

                if (!_isIncluded)
                    return;

                var settings = await SkillsetDefinitionsController.GetSelfAssessment(UserId);

                _allSkillsets = [.. settings.SkillsetDefinitions];
                _allCertifications = [.. settings.Certifications];
                _teamsChannelExists = settings.ProofUploadAvailable;
                _isConnectWiseMember = settings.IsConnectWiseMember;

                // Must run before the row projection below, which reads _baselineSkillLevels to
                // pick each row's starting level.
                LoadExistingAssessment(settings);

                // Builds one row per skillset: a skillset whose id has a baseline entry starts at
                // that stored level, and one without an entry starts at the name of None.
                _requestSkills = [.. _allSkillsets.Select(s => new SkillsetUpdateRequestSkillUi
                {
                    SkillsetDefinitionId = s.Id,
                    SkillsetName = s.Name ?? string.Empty,
                    SkillLevel = _baselineSkillLevels.TryGetValue(s.Id, out var lvl) ? lvl : nameof(SkillLevelUi.None),
                })];

                // ToDictionary throws on a repeated skillset id, which the catch block turns into
                // an error toast.
                _skillsetDescriptions = _allSkillsets
                    .Where(s => !string.IsNullOrWhiteSpace(s.Description))
                    .ToDictionary(s => s.Id, s => s.Description!);

                // Copies the baseline into a separate set so that toggling a checkbox never
                // changes _baselineCertificationIds, which Submit needs intact to find additions.
                var certs = new HashSet<int>();
                foreach (var cid in _baselineCertificationIds)
                    certs.Add(cid);
                _selectedCertificationIds = certs;
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                _isLoading = false;
            }
        }

        private void LoadExistingAssessment(SkillsetSelfAssessmentUi assessment)
        {
            // A null or empty CurrentSkills leaves the baseline dictionary as it was, empty on
            // first load.
            if (assessment.CurrentSkills is { Length: > 0 })
            {
                // Several entries for one skillset collapse to their highest Level, stored as its
                // string form.
                _baselineSkillLevels = assessment.CurrentSkills
                    .GroupBy(s => s.SkillsetDefinitionId)
                    .ToDictionary(g => g.Key, g => g.Max(s => s.Level).ToString());
            }

            _baselineCertificationIds = [.. assessment.CurrentCertificationIds];
        }

        private string GetSkillsetDescription(int skillsetDefinitionId)
        {
            return _skillsetDescriptions.TryGetValue(skillsetDefinitionId, out var desc) ? desc : string.Empty;
        }

        /// <summary>
        /// Any string that is not a SkillLevelUi name falls back to None.
        /// </summary>
        private SkillLevelUi ParseSkillLevel(string level)
        {
            return Enum.TryParse<SkillLevelUi>(level, out var parsed) ? parsed : SkillLevelUi.None;
        }

        /// <summary>
        /// Set add and remove are idempotent, so repeated toggles with the same value change
        /// nothing further.
        /// </summary>
        private void ToggleCertification(int certId, bool selected)
        {
            if (selected)
                _selectedCertificationIds.Add(certId);
            else
                _selectedCertificationIds.Remove(certId);
        }

        private async Task Submit()
        {
            try
            {
                _isSubmitting = true;

                // Keeps only rows whose level differs from the baseline; a row with no baseline
                // counts as changed only when it is no longer None.
                var skillsToUpdate = _requestSkills
                    .Where(s =>
                    {
                        var baseline = _baselineSkillLevels.TryGetValue(s.SkillsetDefinitionId, out var b) ? b : nameof(SkillLevelUi.None);
                        return s.SkillLevel != baseline;
                    })
                    .ToList();

                // Only certifications selected now but absent from the baseline are sent; baseline
                // certifications that were deselected are not included.
                var certsToAdd = _selectedCertificationIds.Except(_baselineCertificationIds).ToList();

                // With nothing to send, a localized toast is shown and the method returns; the
                // finally block still resets _isSubmitting.
                if (skillsToUpdate.Count == 0 && certsToAdd.Count == 0)
                {
                    await JsHelper.ToastError(Js, LocalizationHelper.Localize(this, "NoChangesToSubmit"));
                    return;
                }

                var submitModel = new SkillsetUpdateRequestSubmitUi
                {
                    PeerId = PeerId,
                    Skills = skillsToUpdate,
                    CertificationIds = certsToAdd,
                };

                // The returned id links the proof uploads below to this request.
                var requestId = await SkillsetDefinitionsController.SubmitSelfAssessment(UserId, submitModel);

                // If an upload throws, the request has already been submitted, but the catch block
                // skips the success toast and navigation.
                if (_teamsChannelExists)
                {
                    if (_filesUpload?.Files.Count > 0)
                    {
                        await UploadProofFiles(requestId);
                    }
                }

                await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize(this, "RequestSubmittedSuccessfully"));
                NavigateBack();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                _isSubmitting = false;
            }
        }

        private async Task UploadProofFiles(int requestId)
        {
            // Files upload one at a time in order, and an exception stops the remaining ones.
            foreach (var fileUpload in _filesUpload!.Files)
            {
                await using var stream = new MemoryStream();

                // The MaxFileSize argument caps the read, and the browser file stream throws when
                // the file is larger.
                await using (var inputStream = fileUpload.FileData.OpenReadStream(_filesUpload.MaxFileSize))
                {
                    await inputStream.CopyToAsync(stream);
                    // Rewinds after the copy so that BinaryReader reads from the start.
                    stream.Position = 0;

                    byte[] bytes;
                    // Disposing the reader also disposes the memory stream; the outer await using
                    // then disposes it again, which MemoryStream allows.
                    using (var br = new BinaryReader(stream))
                    {
                        bytes = br.ReadBytes((int)stream.Length);
                    }

                    await SkillsetDefinitionsController.UploadSelfAssessmentProof(UserId, requestId, fileUpload.FileData.Name, bytes);
                }
            }
        }

        private void Cancel()
        {
            NavigateBack();
        }

        private void NavigateBack()
        {
            // Both Cancel and a successful submit go to the logged-in user's details page.
            NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.LoggedUserDetails_Index));
        }
    }
}

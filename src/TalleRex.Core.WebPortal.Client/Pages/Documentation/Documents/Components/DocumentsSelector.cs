/*
 * Fills a select control with a user's uploaded team channel documents, grouped by folder. On
 * initialization it sets a localized placeholder (one wording for multi-select, another for
 * single) and loads items only when UserId is set. Loading reads the user's team channel settings,
 * then fetches every channel document and walks the folder tree breadth-first from the channel's
 * root folder. Each folder that directly holds files becomes one group whose label is the folder
 * path, such as "General / Specs", listing those files by name.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Documents;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.Globalization;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Documents.Components
{
    public class DocumentsSelector : Select2Base<Select2ItemBase, int>
    {
        [Inject] private IDocumentsController? DocumentsController { get; set; }
        [Parameter] public int? UserId { get; set; }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            InnerPlaceHolder = LocalizationHelper.Localize<DocumentsSelector>(this, Multiple ? "PlaceHolder.Multiple" : "PlaceHolder.One");

            if (UserId.HasValue)
            {
                var items = await GetSelect2Groups(UserId.Value);
                InnerItems = items;
            }
        }

        /// <summary>
        /// If the user has no team, or the channel has no documents, this returns a single empty
        /// group whose label carries a localized message instead of throwing. Example: root
        /// "General" holds files b and a plus folder "Specs" with file c, giving groups "General"
        /// [a, b] and "General / Specs" [c].
        /// </summary>
        private async Task<Select2ItemBase[]> GetSelect2Groups(int userId)
        {
            // Get user team and channel settings
            var teamChannelSettings = await DocumentsController!.GetDocumentsUserSettings(userId);
            if (string.IsNullOrEmpty(teamChannelSettings.TeamId))
            {
                return
                [
                    new Select2Group(LocalizationHelper.Localize<DocumentsSelector>(this, "TeamDoesNotExist"), [])
                ];
            }

            // Both values are needed to build the synthetic root node below, so missing ones stop
            // loading.
            if (string.IsNullOrEmpty(teamChannelSettings.FolderId) || string.IsNullOrEmpty(teamChannelSettings.ChannelDisplayName))
            {
                throw new ApplicationException(LocalizationHelper.Localize<DocumentsSelector>(this, "TeamChannelSettingsCorrupted"));
            }

            // Get all channel documents
            var items = await DocumentsController!.GetAllTeamsChannelDocuments(userId);
            if (items.Length == 0)
            {
                return
                [
                    new Select2Group(LocalizationHelper.Localize<DocumentsSelector>(this, "NoUploadedDocuments"), [])
                ];
            }

            // Create groups
            var itemsDict = items.GroupBy(d => d.ParentFolderId).ToDictionary(g => g.Key, g => g.ToList());

            var result = new List<Select2ItemBase>();

            var queue = new Queue<(TeamChannelDocumentUi file, string prefix)>();
            var rootFile = new TeamChannelDocumentUi
            {
                DriveItemId = teamChannelSettings.FolderId,
                Name = teamChannelSettings.ChannelDisplayName
            };
            queue.Enqueue((rootFile, rootFile.Name));
            while (queue.Count > 0)
            {
                var (file, currentPrefix) = queue.Dequeue();

                // Documents whose parent chain does not lead back to the channel root folder are
                // never reached and never listed.
                if (itemsDict.TryGetValue(file.DriveItemId, out var folderItems))
                {
                    var files = folderItems.Where(c => c.IsFile).OrderBy(c => c.Name).Select(f => new Select2Item
                    {
                        Text = f.Name,
                        Value = f.Id.ToString(CultureInfo.InvariantCulture)
                    })
                    .ToArray();

                    var folders = folderItems.Where(c => c.IsFolder).OrderBy(c => c.Name);

                    // A folder with no direct files gets no group, but its subfolders are still
                    // queued.
                    if (files.Length > 0)
                    {
                        result.Add(new Select2Group
                        {
                            Text = currentPrefix,
                            Items = files
                        });
                    }

                    foreach (var folder in folders)
                    {
                        // The label grows per level, and the FIFO queue emits all shallower
                        // folders before deeper ones.
                        queue.Enqueue((folder, currentPrefix + " / " + folder.Name));
                    }
                }
            }

            return result.ToArray();
        }
    }
}

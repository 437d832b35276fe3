/*
 * Serves the documentation notes screen over HTTP POST. Each action takes the UI DTOs, calls the
 * matching enterprise-server proxy, and maps the reply back through WebMapper. Create and Update
 * convert the UI tags with DocumentationTagMapper and build access grants from the form. The
 * privacy flag decides whether grants are written or, on update, removed. The proxies and the
 * acting user come from the ControllerBaseExt base, and the logger is used only by Create and
 * Update.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Base;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Notes;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.EnterpriseServer.Base.Documentation.Access;
using TalleRex.EnterpriseServer.Base.Documentation.TaggedItems;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.ClientBuiltin;

namespace TalleRex.Core.WebPortal.Server.Controllers.Documentation
{
    /// <summary>
    /// Every action needs an authenticated caller. The route puts the action name last, so each
    /// method is reached at api/Documentation/DocNotes/&lt;MethodName&gt;.
    /// </summary>
    [Authorize]
    [ApiController]
    [Route("api/Documentation/[controller]/[action]")]
    public class DocNotesController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser, ILogger<DocNotesController> logger) : ControllerBaseExt(proxies, authorizedUser), IDocNotesController
    {
        /// <summary>
        /// Holds the injected logger; Create and Update write to it before they save.
        /// </summary>
        private ILogger<DocNotesController> _logger = logger;


        /// <summary>
        /// Passes the id straight to the notes proxy, with no lookup and no check on the grants
        /// first.
        /// </summary>
        [HttpPost]
        public async Task Delete(int id)
        {
            await Proxies.Notes.DeleteNoteAsync(id);
        }

        [HttpPost]
        public async Task<TablePagedDataUi<DocNoteRow>> GetNotes(DocNoteTablePagedFilter filter)
        {
            // A null Tags list stays null rather than becoming an empty array. Each UI tag becomes
            // a TaggedItem with its type converted by ToTagType and its id kept as TagTypeId. The
            // first row is computed by TablePagedFilterHelper from the filter.
            var result = await Proxies.Notes.GetNotesPagedAsync
                (
                    filter.UserId,
                    filter.FilterColumn,
                    filter.FilterValue,
                    filter.OrderBy,
                    TablePagedFilterHelper.StartRow(filter),
                    filter.PageSize,
                    filter.Tags?.Select(tag => new TalleRex.EnterpriseServer.Base.Documentation.TaggedItems.TaggedItem()
                    {
                        TagType = tag.Type.ToTagType(),
                        TagTypeId = tag.Id
                    }).ToArray(),
                    true
                );

            // Total comes from the proxy result's Count, and Data is its Items mapped one by one
            // to DocNoteRow.
            return new TablePagedDataUi<DocNoteRow>()
            {
                Total = result.Count,
                Data = WebMapper.ToArray(result.Items, WebMapper.ToDocNoteRow)
            };
        }

        /// <summary>
        /// Saves the note first and then brings its access grants into line with
        /// IsAuthorizationRequired.
        /// </summary>
        [HttpPost]
        public async Task Update(DocNoteEditionModel model)
        {
            // The acting user is read before any save. Its UserId is logged and stored as the
            // editor of the note, and its Id is stamped on each grant as UpdatedBy.
            var user = await AuthorizedUser.GetUser();
            var preparedTags = DocumentationTagMapper.ToTagItemModels(model.Tags);
            // The log records tags as "id:type" pairs joined by commas, for example "5:2,9:1", and
            // never records the note text.
            _logger.LogInformation(
                "Updating note {NoteId} for UserId={UserId} by {ActorUserId}. UseInAIDecisionMaking={UseInAI}. Tags={Tags}",
                model.Id,
                model.UserId,
                user.UserId,
                model.UseInAIDecisionMaking,
                string.Join(",", preparedTags.Select(tag => $"{tag.Id}:{tag.TagTypeInt}"))
            );

            // The note and its tags are saved before the access grants, so a failure in the grant
            // call leaves the note text updated but the grants as they were.
            await Proxies.Notes.UpdateNoteWithTagsAsync(model.Id, model.Note, model.IsAuthorizationRequired, preparedTags, user.UserId, model.UseInAIDecisionMaking);

            // Access grants are kept in step with the privacy flag: a private note gets its grant
            // list replaced, and a note that is no longer private has every grant removed, so no
            // stale grant survives a switch back to public.
            if (model.IsAuthorizationRequired)
            {
                // The grant list sent here replaces the note's grants. Each grant reads
                // DateTime.UtcNow separately for CreatedDate and UpdatedDate, so the two can
                // differ by a few ticks, unlike in Create. Every grant starts as Assigned, and its
                // viewing window in hours comes from DocumetationHelper.Hours on the chosen
                // period.
                await Proxies.AccessItems.UpdateAccessItemsAsync
                    (
                        LinkedItemType.Note,
                        model.Id,

                        [.. model.AccessItems.Select(item => new AccessItem()
                        {
                            AccessUserId = item.UserId,
                            SettedAccessAvailable = item.StartDate,
                            ViewAvaialbleHours = DocumetationHelper.Hours(item.Period),
                            CreatedDate = DateTime.UtcNow,
                            UpdatedDate = DateTime.UtcNow,
                            UpdatedBy = user.Id,
                            AccessStatus = AccessStatus.Assigned
                        })]
                    );
            }
            else
            {
                // Removes all grants linked to this note id under the Note link type.
                await Proxies.AccessItems.DeleteAccessItemsByLinkedItemIdAndLinkedItemTypeAsync(model.Id, LinkedItemType.Note);
            }
        }

        /// <summary>
        /// Builds the whole note, with its tags and optional grants, in one AddNoteAsync call, so
        /// no separate grant call follows.
        /// </summary>
        [HttpPost]
        public async Task<int> Create(DocNoteEditionModel model)
        {
            var user = await AuthorizedUser.GetUser();
            var preparedTags = DocumentationTagMapper.ToTagItemModels(model.Tags);
            _logger.LogInformation(
                "Creating note for UserId={UserId} by {ActorUserId}. UseInAIDecisionMaking={UseInAI}, TagCount={TagCount}, Tags={Tags}",
                model.UserId,
                user.UserId,
                model.UseInAIDecisionMaking,
                preparedTags.Length,
                string.Join(",", preparedTags.Select(tag => $"{tag.Id}:{tag.TagTypeInt}"))
            );

            // One timestamp is taken so that CreatedDate, UpdatedDate and every grant's dates on
            // the new note are identical.
            var now = DateTime.UtcNow;

            // AccessItems is null unless the note is private and the form sent at least one grant.
            // For example, a private note with zero grants is saved with no grant list.
            var result = await Proxies.Notes.AddNoteAsync(new()
            {
                Note = model.Note,
                IsPrivate = model.IsAuthorizationRequired,
                UserId = model.UserId,
                Tags = preparedTags,
                CreatedDate = now,
                UpdatedDate = now,
                CreatedBy = user.UserId,
                UpdatedBy = user.UserId,
                UseInAIDecisionMaking = model.UseInAIDecisionMaking,
                AccessItems = model.IsAuthorizationRequired && model.AccessItems.Length > 0
                    ? [.. model.AccessItems.Select(item => new AccessItem()
                        {
                            AccessUserId = item.UserId,
                            SettedAccessAvailable = item.StartDate,
                            ViewAvaialbleHours = DocumetationHelper.Hours(item.Period),
                            CreatedDate = now,
                            UpdatedDate = now,
                            UpdatedBy = user.Id,
                            AccessStatus = AccessStatus.Assigned
                        })]
                    : null
            });

            // Returns the int from AddNoteAsync unchanged to the client.
            return result;

        }

        /// <summary>
        /// Loads the note and its grants in two separate proxy calls and merges them into one edit
        /// model.
        /// </summary>
        [HttpPost]
        public async Task<DocNoteEditionModel> Get(int id)
        {
            // This read comes before the grant lookup, so the note fetch runs first.
            var note = await Proxies.Notes.GetNoteByIdAsync(id);

            // Only grants still in the Assigned status are returned to the editor, so grants in
            // any other status do not show up in the edit form.
            var accessItems = await Proxies.AccessItems
                .GetAccessItemsByLinkedItemIdAndLinkedItemTypeAsync(id, (int)LinkedItemType.Note)
                .Where(o => o.AccessStatus == AccessStatus.Assigned);

            // The mapper builds the model from the note alone, and AccessItems is then replaced by
            // the filtered grants.
            var result = WebMapper.ToDocNoteEditionModel(note);
            result.AccessItems = WebMapper.ToArray(accessItems, WebMapper.ToDocAccessItem);
            return result;
        }

        /// <summary>
        /// Reads the change log of one note, paged and filtered the same way as GetNotes, but
        /// without tags.
        /// </summary>
        [HttpPost]
        public async Task<TablePagedDataUi<DocLog>> GetLogs(int id, TableSearchPagedFilter filter)
        {
            // The note id comes first, and the filter's column, value, order, start row and page
            // size follow as separate arguments.
            var result = await Proxies.NotesLog.GetNotesLogPagedAsync(id, filter.FilterColumn, filter.FilterValue, filter.OrderBy, TablePagedFilterHelper.StartRow(filter), filter.PageSize);
            return new TablePagedDataUi<DocLog>()
            {
                Data = WebMapper.ToArray(result.Items, WebMapper.ToDocLog),
                Total = result.Count
            };
        }

        /// <summary>
        /// Tells the UI whether notes are turned on for the given user.
        /// </summary>
        [HttpPost]
        public async Task<AvailabilityStatus> GetAvailabilityStatus(int userId)
        {
            // DocumentationEnabledAsync returns flags for several documentation features; only
            // Notes is read here.
            var result = await Proxies.Documents.DocumentationEnabledAsync(userId);
            // When notes are enabled, Message is an empty string. Otherwise it holds the localized
            // text for Message_Availability_NotesDisabled.
            return new AvailabilityStatus()
            {
                IsAvailable = result.Notes,
                Message = result.Notes ? "" : this.Localize("Message_Availability_NotesDisabled")
            };
        }


        /// <summary>
        /// Forwards one audit record for a note, naming the organization item, the account, the
        /// note and the action.
        /// </summary>
        [HttpPost]
        public async Task SetNotesLogging(int orgItemId, int accountId, int noteId, ObjectAuditLogActionTypeUi actionType, string? initialContent)
        {
            // The UI action type is converted to the enterprise-server audit action type before
            // the call; the initial content may be null.
            await Proxies.Organizations.SetUserNoteLoggingAsync(orgItemId, accountId, noteId, actionType.ToObjectAuditLogActionType(), initialContent);
        }
    }
}

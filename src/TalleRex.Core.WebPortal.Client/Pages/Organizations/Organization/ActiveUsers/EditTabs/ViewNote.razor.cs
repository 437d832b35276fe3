/*
 * Provides a routed page that shows a single documentation note for a user. It passes UserId and
 * NoteId from the query string to NoteView, along with two URLs it builds. Both URLs come from
 * UrlInfo.BuildUrl with the same user, package and organization-item ids, plus the account id as
 * an extra query parameter formatted with the invariant culture. The edit URL's note-id value is
 * the literal text {0} rather than NoteId.
 */
using System.Globalization;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Notes;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.Core.WebPortal.Client.Shared;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.EditTabs
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/organizations/organization/active-users/edit-tabs/view-note")]
    public class ViewNote : ComponentBase
    {
        [Parameter]
        [SupplyParameterFromQuery(Name = "userId")]
        public int UserId { set; get; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "noteId")]
        public int NoteId { set; get; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "packageId")]
        public int PackageId { set; get; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "orgItemId")]
        public int OrgItemId { set; get; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "accountId")]
        public int AccountId { set; get; }

        /// <summary>
        /// Builds the URL of the user's notes list; formatting with the invariant culture keeps the
        /// account id's digits the same whatever the current culture is.
        /// </summary>
        private string GetRedirectPage()
        {
            return UrlInfo.BuildUrl(Control.SpaceExchangeServer_UserViewNotes, UserId, PackageId, OrgItemId,
                new QueryParams
                {
                    { QueryParam.SpaceExchangeServer_All_AccountId, AccountId.ToString(CultureInfo.InvariantCulture) }
                }
            );
        }

        /// <summary>
        /// Uses the same ids and account parameter as the notes-list URL but targets the edit page,
        /// and passes the literal "{0}" as the note-id value instead of NoteId.
        /// </summary>
        private string GetEditPage()
        {
            return UrlInfo.BuildUrl(
                Control.SpaceExchangeServer_UserEditNote,
                UserId,
                PackageId,
                OrgItemId,
                new QueryParams
                {
                    { QueryParam.SpaceExchangeServer_All_AccountId, AccountId.ToString(CultureInfo.InvariantCulture) },
                    { QueryParam.DocumentationNotes_NoteId, "{0}" }
                }
            );
        }

        /// <summary>
        /// Both URLs are rebuilt on every render from the current parameter values; this page
        /// renders nothing except the NoteView component.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<NoteView>(0);
            builder.AddComponentParameter(1, "UserId", UserId);
            builder.AddComponentParameter(2, "NoteId", NoteId);
            builder.AddComponentParameter(3, "RedirectPage", GetRedirectPage());
            builder.AddComponentParameter(4, "EditPage", GetEditPage());
            builder.CloseComponent();
        }
    }
}

/*
 * Blazor page, open only to authorized users, that reads a user, note and asset id from the query
 * string and builds three links for viewing one note attached to an asset. Each link goes through
 * UrlInfo.BuildUrl with UserId and ids formatted in invariant culture, so digits never pick up
 * culture-specific formatting.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets.Components;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Notes;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/documentation/assets/view/note")]
    public partial class AssetViewNote
    {
        #region Navigation Properties

        /// <summary>
        /// Filled from the "userId" query key; stays 0 when absent.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "userId")]
        public int UserId { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "noteId")]
        public int NoteId { get; set; }

        /// <summary>
        /// Read from the "id" key, matching the QueryParam.Id the links below send back.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "id")]
        public int AssetId { get; set; }

        /// <summary>
        /// Back link to the asset's note list, which needs only the asset id.
        /// </summary>
        private string GetRedirectPage()
        {
            return UrlInfo.BuildUrl(
                Control.DocumentationAssetManager_AssetEditNotes,
                UserId,
                queryParams: new QueryParams { { QueryParam.Id, AssetId.ToString(System.Globalization.CultureInfo.InvariantCulture) } });
        }

        /// <summary>
        /// Edit link keeps the asset context by passing both asset and note ids.
        /// </summary>
        private string GetEditPage()
        {
            return UrlInfo.BuildUrl(
                Control.DocumentationAssetManager_EditNote,
                UserId,
                queryParams: new QueryParams
                {
                    { QueryParam.Id, AssetId.ToString(System.Globalization.CultureInfo.InvariantCulture) },
                    { QueryParam.DocumentationNotes_NoteId, NoteId.ToString(System.Globalization.CultureInfo.InvariantCulture) }
                });
        }

        /// <summary>
        /// Opens the note on its own page, so the asset id is dropped.
        /// </summary>
        private string GetNoteDetailsPage()
        {
            return UrlInfo.BuildUrl(
                Control.DocumentationNotes_View,
                UserId,
                queryParams: new QueryParams { { QueryParam.DocumentationNotes_NoteId, NoteId.ToString(System.Globalization.CultureInfo.InvariantCulture) } });
        }

        #endregion
    }
}

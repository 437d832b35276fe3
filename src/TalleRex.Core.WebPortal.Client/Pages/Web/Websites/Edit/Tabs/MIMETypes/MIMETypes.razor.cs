/*
 * Keeps an editable working list of MIME mappings for the virtual directory passed in as a
 * parameter, and writes it back for saving. The list is copied from the directory's MimeMaps the
 * first time either the getter or the add handler runs. After that, each add or delete changes
 * that copy, reassigns MimeMaps from it and reloads the table. GetChangedData drops rows with a
 * blank extension, trims the rest and returns the same directory object.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Web;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.MIMETypes
{
    public partial class MIMETypes : ComponentBase
    {
        [Inject]
        private IStringLocalizer<MIMETypes> Loc { get; set; }

        /// <summary>
        /// This must refer to the rendered table before add or delete run, because both call Reload
        /// on it.
        /// </summary>
        private ISimpleTable _table;

        [Parameter]
        public WebVirtualDirectoryUi WebVirtualDirectory { get; set; }

        private List<MimeMapUi> _mimeMaps;
        
        private Task<MimeMapUi[]> GetMIMEMaps()
        {
            // The copy is made once, and a null directory or null MimeMaps gives an empty list.
            // Later calls return a fresh array from the same list, so changes made by add and
            // delete appear on reload.
            _mimeMaps ??= WebVirtualDirectory?.MimeMaps?.ToList() ?? [];

            return Task.FromResult(_mimeMaps.ToArray());
        }

        private async Task AddMIMEMap()
        {
            if (WebVirtualDirectory is null)
                return;

            _mimeMaps ??= WebVirtualDirectory.MimeMaps?.ToList() ?? [];

            // A new row starts with an empty extension and type, and if it is left blank
            // GetChangedData removes it.
            _mimeMaps.Add(new MimeMapUi
            {
                Extension = string.Empty,
                MimeType = string.Empty
            });

            WebVirtualDirectory.MimeMaps = _mimeMaps.ToArray();

            await _table.Reload();
        }

        private async Task DeleteMIMEMap(MimeMapUi mime)
        {
            if (_mimeMaps is null || WebVirtualDirectory is null)
                return;

            _mimeMaps?.Remove(mime);
            WebVirtualDirectory.MimeMaps = _mimeMaps.ToArray();

            await _table.Reload();
        }

        public WebVirtualDirectoryUi GetChangedData()
        {
            if (_mimeMaps is not null && WebVirtualDirectory is not null)
            {
                // The blank check runs before trimming, so an extension of " x " is kept as "x".
                // Trimming changes the same objects that the working list holds.
                WebVirtualDirectory.MimeMaps = _mimeMaps.Where(mime => !string.IsNullOrWhiteSpace(mime.Extension)).ToArray();
                foreach (var mime in WebVirtualDirectory.MimeMaps)
                {
                    mime.Extension = mime.Extension?.Trim();
                    mime.MimeType = mime.MimeType?.Trim();
                }
            }

            // This returns the parameter object itself, left as it was if either the list or the
            // directory is null.
            return WebVirtualDirectory;
        }
    }
}

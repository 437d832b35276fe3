/*
 * Declares the browser IndexedDB database named TalleRex, version 1, holding one store of
 * uploading file records.
 */
using CloudNimble.BlazorEssentials.IndexedDb;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.FilesUpload;

namespace TalleRex.Core.WebPortal.Components.Common
{
    public class TalleRexIndexedDb : IndexedDbDatabase
    {
        /// <summary>
        /// Records must carry the id and uploadDate properties; keys come from the records
        /// themselves, never generated.
        /// </summary>
        [ObjectStore(Name = "UploadingFiles", KeyPath = UploadingFileProperties.Id, AutoIncrementKeys = false)]
        [Index(Name = "UploadDate", Path = UploadingFileProperties.UploadDate)]
        public IndexedDbObjectStore UploadingFiles { get; set; }

        public TalleRexIndexedDb(IJSRuntime jsRuntime) : base(jsRuntime)
        {
            Name = "TalleRex";
            Version = 1;
        }
    }
}

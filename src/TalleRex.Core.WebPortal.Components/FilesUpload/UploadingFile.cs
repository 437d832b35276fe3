/*
 * Describes an encrypted file body with its id and upload time, serialized under lower-camel JSON
 * names.
 */
using System;
using System.Text.Json.Serialization;

namespace TalleRex.Core.WebPortal.Components.FilesUpload
{
    public class UploadingFile
    {
        [JsonPropertyName("id")]
        public string Id { get; set; } = Guid.NewGuid().ToComparableString();

        /// <summary>
        /// Defaults to local time, not UTC.
        /// </summary>
        [JsonPropertyName("uploadDate")]
        public DateTime UploadDate { get; set; } = DateTime.Now;

        [JsonPropertyName("fileBodyEncrypted")]
        public byte[] FileBodyEncrypted { get; set; } = [];
    }
}

/*
 * Edit and display model for one asset, which meets IDocumentation through its Id. Besides the
 * stored fields, it derives two display strings: the disposition text, and a section > category >
 * type path built from the nested AssetType. Properties, Tags and AccessItems start empty rather
 * than null.
 */
using System.Text.Json.Serialization;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.AssetManager
{
    public class AssetManagerAssetUi : IDocumentation
    {
        public int UserId { get; set; }

        public int Id { get; set; }

        public Int32? ReplaceId { get; set; }

        [LocRequired]
        public Int32? AssetTypeId { get; set; }

        [LocRequired]
        public string Name { get; set; }

        public bool IsActive { get; set; } = true;

        [LocRequired]
        public AssetDispositionStatusUi DispositionStatus { get; set; }

        public AssetDispositionSubStatusUi? DispositionSubStatus { get; set; }

        /// <summary>
        /// Gives an empty string for None. Otherwise it gives the status name, plus the sub-status
        /// in parentheses when one is set: Destroyed with Stolen gives "Destroyed(Stolen)".
        /// </summary>
        public string DispositionStatusDescription => DispositionStatus != AssetDispositionStatusUi.None
            ? $"{DispositionStatus}{(DispositionSubStatus != null ? $"({DispositionSubStatus.Value})" : string.Empty)}"
            : String.Empty;

        /// <summary>
        /// Null parts print as empty, so with no AssetType the result is " &gt;  &gt; " and no
        /// exception is thrown.
        /// </summary>
        public string TypeDescription =>
            $"{AssetType?.Category?.Section?.Name} > {AssetType?.Category?.Name} > {AssetType?.Name}";

        public string? DispositionNotes { get; set; }

        public bool IsPrivate { get; set; }

        public bool IsAuthorizationRequired { get; set; }

        public DocRowAccessType Access { get; set; }

        public AssetManagerAssetTypeUi? AssetType { get; set; }

        /// <summary>
        /// Get-only, so callers fill the existing list rather than replacing it.
        /// </summary>
        public IList<AssetManagerAssetPropertyUi> Properties { get; } = new List<AssetManagerAssetPropertyUi>();

        public DocTag[] Tags { get; set; } = Array.Empty<DocTag>();

        public string? QrCodeSerialNumber { get; set; }

        public int DocumentsCount { get; set; }

        /// <summary>
        /// Unlike the other arrays here, this one starts null.
        /// </summary>
        public DeviceInfoUi[]? Device { get; set; }

        public DocAccessItem[] AccessItems { get; set; } = Array.Empty<DocAccessItem>();
    }
}

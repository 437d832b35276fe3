/*
 * Converts asset manager data between the server entity types and the portal's UI transfer types,
 * with Riok.Mapperly generating the bodies of the partial methods from their attributes. Most
 * types get a pair of methods, one in each direction, that match members by name. MapProperty
 * marks renamed members or routes a value through a helper such as IntOrDefault, and the ignore
 * attributes mark members that have no counterpart on the other side. The only hand-written
 * method, ToAssetManagerAsset, wraps a private generated core mapping and then fills in Device
 * itself.
 */
using System;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.EnterpriseServer.Base.AssetManager;
using TalleRex.EnterpriseServer.Base.Documentation.Confirmation;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using Riok.Mapperly.Abstractions;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
    // AssetManagerAssetUi → AssetManagerAsset; Device is set after the generated mapping, and
    // Access (the viewer's access, shown by ToDocRowAccessType) is not sent back
    [MapperIgnoreTarget(nameof(AssetManagerAsset.Device))]
    [MapperIgnoreTarget(nameof(AssetManagerAsset.Access))]
    [MapProperty(nameof(AssetManagerAssetUi.AssetTypeId), nameof(AssetManagerAsset.AssetTypeId),
        Use = nameof(IntOrDefault))]
    [MapProperty(nameof(AssetManagerAssetUi.IsAuthorizationRequired), nameof(AssetManagerAsset.IsPrivate))]
    private static partial AssetManagerAsset? ToAssetManagerAssetCore(AssetManagerAssetUi? source);

    // An asset's tags as the tags input sends them: the tagged item's id, its kind and its name
    [MapProperty(nameof(DocTag.Id), nameof(ConfirmModelTag.Key))]
    [MapProperty(nameof(DocTag.Type), nameof(ConfirmModelTag.Label))]
    [MapProperty(nameof(DocTag.Name), nameof(ConfirmModelTag.Value))]
    private static partial ConfirmModelTag ToConfirmModelTag(DocTag source);

    /// <summary>
    /// Public entry point for sending an edited asset back to the server; callers use this instead
    /// of the private core method so that Device always gets its value.
    /// </summary>
    public static AssetManagerAsset? ToAssetManagerAsset(AssetManagerAssetUi? source)
    {
        // A null source gives a null result, the same as every generated mapping in this class, so
        // callers can pass an absent UI model straight through.
        if (source is null)
            return null;

        // The source is known to be non-null here, and Mapperly's generated method returns null
        // only for a null source, so the result is used without another check.
        var asset = ToAssetManagerAssetCore(source);
        asset.Device = Safe<DeviceInfo[]>(() =>
            source.Device != null ? null : Array.Empty<DeviceInfo>());
        return asset;
    }

    // TinyAssetManagerAsset
    public static partial TinyAssetManagerAssetUi? ToTinyAssetManagerAssetUi(
        TinyAssetManagerAsset? source);
    /// <summary>
    /// Reverse of the tiny asset mapping, with no attributes, so Mapperly pairs every member by
    /// name.
    /// </summary>
    public static partial TinyAssetManagerAsset? ToTinyAssetManagerAsset(
        TinyAssetManagerAssetUi? source);

    // AssetManagerAssetProperty ↔ Ui
    public static partial AssetManagerAssetPropertyUi? ToAssetManagerAssetPropertyUi(
        AssetManagerAssetProperty? source);
    /// <summary>
    /// Reverse direction of the property mapping; it has no attributes because the names on both
    /// sides match.
    /// </summary>
    public static partial AssetManagerAssetProperty? ToAssetManagerAssetProperty(
        AssetManagerAssetPropertyUi? source);

    // DropDownMetaData
    public static partial DropDownMetaDataUi? ToDropDownMetaDataUi(DropDownMetaData? source);

    /// <summary>
    /// Turns drop-down metadata edited in the UI back into the server type by matching member
    /// names.
    /// </summary>
    public static partial DropDownMetaData? ToDropDownMetaData(DropDownMetaDataUi? source);

    // MultiSelectListMetaData
    public static partial MultiSelectListMetaDataUi? ToMultiSelectListMetaDataUi(
        MultiSelectListMetaData? source);
    /// <summary>
    /// Turns multi-select list metadata from the UI back into the server type by matching member
    /// names.
    /// </summary>
    public static partial MultiSelectListMetaData? ToMultiSelectListMetaData(
        MultiSelectListMetaDataUi? source);

    // AssetManagerAssetPredecessor → TableRow
    public static partial AssetManagerAssetPredecessorRow? ToAssetManagerAssetPredecessorRow(
        AssetManagerAssetPredecessor? source);

    // AssetManagerAssetPredecessor → Ui (nullable to not-null property)
    [MapperIgnoreSource(nameof(AssetManagerAssetPredecessor.Predecessor))]
    public static partial AssetManagerAssetUi? ToAssetManagerAssetUi(
        AssetManagerAssetPredecessor? source);

    /// <summary>
    /// An overload of the property-to-UI mapping for predecessor properties; the compiler picks
    /// between the two overloads by the argument's static type.
    /// </summary>
    public static partial AssetManagerAssetPropertyUi? ToAssetManagerAssetPropertyUi(
        AssetManagerAssetPredecessorProperty? source);

    // ArchivedAssetShortInfo ↔ Ui
    public static partial ArchivedAssetShortInfoUi? ToArchivedAssetShortInfoUi(
        ArchivedAssetShortInfo? source);
    /// <summary>
    /// Reverse of the short archived-asset mapping, matched by member names.
    /// </summary>
    public static partial ArchivedAssetShortInfo? ToArchivedAssetShortInfo(
        ArchivedAssetShortInfoUi? source);

    // ArchivedAssetTags ↔ DocTag (DocTag.Type is DocTagType not nullable)
    public static partial DocTag? ToDocTag(ArchivedAssetTags? source);
    /// <summary>
    /// Tag mapping from the UI back to the archived-tag type.
    /// </summary>
    public static partial ArchivedAssetTags? ToArchivedAssetTags(DocTag? source);

    // ArchivedAssetInfo ↔ Ui
    public static partial ArchivedAssetInfoUi? ToArchivedAssetInfoUi(this ArchivedAssetInfo? source);
    /// <summary>
    /// Unlike the extension method above it, this reverse direction is a plain static method, so it
    /// is called as WebMapper.ToArchivedAssetInfo(ui).
    /// </summary>
    public static partial ArchivedAssetInfo? ToArchivedAssetInfo(ArchivedAssetInfoUi? source);

    // ArchivedAssetLogs ↔ Ui
    public static partial ArchivedAssetLogsUi? ToArchivedAssetLogsUi(ArchivedAssetLogs? source);
    /// <summary>
    /// Turns archived-asset log entries from the UI back into the server type by matching member
    /// names.
    /// </summary>
    public static partial ArchivedAssetLogs? ToArchivedAssetLogs(ArchivedAssetLogsUi? source);

    // ArchivedAssetProperties ↔ Ui (Ui → source: ignore Predecessor + Archived,
    // Type maps explicitly since both are enums)
    public static partial ArchivedAssetPropertiesUi? ToArchivedAssetPropertiesUi(
        ArchivedAssetProperties? source);

    /// <summary>
    /// Ignoring the UI-only Predecessor and Archived members keeps Mapperly from reporting them as
    /// unmapped, so their values are dropped when the model goes back to the server.
    /// </summary>
    [MapperIgnoreSource(nameof(ArchivedAssetPropertiesUi.Predecessor))]
    [MapperIgnoreSource(nameof(ArchivedAssetPropertiesUi.Archived))]
    [MapProperty(nameof(ArchivedAssetPropertiesUi.Type), nameof(ArchivedAssetProperties.Type))]
    public static partial ArchivedAssetProperties? ToArchivedAssetProperties(
        ArchivedAssetPropertiesUi? source);

    // AssetManagerDeviceMapping ↔ Ui (Ui → source: ignore Predecessor + Archived)
    public static partial AssetManagerDeviceMappingUi? ToAssetManagerDeviceMappingUi(
        AssetManagerDeviceMapping? source);

    /// <summary>
    /// The ignored Predecessor and Archived values exist only on the UI model and are dropped in
    /// this direction.
    /// </summary>
    [MapperIgnoreSource(nameof(AssetManagerDeviceMappingUi.Predecessor))]
    [MapperIgnoreSource(nameof(AssetManagerDeviceMappingUi.Archived))]
    public static partial AssetManagerDeviceMapping? ToAssetManagerDeviceMapping(
        AssetManagerDeviceMappingUi? source);

    // AssetManagerDeviceMappingProperty → Ui
    [MapProperty(nameof(AssetManagerDeviceMappingProperty.AssetTypePropertyId),
        nameof(AssetManagerDeviceMappingPropertyUi.AssetTypePropertyId),
        Use = nameof(IntOrDefault))]
    public static partial AssetManagerDeviceMappingPropertyUi? ToAssetManagerDeviceMappingPropertyUi(
        AssetManagerDeviceMappingProperty? source);

    // AssetManagerDeviceMappingProperty ↔ Ui (Ui → source: ignore Predecessor)
    [MapperIgnoreSource(nameof(AssetManagerDeviceMappingPropertyUi.Predecessor))]
    public static partial AssetManagerDeviceMappingProperty? ToAssetManagerDeviceMappingProperty(
        AssetManagerDeviceMappingPropertyUi? source);

    // RenamePropertyMetaData ↔ EditMetaDataRowUi (property names differ: Old/InitialValue, New/CurrentValue)
    [MapProperty(nameof(EditMetaDataRowUi.InitialValue), nameof(RenamePropertyMetaData.OldValue))]
    [MapProperty(nameof(EditMetaDataRowUi.CurrentValue), nameof(RenamePropertyMetaData.NewValue))]
    public static partial RenamePropertyMetaData? ToRenamePropertyMetaData(
        EditMetaDataRowUi? source);

    /// <summary>
    /// Mirrors the renames on ToRenamePropertyMetaData; if one pair is changed and the other is
    /// not, a round trip through the UI loses the old or new value.
    /// </summary>
    [MapProperty(nameof(RenamePropertyMetaData.OldValue), nameof(EditMetaDataRowUi.InitialValue))]
    [MapProperty(nameof(RenamePropertyMetaData.NewValue), nameof(EditMetaDataRowUi.CurrentValue))]
    public static partial EditMetaDataRowUi? ToEditMetaDataRowUi(RenamePropertyMetaData? source);

    // AssetManagerTinyCategory ↔ Ui (Tiny → Ui: Name nullable to non-null via StringAsIs)
    public static partial AssetManagerTinyCategoryUi? ToAssetManagerTinyCategoryUi(
        AssetManagerTinyCategory? source);

    // AssetManagerTinyCategory ↔ Ui (Ui → Tiny)
    public static partial AssetManagerTinyCategory? ToAssetManagerTinyCategory(
        AssetManagerTinyCategoryUi? source);
}

/*
 * Code-behind for a Razor component that edits RDP client settings held in a dictionary keyed by
 * setting code, where each entry stores its value as a string plus a hide flag. A control is shown
 * only for codes present in the dictionary. Reads convert the stored string to the control's type,
 * and writes convert the value back and then request a re-render. Dropdown options come from a
 * fixed list of string values for each code, and each label is localized with a key built from the
 * code and the value.
 */
using System.Globalization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.EditTabs.Components;

public partial class ClientSettings : ComponentBase
{
    [Inject] private IconsService Icons { get; set; }
    
    /// <summary>
    /// Defaults to an empty dictionary, so with no parameter supplied every lookup misses: reads
    /// return defaults, writes change nothing and no control renders.
    /// </summary>
    [Parameter] public IDictionary<RdpSettingCodeUi, RdsCollectionCustomSettingUi> Model { get; set; } = new Dictionary<RdpSettingCodeUi, RdsCollectionCustomSettingUi>();

    [Parameter] public bool IsDisabledOptionsVisible { get; set; }

    #region EditComponentsHelper

    /// <summary>
    /// A code that is not in the dictionary yields default(T), such as 0 for int, false for bool or
    /// null for string, instead of throwing.
    /// </summary>
    private T GetValue<T>(RdpSettingCodeUi controlCode)
    {
        if (!Model.TryGetValue(controlCode, out var row))
        {
            return default(T);
        }

        return GetValueFromString<T>(row.Value);
    }

    /// <summary>
    /// A code that is not in the dictionary is ignored without error, but StateHasChanged still
    /// runs, so the component re-renders either way.
    /// </summary>
    private void SetValue<T>(RdpSettingCodeUi controlCode, T newValue)
    {
        if (Model.TryGetValue(controlCode, out var row))
        {
            row.Value = GetStringValue(newValue);
        }
        
        StateHasChanged();
    }

    /// <summary>
    /// Codes that are not in the dictionary count as not hidden.
    /// </summary>
    private bool GetIsDisabled(RdpSettingCodeUi controlCode)
    {
        if (!Model.TryGetValue(controlCode, out var row))
        {
            return false;
        }

        return row.HideSetting;
    }
    
    /// <summary>
    /// As with SetValue, a missing code is skipped silently, and the re-render still happens.
    /// </summary>
    private void SetIsDisabled(RdpSettingCodeUi controlCode, bool newValue)
    {
        if (Model.TryGetValue(controlCode, out var row))
        {
            row.HideSetting = newValue;
        }

        StateHasChanged();
    } 

    /// <summary>
    /// Only the presence of the key decides rendering; the entry's value and its hide flag do not.
    /// </summary>
    private bool ShouldRenderControl(RdpSettingCodeUi controlCode)
    {
        return Model.ContainsKey(controlCode);
    }
    
    /// <summary>
    /// Each code maps to its own set of raw string values; for example, SessionBpp offers 8, 15,
    /// 16, 24 and 32, and AudioMode goes from 1 straight to 4. Any code without a case here throws
    /// NotSupportedException, so a new dropdown needs its own case.
    /// </summary>
    private DropdownSelectorItem<string>[] GetDropdownItems(RdpSettingCodeUi controlCode)
    {
        return controlCode switch
        {
            RdpSettingCodeUi.UseMultimon => CreateDropdownItems(controlCode, "0", "1"),
            RdpSettingCodeUi.RedirectPrinting => CreateDropdownItems(controlCode, "0", "1"),
            RdpSettingCodeUi.RedirectLocation => CreateDropdownItems(controlCode, "0", "1"),
            RdpSettingCodeUi.RedirectPnPDevices => CreateDropdownItems(controlCode, "0", "1"),
            
            RdpSettingCodeUi.RedirectDrives => CreateDropdownItems(controlCode, "0", "1", "2"),
            RdpSettingCodeUi.RedirectPorts => CreateDropdownItems(controlCode, "0", "1", "2"),
            RdpSettingCodeUi.RedirectSmartcards => CreateDropdownItems(controlCode, "0", "1", "2", "3"),
            RdpSettingCodeUi.ConnectionBarShowPinButton => CreateDropdownItems(controlCode, "0", "1", "2", "3", "4", "5"),
            RdpSettingCodeUi.ConnectionBarShowMinimizeButton => CreateDropdownItems(controlCode, "0", "1", "2", "3", "4"),

            RdpSettingCodeUi.NotifyCAFailure => CreateDropdownItems(controlCode, "0", "1"),
            RdpSettingCodeUi.SelectNetworkDetect => CreateDropdownItems(controlCode, "0", "1"),
            RdpSettingCodeUi.NotifyTSPublicKeyFailure => CreateDropdownItems(controlCode, "0", "1"),

            RdpSettingCodeUi.GatewayAccessToken => CreateDropdownItems(controlCode, "0", "1"),
            RdpSettingCodeUi.AllowDesktopComposition => CreateDropdownItems(controlCode, "0", "1"),

            RdpSettingCodeUi.AudioMode => CreateDropdownItems(controlCode, "0", "1", "4"),
            RdpSettingCodeUi.BookmarkType => CreateDropdownItems(controlCode, "0", "1"),
            RdpSettingCodeUi.GatewayUsageMethod => CreateDropdownItems(controlCode, "0", "1", "2", "3", "4"),
            RdpSettingCodeUi.QoeTimestampMode => CreateDropdownItems(controlCode, "0", "1", "2"),
            RdpSettingCodeUi.CommandLineSetting => CreateDropdownItems(controlCode, "0", "1"),

            RdpSettingCodeUi.BitmapVirtualCacheSize => CreateDropdownItems(controlCode, "0", "1"),
            RdpSettingCodeUi.ConnectToAdministerServer => CreateDropdownItems(controlCode, "0", "1"),
            RdpSettingCodeUi.Compress => CreateDropdownItems(controlCode, "0", "1"),
            RdpSettingCodeUi.PersistentBitmapCaching => CreateDropdownItems(controlCode, "0", "1"),
            RdpSettingCodeUi.CachePersistenceActive => CreateDropdownItems(controlCode, "0", "1"),
            RdpSettingCodeUi.MaximizeShell => CreateDropdownItems(controlCode, "0", "1"),
            RdpSettingCodeUi.RdgIsKdcProxy => CreateDropdownItems(controlCode, "0", "1"),
            RdpSettingCodeUi.SessionBpp => CreateDropdownItems(controlCode, "8", "15", "16", "24", "32"),
            
            _ => throw new NotSupportedException($"'{controlCode}' is not ment to be a dropdown"),
        };
    }
    
    private DropdownSelectorItem<T>[] CreateDropdownItems<T>(RdpSettingCodeUi controlCode, params T[] dropdownValues)
    {
        // Items keep the order of the arguments; for RedirectDrives with value "2", the label key
        // is Label_DD_RedirectDrives_2, and the item holds the raw value plus the localized text.
        return dropdownValues.Select(x => new DropdownSelectorItem<T>(x, LocalizationHelper.Localize(this, $"Label_DD_{controlCode}_{x}"))).ToArray();
    }

    private static T GetValueFromString<T>(string value)
    {
        // Int values are parsed with the invariant culture and throw on null or non-numeric text.
        // A bool is true only for exactly "1", so "true" reads as false. Other types go through
        // Convert.ChangeType, and the dynamic result is converted to T on return.
        dynamic result = typeof(T) switch
        {
            var t when t == typeof(int) => int.Parse(value, CultureInfo.InvariantCulture),
            var t when t == typeof(bool) => value == "1",
            _ => (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture),
        };

        return result;
    }
    
    #endregion
}

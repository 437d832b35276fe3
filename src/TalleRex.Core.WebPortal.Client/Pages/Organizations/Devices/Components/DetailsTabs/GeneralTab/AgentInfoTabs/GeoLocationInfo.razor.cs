/*
 * Blazor component that looks up stored geolocation data for an IP address once, at
 * initialization, and renders it as titled sections of label and value rows, built by hand with
 * RenderTreeBuilder. OnInitializedAsync fills _geolocationData, and BuildRenderTree shows a
 * localized alert while that field is null. Once data is present, BuildRenderTree calls
 * RenderSection for each group, which uses RenderSectionStart to write the heading and open a
 * container div, then adds the rows and closes the div. Domains get their own section, built from
 * a comma-separated string. Missing values are shown as the localized "NoInfo" text.
 */
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Shared.Helpers;
namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs.GeneralTab.AgentInfoTabs;
public class GeoLocationInfo : ComponentBase
{
    #region Parameters
    [Inject]
    public IStringLocalizer<IpGeolocationDataUi> GeolocationDataLocalizer { get; set; }
    [Inject]
    public ISystemSettingsController SystemSettingsController { get; set; }
    [Parameter] public string? Ip { get; set; }
    #endregion
    #region Properties
    private IpGeolocationDataUi? _geolocationData;
    #endregion

    #region Lifecycle Methods
    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        // With no Ip the lookup is skipped, so the alert stays on screen for the component's
        // lifetime.
        if (Ip != null)
        {
            _geolocationData = await SystemSettingsController.GetIpGeolocationDataFromDb(Ip);
        }
    }
    #endregion

    #region Methods 
    /// <summary>
    /// Null, empty and whitespace-only strings all count as missing.
    /// </summary>
    private string GetStringValue(string? value)
    {
        if (string.IsNullOrWhiteSpace(value))
            return LocalizationHelper.Localize<GeoLocationInfo>(this, "NoInfo");
        return value;
    }

    /// <summary>
    /// ToString uses the current culture, so 52.5 may be shown as "52,5".
    /// </summary>
    private string GetStringValue(double? value)
    {
        if (value == null)
            return LocalizationHelper.Localize<GeoLocationInfo>(this, "NoInfo");
        return value.ToString();
    }
    #endregion

    #region Rendering
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (_geolocationData == null)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "alert alert-secondary");
            builder.AddMarkupContent(2, "<i class=\"fas fa-info-circle mr-1\"></i>\r\n        ");
            builder.AddContent(3, LocalizationHelper.Localize<GeoLocationInfo>(this, "DataNotExists"));
            builder.CloseElement();
            return;
        }

        var data = _geolocationData;

        // Country is gated by LocationExists instead of GetStringValue, so a blank country with
        // LocationExists true renders as empty text. Each section gets its own region sequence, 10
        // to 14, because the sequence numbers inside every region restart from the same values.
        RenderSection(builder, 10, "Location",
            ("LocationCountry", data.LocationExists ? data.LocationCountry : LocalizationHelper.Localize<GeoLocationInfo>(this, "NoInfo")),
            ("LocationRegion", GetStringValue(data.LocationRegion)),
            ("LocationCity", GetStringValue(data.LocationCity)),
            ("LocationLatitude", GetStringValue(data.LocationLatitude)),
            ("LocationLongitude", GetStringValue(data.LocationLongitude)),
            ("LocationPostalCode", GetStringValue(data.LocationPostalCode)),
            ("LocationTimezone", GetStringValue(data.LocationTimezone)));

        RenderSection(builder, 11, "IspHeader",
            ("Isp", GetStringValue(data.Isp)));

        RenderSection(builder, 12, "AsHeader",
            ("AsAsn", GetStringValue(data.AsAsn)),
            ("AsName", GetStringValue(data.AsName)),
            ("AsRoute", GetStringValue(data.AsRoute)),
            ("AsDomain", GetStringValue(data.AsDomain)),
            ("AsType", GetStringValue(data.AsType)));

        RenderSection(builder, 13, "ConnectionTypeHeader",
            ("ConnectionType", GetStringValue(data.ConnectionType)));

        // Domains cannot go through RenderSection because the body varies, so this section opens
        // its own region and closes the container div itself.
        builder.OpenRegion(14);
        RenderSectionStart(builder, "DomainsHeader");
        if (string.IsNullOrWhiteSpace(data.Domains))
        {
            builder.OpenElement(10, "span");
            builder.AddAttribute(11, "class", "agent-info-label");
            builder.AddContent(12, LocalizationHelper.Localize<GeoLocationInfo>(this, "NoDomains"));
            builder.CloseElement();
        }
        else
        {
            // "a.com, b.com" yields "a.com" and "b.com". An empty entry, as in "a.com,,b.com",
            // still renders as an empty span.
            foreach (var domain in data.Domains.Split(',').Select(p => p.Trim()))
            {
                builder.OpenElement(13, "span");
                builder.AddAttribute(14, "class", "agent-info-value");
                builder.AddContent(15, domain);
                builder.CloseElement();
            }
        }
        // Closes the container div left open by RenderSectionStart.
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Leaves the container div open; every caller must close it. It uses sequences 0 to 5, so
    /// callers number their following content from 10.
    /// </summary>
    private void RenderSectionStart(RenderTreeBuilder builder, string headerKey)
    {
        builder.OpenElement(0, "h5");
        builder.AddAttribute(1, "class", "section-title");
        builder.AddContent(2, LocalizationHelper.Localize<GeoLocationInfo>(this, headerKey));
        builder.CloseElement();
        builder.AddMarkupContent(3, "\r\n    ");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "agent-info-rows agent-info-card agent-info-card-gap");
    }

    /// <summary>
    /// Labels come from GeolocationDataLocalizer, while the header comes from LocalizationHelper.
    /// Whitespace markup is added only between rows, not before the first.
    /// </summary>
    private void RenderSection(RenderTreeBuilder builder, int sequence, string headerKey, params (string LabelKey, string? Value)[] rows)
    {
        builder.OpenRegion(sequence);
        RenderSectionStart(builder, headerKey);
        for (var i = 0; i < rows.Length; i++)
        {
            if (i > 0)
                builder.AddMarkupContent(10, "\r\n        ");
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "agent-info-row");
            builder.OpenElement(13, "span");
            builder.AddAttribute(14, "class", "agent-info-label");
            builder.AddContent(15, (string)GeolocationDataLocalizer[rows[i].LabelKey]);
            builder.CloseElement();
            builder.AddMarkupContent(16, "\r\n            ");
            builder.OpenElement(17, "span");
            builder.AddAttribute(18, "class", "agent-info-value");
            builder.AddContent(19, rows[i].Value);
            builder.CloseElement();
            builder.CloseElement();
        }
        // Closes the container div from RenderSectionStart before the region ends.
        builder.CloseElement();
        builder.CloseRegion();
    }
    #endregion
}

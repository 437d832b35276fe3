using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.ManageEngine;
using TalleRex.EnterpriseServer.Base.ManageEngine.Mapping;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.EnterpriseServer.DataBase;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.EnterpriseServer.Code.ManageEngine;

/// <summary>
/// ManageEngine ServiceDesk Plus of an organization: its OAuth client (id and secret in the organization's general
/// settings, the accounts server in the administrator's ManageEngine policy) and the value mappings between its
/// tickets and ConnectWise's. The organization's access check is the organization service's.
/// </summary>
public class ManageEngineSdpController : IManageEngineSdpController
{
    private readonly EnterpriseServerContext _db;
    private readonly IOrganizationController _organizations;

    public ManageEngineSdpController(EnterpriseServerContext db, IOrganizationController organizations)
    {
        _db = db;
        _organizations = organizations;
    }

    /// <summary>Redeems the code of the OAuth sign-in and keeps the refresh token in the organization's settings.</summary>
    public bool CompleteManageEngineSdpAuthorization(int itemId, string authorizationCode, string redirectUri)
    {
        if (string.IsNullOrWhiteSpace(authorizationCode))
            return false;
        var settings = _organizations.GetOrganizationGeneralSettings(itemId);
        var token = RequestToken(new Dictionary<string, string>
        {
            ["grant_type"] = "authorization_code",
            ["code"] = authorizationCode,
            ["client_id"] = settings.ManageEngineSdpClientId ?? string.Empty,
            ["client_secret"] = settings.ManageEngineSdpClientSecret ?? string.Empty,
            ["redirect_uri"] = redirectUri ?? string.Empty
        });
        if (token == null || !token.Value.TryGetProperty("refresh_token", out var refresh) || string.IsNullOrEmpty(refresh.GetString()))
            return false;
        settings.ManageEngineSdpClientRefreshToken = refresh.GetString();
        settings.UseExistingManageEngineSdpClientRefreshToken = false;
        return _organizations.UpdateOrganizationGeneralSettings(itemId, settings) >= 0;
    }

    /// <summary>Whether the stored refresh token still gets an access token from the accounts server.</summary>
    public bool VerifyManageEngineSdpClientRefreshToken(int itemId)
    {
        var settings = _organizations.GetOrganizationGeneralSettings(itemId);
        return !string.IsNullOrEmpty(settings.ManageEngineSdpClientRefreshToken) && AccessToken(settings) != null;
    }

    public string AccessToken(OrganizationGeneralSettings settings)
    {
        var token = RequestToken(new Dictionary<string, string>
        {
            ["grant_type"] = "refresh_token",
            ["refresh_token"] = settings.ManageEngineSdpClientRefreshToken ?? string.Empty,
            ["client_id"] = settings.ManageEngineSdpClientId ?? string.Empty,
            ["client_secret"] = settings.ManageEngineSdpClientSecret ?? string.Empty
        });
        return token != null && token.Value.TryGetProperty("access_token", out var access) && !string.IsNullOrEmpty(access.GetString()) ? access.GetString() : null;
    }

    public string ApiAddress(OrganizationGeneralSettings settings)
    {
        var domain = Policy()[UserSettings.MANAGE_ENGINE_SDP_POLICY_API_DOMAIN_URL];
        if (string.IsNullOrWhiteSpace(domain))
            throw new InvalidOperationException("The ManageEngine policy names no API domain.");
        var portal = settings.ManageEngineSdpPortalUrlName?.Trim();
        return domain.TrimEnd('/') + (string.IsNullOrEmpty(portal) ? "" : "/app/" + Uri.EscapeDataString(portal)) + "/api/v3/";
    }

    private UserSettings Policy() => UserSettingsStore.Load(_db, MigrationManager.AdministratorUserId, UserSettings.MANAGE_ENGINE_SDP_POLICY);

    public Task<IEnumerable<ManageEngineSdpConnectWiseMapping>> GetManageEngineSdpConnectWiseMapping(int itemId)
    {
        _organizations.GetOrganizationGeneralSettings(itemId);
        var rows = _db.ManageEngineSdpConnectWiseMapping.AsNoTracking().Where(m => m.ItemId == itemId)
            .OrderBy(m => m.FieldType).ThenBy(m => m.Id).ToList();
        return Task.FromResult<IEnumerable<ManageEngineSdpConnectWiseMapping>>(rows.Select(ToModel).ToList());
    }

    public async Task<int> AddManageEngineSdpConnectWiseMapping(ManageEngineSdpConnectWiseMapping manageEngineSdpConnectWiseMapping)
    {
        var mapping = Validate(manageEngineSdpConnectWiseMapping);
        var row = new ManageEngineSdpConnectWiseMappingEntity { ItemId = mapping.ItemId };
        Apply(row, mapping);
        _db.ManageEngineSdpConnectWiseMapping.Add(row);
        await _db.SaveChangesAsync();
        return row.Id;
    }

    public async Task UpdateManageEngineSdpConnectWiseMapping(ManageEngineSdpConnectWiseMapping manageEngineSdpConnectWiseMapping)
    {
        var mapping = Validate(manageEngineSdpConnectWiseMapping);
        var row = _db.ManageEngineSdpConnectWiseMapping.FirstOrDefault(m => m.Id == mapping.Id && m.ItemId == mapping.ItemId)
            ?? throw new ArgumentException($"Mapping {mapping.Id} does not exist in organization {mapping.ItemId}.");
        Apply(row, mapping);
        await _db.SaveChangesAsync();
    }

    public async Task RemoveManageEngineSdpConnectWiseMapping(int itemId, int mappingId)
    {
        _organizations.GetOrganizationGeneralSettings(itemId);
        var row = _db.ManageEngineSdpConnectWiseMapping.FirstOrDefault(m => m.Id == mappingId && m.ItemId == itemId)
            ?? throw new ArgumentException($"Mapping {mappingId} does not exist in organization {itemId}.");
        _db.ManageEngineSdpConnectWiseMapping.Remove(row);
        await _db.SaveChangesAsync();
    }

    /// <summary>
    /// A mapping needs both values; one value of a field maps in one direction once, so a ticket's value never has two
    /// targets.
    /// </summary>
    private ManageEngineSdpConnectWiseMapping Validate(ManageEngineSdpConnectWiseMapping mapping)
    {
        ArgumentNullException.ThrowIfNull(mapping);
        _organizations.GetOrganizationGeneralSettings(mapping.ItemId);
        if (mapping.MappingType == null)
            throw new ArgumentException("The mapping needs a direction.");
        if (mapping.MappingType != ManageEngineSdpMappingType.MatchingSerialNumberByInventory && mapping.FieldType == null)
            throw new ArgumentException("The mapping needs a field.");
        var (from, to) = Values(mapping);
        if (string.IsNullOrWhiteSpace(from) || string.IsNullOrWhiteSpace(to))
            throw new ArgumentException("The mapping needs both values.");
        var field = (short)(mapping.FieldType ?? 0);
        var type = (short)mapping.MappingType.Value;
        var duplicate = _db.ManageEngineSdpConnectWiseMapping.Where(m => m.ItemId == mapping.ItemId && m.FieldType == field && m.MappingType == type && m.Id != mapping.Id)
            .Select(m => m.FromValue).ToList().Any(v => string.Equals(v, from.Trim(), StringComparison.OrdinalIgnoreCase));
        if (duplicate)
            throw new InvalidOperationException($"The value '{from}' is already mapped.");
        return mapping;
    }

    /// <summary>FromValue/ToValue as sent, or the ManageEngine and ConnectWise values put in the mapping's direction.</summary>
    private static (string From, string To) Values(ManageEngineSdpConnectWiseMapping mapping)
    {
        if (!string.IsNullOrWhiteSpace(mapping.FromValue) || !string.IsNullOrWhiteSpace(mapping.ToValue))
            return (mapping.FromValue, mapping.ToValue);
        return mapping.MappingType == ManageEngineSdpMappingType.ConnectWiseToManageEngineSdp
            ? (mapping.CwValue, mapping.ManageEngineValue)
            : (mapping.ManageEngineValue, mapping.CwValue);
    }

    private static void Apply(ManageEngineSdpConnectWiseMappingEntity row, ManageEngineSdpConnectWiseMapping mapping)
    {
        var (from, to) = Values(mapping);
        row.MappingType = (short)mapping.MappingType!.Value;
        row.FieldType = (short)(mapping.FieldType ?? 0);
        row.FromValue = from.Trim();
        row.ToValue = to.Trim();
    }

    private static ManageEngineSdpConnectWiseMapping ToModel(ManageEngineSdpConnectWiseMappingEntity row)
    {
        var type = (ManageEngineSdpMappingType)row.MappingType;
        var cwToMe = type == ManageEngineSdpMappingType.ConnectWiseToManageEngineSdp;
        return new ManageEngineSdpConnectWiseMapping
        {
            Id = row.Id,
            ItemId = row.ItemId,
            MappingType = type,
            FieldType = row.FieldType == 0 ? null : (ManageEngineSdpMappingFieldType)row.FieldType,
            FromValue = row.FromValue,
            ToValue = row.ToValue,
            ManageEngineValue = cwToMe ? row.ToValue : row.FromValue,
            CwValue = cwToMe ? row.FromValue : row.ToValue
        };
    }

    /// <summary>A call of the accounts server's token endpoint (Zoho OAuth); null when the integration is off or it refuses.</summary>
    private JsonElement? RequestToken(Dictionary<string, string> form)
    {
        var policy = Policy();
        var accounts = policy[UserSettings.MANAGE_ENGINE_SDP_POLICY_ACCCOUNTS_SERVER_URL];
        if (!policy.GetBool(UserSettings.MANAGE_ENGINE_SDP_POLICY_INTEGRATION_ENABLED) || string.IsNullOrWhiteSpace(accounts))
            throw new InvalidOperationException("The ManageEngine ServiceDesk Plus integration is not enabled.");
        using var http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        using var response = http.PostAsync(accounts.TrimEnd('/') + "/oauth/v2/token", new FormUrlEncodedContent(form)).GetAwaiter().GetResult();
        var text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
        if (!response.IsSuccessStatusCode || string.IsNullOrWhiteSpace(text))
            return null;
        try
        {
            using var document = JsonDocument.Parse(text);
            return document.RootElement.Clone();
        }
        catch (JsonException)
        {
            return null;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.AutomationIntegration;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.EnterpriseServer.Code.AutomationIntegration;

/// <summary>
/// The OAuth clients of the automation connectors (Power Automate, Zapier): one per provider, its secret kept as the
/// SHA-256 hash that the token endpoint checks, and the redirect URIs that the authorize step accepts. After the user
/// signs in, the code sent back to the connector is a one-use token of the JWT refresh-token store (device "JwtClient"),
/// which the token endpoint redeems.
/// </summary>
public class AutomationController : IAutomationController
{
    /// <summary>The device name under which the token endpoint redeems the connectors' tokens.</summary>
    private const string JwtClientDevice = "JwtClient";
    private static readonly TimeSpan CodeLifetime = TimeSpan.FromMinutes(10);

    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;

    public AutomationController(EnterpriseServerContext db, SecurityContext security)
    {
        _db = db;
        _security = security;
    }

    public Task<AutomationClient> GetAutomationClient(AutomationConnectorProvider providerType)
    {
        CheckAdministrator();
        var entity = _db.AutomationConnectors.AsNoTracking().Include(c => c.AutomationConnectorRedirectUris)
            .FirstOrDefault(c => c.Provider == (int)providerType);
        if (entity == null)
            return Task.FromResult(new AutomationClient { Provider = providerType });
        return Task.FromResult(new AutomationClient
        {
            Id = entity.Id,
            Provider = (AutomationConnectorProvider)entity.Provider,
            ClientId = entity.ClientId,
            ClientSecret = string.Empty,
            ClientSecretExists = !string.IsNullOrEmpty(entity.ClientSecretHash),
            IsActive = entity.IsActive == true,
            RedirectUris = entity.AutomationConnectorRedirectUris.OrderBy(u => u.Id)
                .Select(u => new AutomationClientRedirectUri { Id = u.Id, ClientId = u.ClientId, RedirectUri = u.RedirectUri }).ToList()
        });
    }

    public async Task<int> AddUpdateAutomationClient(AutomationClient automationClient)
    {
        ArgumentNullException.ThrowIfNull(automationClient);
        CheckAdministrator();
        if (string.IsNullOrWhiteSpace(automationClient.ClientId))
            throw new ArgumentException("The client needs a client id.");
        var clientId = automationClient.ClientId.Trim();
        var entity = automationClient.Id > 0
            ? _db.AutomationConnectors.Include(c => c.AutomationConnectorRedirectUris).FirstOrDefault(c => c.Id == automationClient.Id)
            : _db.AutomationConnectors.Include(c => c.AutomationConnectorRedirectUris).FirstOrDefault(c => c.Provider == (int)automationClient.Provider);
        if (_db.AutomationConnectors.Any(c => c.ClientId == clientId && (entity == null || c.Id != entity.Id)))
            throw new InvalidOperationException($"Another connector already uses the client id '{clientId}'.");
        if (entity == null)
        {
            if (string.IsNullOrEmpty(automationClient.ClientSecret))
                throw new ArgumentException("A new client needs a client secret.");
            entity = new AutomationConnectorsEntity { Provider = (int)automationClient.Provider, IsActive = automationClient.IsActive };
            _db.AutomationConnectors.Add(entity);
        }
        entity.ClientId = clientId;
        // An empty secret keeps the stored one: the page never gets the secret back.
        if (!string.IsNullOrEmpty(automationClient.ClientSecret))
            entity.ClientSecretHash = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(automationClient.ClientSecret)));
        entity.IsActive = automationClient.IsActive;

        var wanted = (automationClient.RedirectUris ?? [])
            .Select(u => u.RedirectUri?.Trim()).Where(u => !string.IsNullOrEmpty(u)).Distinct(StringComparer.Ordinal).ToList();
        foreach (var uri in wanted.Where(u => !Uri.TryCreate(u, UriKind.Absolute, out var parsed) || (parsed.Scheme != Uri.UriSchemeHttps && !parsed.IsLoopback)))
            throw new ArgumentException($"The redirect URI '{uri}' is not an absolute https address.");
        foreach (var gone in entity.AutomationConnectorRedirectUris.Where(u => !wanted.Contains(u.RedirectUri)).ToList())
        {
            entity.AutomationConnectorRedirectUris.Remove(gone);
            _db.AutomationConnectorRedirectUris.Remove(gone);
        }
        foreach (var uri in wanted.Where(u => entity.AutomationConnectorRedirectUris.All(e => e.RedirectUri != u)))
            entity.AutomationConnectorRedirectUris.Add(new AutomationConnectorRedirectUrisEntity { RedirectUri = uri });
        await _db.SaveChangesAsync();
        return entity.Id;
    }

    public async Task ChangeAutomationClientActiveState(int id, bool isActive)
    {
        CheckAdministrator();
        var entity = _db.AutomationConnectors.FirstOrDefault(c => c.Id == id)
            ?? throw new ArgumentException($"Automation client {id} does not exist.");
        entity.IsActive = isActive;
        await _db.SaveChangesAsync();
    }

    /// <summary>The exact, case-sensitive match of a registered URI of an active client; no sign-in needed.</summary>
    public Task<bool> ValidateRedirectUri(string clientId, string redirectUri)
    {
        if (string.IsNullOrEmpty(clientId) || string.IsNullOrEmpty(redirectUri))
            return Task.FromResult(false);
        var registered = _db.AutomationConnectors.AsNoTracking()
            .Where(c => c.ClientId == clientId && c.IsActive == true)
            .SelectMany(c => c.AutomationConnectorRedirectUris.Select(u => u.RedirectUri)).ToList();
        return Task.FromResult(registered.Contains(redirectUri, StringComparer.Ordinal));
    }

    public async Task<string> CreateRedirectUri(string clientId, string redirectUri, string state)
    {
        if (!_security.IsAuthenticated)
            throw new UnauthorizedAccessException("Sign in first.");
        if (!await ValidateRedirectUri(clientId, redirectUri))
            throw new ArgumentException("The client id or redirect URI is not registered.");

        var secret = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        var salt = CryptoUtils.NewSalt();
        var row = new UserJwtRefreshTokensEntity
        {
            UserId = _security.UserId,
            TokenHash = CryptoUtils.HashPassword(secret, salt),
            TokenSalt = salt,
            DeviceInfo = JwtClientDevice,
            IpAddress = string.Empty,
            CreatedAt = DateTime.UtcNow,
            ExpiresAt = DateTime.UtcNow.Add(CodeLifetime)
        };
        _db.UserJwtRefreshTokens.Add(row);
        await _db.SaveChangesAsync();

        var query = new List<string> { "code=" + Uri.EscapeDataString($"{row.Id}.{secret}") };
        if (!string.IsNullOrEmpty(state))
            query.Add("state=" + Uri.EscapeDataString(state));
        return redirectUri + (redirectUri.Contains('?') ? "&" : "?") + string.Join("&", query);
    }

    private void CheckAdministrator()
    {
        if (!_security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator manages the automation connectors.");
    }
}

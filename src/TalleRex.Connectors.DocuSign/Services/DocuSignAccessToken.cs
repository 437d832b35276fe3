using System;
using System.Collections.Generic;

namespace TalleRex.Connectors.DocuSign.Services;

/// <summary>
/// An access token handed out by <see cref="DocuSignTokenService"/>, with whether it
/// came from the cache and how long acquiring it took.
/// </summary>
public sealed record DocuSignAccessToken(
    string AccessToken,
    IReadOnlyList<string> GrantedScopes,
    DateTimeOffset ExpiresAt,
    bool FromCache,
    long AcquireMs);

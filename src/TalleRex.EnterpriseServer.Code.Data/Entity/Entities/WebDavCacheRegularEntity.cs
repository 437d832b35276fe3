/*
 * Uses the same cache layout as WebDavCacheEntity, but the expiry fields are DateTimeOffset, so
 * each stored time keeps its offset.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("WebDavCacheRegular")]
public class WebDavCacheRegularEntity
{
    [Key]
    [StringLength(449)]
    public string Id { get; set; } = null!;

    public byte[]? Value { get; set; }

    /// <summary>
    /// Required; only the sliding and absolute expirations may be null.
    /// </summary>
    public DateTimeOffset ExpiresAtTime { get; set; }

    public long? SlidingExpirationInSeconds { get; set; }

    public DateTimeOffset? AbsoluteExpiration { get; set; }
}

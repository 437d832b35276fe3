/*
 * Maps a cache entry with a string key, an optional binary value and expiry fields, stored as
 * datetime columns without offsets.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("WebDavCache")]
public class WebDavCacheEntity
{
    [Key]
    [StringLength(449)]
    public string Id { get; set; } = null!;

    public byte[]? Value { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime ExpiresAtTime { get; set; }

    /// <summary>
    /// Nullable count of seconds, so an entry can have no sliding window; a value of 600 means ten
    /// minutes.
    /// </summary>
    public long? SlidingExpirationInSeconds { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? AbsoluteExpiration { get; set; }
}

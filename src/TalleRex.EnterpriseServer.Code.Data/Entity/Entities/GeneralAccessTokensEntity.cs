/*
 * Maps GeneralAccessTokens, which stores a token Guid, a numeric type, creation and expiry times,
 * and free-form token data.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

#nullable disable

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    [Table("GeneralAccessTokens")]
    public class GeneralAccessTokensEntity
    {
        [Key]
        public int ID { get; set; }
        /// <summary>
        /// No unique index is declared on AccessTokenGuid here. Lookups by Guid rely on how the
        /// values are generated.
        /// </summary>
        public Guid AccessTokenGuid { get; set; }
        public int TokenType { get; set; }
        /// <summary>
        /// ExpirationDate and CreatedDate are non-null datetime columns. Their values must lie
        /// within SQL Server's datetime range and keep only about 3 ms of precision.
        /// </summary>
        [Column(TypeName = "datetime")]
        public DateTime ExpirationDate { get; set; }
        [Column(TypeName = "datetime")]
        public DateTime CreatedDate { get; set; }
        public string TokenData { get; set; }
    }
}

/*
 * Maps a partner invoice header. It holds dates, currency, totals and a billed flag, and owns the
 * line items that point back to it by invoice number. The key is a string id of up to 15
 * characters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities
{
    /// <summary>
    /// Adds a database index on InvoiceDate named IX_ParnterInvoices_InvoiceDate. The name is kept
    /// exactly as written, since migrations match on it.
    /// </summary>
    [Index("InvoiceDate", Name = "IX_ParnterInvoices_InvoiceDate")]
    [Table("PartnerInvoices")]
    public class PartnerInvoicesEntity
    {
        [Key]
        [StringLength(15)]
        public string Id { get; set; }
        public DateTimeOffset InvoiceDate { get; set; }
        [StringLength(10)]
        public string CurrencyCode { get; set; }

        /// <summary>
        /// decimal(18, 2) keeps two decimal places. For example, 10.456 cannot be held at full
        /// precision here.
        /// </summary>
        [Column(TypeName = "decimal(18, 2)")]
        public decimal TotalAmount { get; set; }

        [Column(TypeName = "decimal(18, 2)")]
        public decimal PaidAmount { get; set; }
        public DateTimeOffset BillingPeriodStartDate { get; set; }
        public DateTimeOffset BillingPeriodEndDate { get; set; }
        public string PdfDownloadLink { get; set; }
        public bool Billed { get; set; }

        /// <summary>
        /// Initialised to an empty list, so a new invoice can take items before it is ever loaded
        /// or saved.
        /// </summary>
        [InverseProperty("InvoiceNumberNavigation")]
        public virtual ICollection<PartnerInvoiceItemsEntity> PartnerInvoiceItems { get; set; } = new List<PartnerInvoiceItemsEntity>();
    }
}

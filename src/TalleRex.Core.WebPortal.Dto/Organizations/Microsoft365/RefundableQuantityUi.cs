/*
 * Pairs a quantity with the date and time it stays allowed until.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365
{
    public class RefundableQuantityUi
    {
        public int Quantity { get; set; }

        public DateTime AllowedUntilDateTime { get; set; }
    }
}

/*
 * One row of a consumption report: a resource over a time span, with consumed, included and
 * billable quantities, unit, first minimum value, price and currency, external cost and price,
 * margin, and the linked BillableItemUi.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Azure
{
    public class ConsumedReportItemUi
    {
        public DateTime StartDateTime { get; set; }
        public DateTime EndDateTime { get; set; }
        public string ResourceId { get; set; }
        public string ResourceCategory { get; set; }
        public string ResourceSubcategory { get; set; }
        public string ResourceName { get; set; }
        public string ResourceGroup { get; set; }
        public string Resource { get; set; }
        public double Consumed { get; set; }
        public double IncludedQuantity { get; set; }
        public string Unit { get; set; }
        public double Billable { get; set; }
        public double FirstMinimumValue { get; set; }
        public double Price { get; set; }
        public string Currency { get; set; }

        public double ExternalCost { get; set; }
        public double Margin { get; set; }
        public double ExternalPrice { get; set; }

        public BillableItemUi BillableItem { get; set; }

        /// <summary>
        /// A combined category and subcategory label. It is a separate settable field and is not
        /// derived from ResourceCategory or ResourceSubcategory.
        /// </summary>
        public string ResourceCategorySubcategory { get; set; }
    }
}

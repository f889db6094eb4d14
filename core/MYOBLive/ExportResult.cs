using System.Collections.Generic;

namespace VelriRen.MyobLiveIntegration.MYOBLive
{
    /// <summary>The documents an export wrote to MYOB, and those MYOB refused.</summary>
    public class ExportResult
    {
        public List<ExportResultItem> SuccessRecords { get; } = new List<ExportResultItem>();

        public List<ExportResultItem> ErrorRecords { get; } = new List<ExportResultItem>();
    }

    public class ExportResultItem
    {
        /// <summary>The kind of MYOB document: ItemInvoice, ServiceInvoice, ItemOrder, ServiceOrder, ItemBill, ServiceBill, ItemPurchaseOrder or ServicePurchaseOrder.</summary>
        public string TableName { get; set; }

        /// <summary>The VelriRen document number.</summary>
        public string ReferenceNumber { get; set; }

        public decimal Amount { get; set; }

        /// <summary>MYOB's message when it refused the document.</summary>
        public string Message { get; set; }
    }
}

using System.Data;

namespace VelriRen.MyobLiveIntegration.CW
{
    /// <summary>VelriRen's unposted purchases (PurchaseTransaction) and their lines (PurchaseDetail).</summary>
    public class PSAInventory : DataSet
    {
        public PSAInventory()
        {
            // Freight is one amount per purchase, and its tax code is checked apart from the
            // lines'.
            PurchaseTransaction = new TypedTable<PurchaseTransactionRow>("PurchaseTransaction", b => new PurchaseTransactionRow(b),
                (TypedData.TransactionColumns + ",DocumentNumber,VendorName,VendorAccountNumber,PurchaseDate:t,VendorInvoiceNumber,VendorInvoiceDate:t,Freight:d,Total:d").Split(','));
            // CostAccountNumber is the account that service-layout validation checks for purchase
            // lines.
            PurchaseDetail = new TypedTable<PurchaseDetailRow>("PurchaseDetail", b => new PurchaseDetailRow(b),
                (TypedData.DetailColumns + ",ItemNumber,Location,Quantity:d,UnitPrice:d,CostAccountNumber,InventoryAccountNumber").Split(','));
            // Links each PurchaseDetail to its PurchaseTransaction by GL entry record ID. Details
            // and MarkInvalid rely on this being the only relation.
            TypedData.Relate(this, PurchaseTransaction, PurchaseDetail);
        }

        public TypedTable<PurchaseTransactionRow> PurchaseTransaction { get; }

        public TypedTable<PurchaseDetailRow> PurchaseDetail { get; }

        public class PurchaseTransactionRow : ValidatedRow
        {
            internal PurchaseTransactionRow(DataRowBuilder builder) : base(builder)
            {
            }
        }

        public class PurchaseDetailRow : ValidatedRow
        {
            internal PurchaseDetailRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

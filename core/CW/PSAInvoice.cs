using System.Data;

namespace VelriRen.MyobLiveIntegration.CW
{
    /// <summary>VelriRen's unposted sales invoices (Transaction) and their lines (TransactionDetail).</summary>
    public class PSAInvoice : DataSet
    {
        public PSAInvoice()
        {
            // CompanyAccountNumber is the source of the customer card ID.
            Transaction = new TypedTable<TransactionRow>("Transaction", b => new TransactionRow(b),
                (TypedData.TransactionColumns + ",DocumentNumber,DocumentDate:t,CompanyName,CompanyAccountNumber,Terms,Total:d").Split(','));
            // Invoice lines carry both AccountNumber, from the detail columns, and
            // CostAccountNumber. Service-layout validation checks AccountNumber.
            TransactionDetail = new TypedTable<TransactionDetailRow>("TransactionDetail", b => new TransactionDetailRow(b),
                (TypedData.DetailColumns + ",ItemNumber,Location,Quantity:d,UnitPrice:d,CostAccountNumber,InventoryAccountNumber").Split(','));
            // Details and MarkInvalid reach between lines and invoices through this one relation.
            TypedData.Relate(this, Transaction, TransactionDetail);
        }

        public TypedTable<TransactionRow> Transaction { get; }

        public TypedTable<TransactionDetailRow> TransactionDetail { get; }

        public class TransactionRow : ValidatedRow
        {
            internal TransactionRow(DataRowBuilder builder) : base(builder)
            {
            }
        }

        public class TransactionDetailRow : ValidatedRow
        {
            internal TransactionDetailRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

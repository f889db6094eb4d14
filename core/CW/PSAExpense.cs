using System.Data;

namespace VelriRen.MyobLiveIntegration.CW
{
    /// <summary>VelriRen's unposted expenses (ExpenseTransaction) and their lines (ExpenseDetail).</summary>
    public class PSAExpense : DataSet
    {
        public PSAExpense()
        {
            // The vendor is in VendorTruncatedNumber, which SupplierCardId prefers over
            // VendorAccountNumber.
            ExpenseTransaction = new TypedTable<ExpenseTransactionRow>("ExpenseTransaction", b => new ExpenseTransactionRow(b),
                (TypedData.TransactionColumns + ",DocumentNumber,DocumentDate:t,VendorName,VendorTruncatedNumber,Memo,Total:d").Split(','));
            // Expense lines have only the detail columns and no ItemNumber, so they can only be
            // checked by account.
            ExpenseDetail = new TypedTable<ExpenseDetailRow>("ExpenseDetail", b => new ExpenseDetailRow(b), TypedData.DetailColumns.Split(','));
            // Must run after both tables are built: it adds them to this dataset and links lines
            // to expenses by GL entry record ID.
            TypedData.Relate(this, ExpenseTransaction, ExpenseDetail);
        }

        public TypedTable<ExpenseTransactionRow> ExpenseTransaction { get; }

        public TypedTable<ExpenseDetailRow> ExpenseDetail { get; }

        public class ExpenseTransactionRow : ValidatedRow
        {
            internal ExpenseTransactionRow(DataRowBuilder builder) : base(builder)
            {
            }
        }

        public class ExpenseDetailRow : ValidatedRow
        {
            internal ExpenseDetailRow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }
}

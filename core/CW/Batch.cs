using System.Xml.Linq;

namespace VelriRen.MyobLiveIntegration.CW
{
    /// <summary>One retrieval of VelriRen's unposted GL entries: the GL batch and its three kinds of transaction.</summary>
    public class Batch
    {
        public PSAInvoice InvoiceDataset { get; set; }

        public PSAExpense ExpenseDataset { get; set; }

        public PSAInventory InventoryDataset { get; set; }

        public GLExportInfo GLExportInfo { get; } = new GLExportInfo();

        /// <summary>Reads a batch document as VelriRen sends it: a GLBatch element holding one element per row, named after its table.</summary>
        public static Batch Parse(string document)
        {
            var root = XElement.Parse(document);
            var batch = new Batch { InvoiceDataset = new PSAInvoice(), ExpenseDataset = new PSAExpense(), InventoryDataset = new PSAInventory() };
            batch.GLExportInfo.GLBatchID = (string)root.Attribute("GLBatchID");
            batch.InvoiceDataset.Transaction.Load(root, "Transaction");
            batch.InvoiceDataset.TransactionDetail.Load(root, "TransactionDetail");
            batch.ExpenseDataset.ExpenseTransaction.Load(root, "ExpenseTransaction");
            batch.ExpenseDataset.ExpenseDetail.Load(root, "ExpenseDetail");
            batch.InventoryDataset.PurchaseTransaction.Load(root, "PurchaseTransaction");
            batch.InventoryDataset.PurchaseDetail.Load(root, "PurchaseDetail");
            return batch;
        }
    }

    public class GLExportInfo
    {
        public string GLBatchID { get; set; }
    }
}

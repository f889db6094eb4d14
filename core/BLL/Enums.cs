/*
 * Export layout choices: ExportToMyob treats ItemSales and ItemPurchases as item layout, and every
 * other value as service layout.
 */
namespace VelriRen.MyobLiveIntegration.BLL
{
    public class Enums
    {
        public enum InvoiceExportOptions
        {
            ItemSales = 0,
            ServiceSales = 1
        }

        public enum ExpenseExportOptions
        {
            ServicePurchase = 1
        }

        public enum PurchaseExportOptions
        {
            ItemPurchases = 0,
            ServicePurchases = 1
        }
    }
}

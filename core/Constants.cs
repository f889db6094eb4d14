using System.Drawing;

namespace VelriRen.MyobLiveIntegration
{
    /// <summary>
    /// Values shared by the forms and the logic. It sits in the parent namespace of BLL and GUI, so that
    /// frmMain.cs, which also imports Microsoft.VisualBasic, resolves it without a clash.
    /// </summary>
    public static class Constants
    {
        public static class SaleStatus
        {
            public const string OrderValue = "Order";
            public const string OrderText = "Order";
            public const string InvoiceValue = "Invoice";
            public const string InvoiceText = "Invoice";
        }

        public static class PurchaseStatus
        {
            public const string OrderValue = "Order";
            public const string OrderText = "Order";
            public const string BillValue = "Bill";
            public const string BillText = "Bill";
        }

        public static class DeliveryStatus
        {
            public const string TobeprintedValue = "Print";
            public const string TobeprintedText = "To be printed";
            public const string ToBeEmailedValue = "Email";
            public const string ToBeEmailedText = "To be emailed";
            public const string ToBePrintedAndEmailedValue = "PrintAndEmail";
            public const string ToBePrintedAndEmailedText = "To be printed and emailed";
            public const string AlreadyPrintedOrSentValue = "Nothing";
            public const string AlreadyPrintedOrSentText = "Already printed or sent";
        }

        public static class GridRowColorIndictor
        {
            public static readonly Color ErrorRow = Color.LightCoral;
        }

        public static class VelriRenWebRequestParameter
        {
            /// <summary>The GL batch ID of the last retrieval from VelriRen.</summary>
            public static string GLBatchID = string.Empty;
        }
    }
}

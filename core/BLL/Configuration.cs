/*
 * Holds one named configuration that Helper stores as XML with XmlSerializer and reads back by
 * name. The property initialisers are the defaults for a new configuration, and also for any
 * element missing from stored XML. The two XmlIgnore members are never stored: IsUseLocation is
 * derived from ItemID, and PaymentTermLists is filled from App.config by LoadConfiguration. Many
 * choices are kept as plain strings that the export code compares exactly, so an unexpected value
 * quietly takes the other branch.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace VelriRen.MyobLiveIntegration.BLL
{
    /// <summary>One named configuration: where VelriRen and the MYOB company file are, and how documents are exported.</summary>
    public class Configuration
    {
        // Names and retrieval
        public string ConfigName { get; set; } = "Default";
        public string LastLoadedConfigName { get; set; } = "Default";
        /// <summary>
        /// Goes into the MyobCompanyFile, and names the company in connection-test and missing-file
        /// messages.
        /// </summary>
        public string CompanyName { get; set; } = string.Empty;
        public bool IsIncludeInvoice { get; set; } = true;
        public bool IsIncludeExpense { get; set; } = true;
        public bool IsIncludeInventory { get; set; } = true;
        public DateTime InvoiceUpdateDateTo { get; set; } = DateTime.MinValue;

        // Export layouts (enum names) and document statuses
        public string ExportInvoiceAs { get; set; } = Enums.InvoiceExportOptions.ItemSales.ToString();
        /// <summary>
        /// These three hold enum member names rather than enums. For example, ItemSales.ToString()
        /// gives "ItemSales", so a stored value reads back as text.
        /// </summary>
        public string ExportExpenseAs { get; set; } = Enums.ExpenseExportOptions.ServicePurchase.ToString();
        public string ExportInventoryAS { get; set; } = Enums.PurchaseExportOptions.ItemPurchases.ToString();
        /// <summary>
        /// ExportSale writes an "Order" only when this equals Constants.SaleStatus.OrderValue; any
        /// other value gives "Invoice".
        /// </summary>
        public string ExportSalesAS { get; set; } = Constants.SaleStatus.InvoiceValue;
        /// <summary>
        /// ExportPurchase makes an order only for Constants.PurchaseStatus.OrderValue; anything
        /// else becomes a bill.
        /// </summary>
        public string ExportServicePurchaseExpensesAs { get; set; } = Constants.PurchaseStatus.BillValue;
        public string ExportPurchasesAS { get; set; } = Constants.PurchaseStatus.BillValue;
        /// <summary>
        /// The three delivery statuses are copied unchanged into each document's DeliveryStatus.
        /// </summary>
        public string InvoiceDeliveryStatus { get; set; } = Constants.DeliveryStatus.TobeprintedValue;
        public string ExpenseServicePurchaseDeliveryStatus { get; set; } = Constants.DeliveryStatus.TobeprintedValue;
        public string PurchaseDeliveryStatus { get; set; } = Constants.DeliveryStatus.TobeprintedValue;
        /// <summary>
        /// Compared with "True" by exact string equality, so "true" keeps every invoice line.
        /// </summary>
        public string InvoiceSummaryOnly { get; set; } = "False";
        /// <summary>
        /// "VendorInvoiceDate" dates inventory purchases by the vendor invoice date, and any other
        /// value uses PurchaseDate; expenses always use DocumentDate.
        /// </summary>
        public string PurchaseOrderDateOption { get; set; } = "PurchaseDate";
        /// <summary>
        /// Copied to IsReportable on every expense and inventory purchase document.
        /// </summary>
        public bool BillIsReportable { get; set; }

        // Tax
        public string GSTTaxRate { get; set; } = "10";
        /// <summary>
        /// "TaxInclusive" marks the document tax inclusive, and "NoTax" stops any grossing. Amounts
        /// are then grossed by GSTTaxRate, parsed with the invariant culture: "10" turns 100 into
        /// 110.00.
        /// </summary>
        public string TaxExpenseOption { get; set; } = "TaxInclusive";
        public string TaxPurchaseOption { get; set; } = "TaxInclusive";
        /// <summary>
        /// Read only for inventory purchases: it chooses the freight tax code and whether freight
        /// is grossed.
        /// </summary>
        public bool IsTaxableProcurementFreight { get; set; }
        public string MYOBTaxExemptCode { get; set; } = "FRE";
        public string MYOBGSTTaxCode { get; set; } = "GST";
        public string MYOBTaxCodeWhenBought { get; set; } = string.Empty;
        public string MYOBTaxCodeWhenSold { get; set; } = string.Empty;

        // Cards, items, numbers
        public bool IsUpdatedMYOBCustomerCards { get; set; }
        /// <summary>
        /// SaveCard reads each Add/Update pair: it writes a card when the card is absent and Add is
        /// set, or present and Update is set. The customer pair serves sales; the supplier pair
        /// serves both purchase kinds.
        /// </summary>
        public bool IsUpdateMYOBSupplierCards { get; set; }
        public bool IsUpdateMYOBEmployeeAsSupplierCards { get; set; }
        /// <summary>
        /// Together with IsAddMYOBItemCard, this applies only to item-layout lines, and saves just
        /// the number and the line description.
        /// </summary>
        public bool IsUpdateMYOBItems { get; set; }
        public bool IsAddMYOBCustomerCards { get; set; }
        public bool IsAddMYOBSupplierCards { get; set; }
        public bool IsAddMYOBEmployeeAsSupplierCards { get; set; }
        public bool IsAddMYOBItemCard { get; set; }
        public string SupplierCardPrefix { get; set; } = string.Empty;
        public bool IsTruncateCardId { get; set; }
        /// <summary>
        /// Passed to MyobRules.Number for sale numbers; TruncatePurchaseNumber plays the same part
        /// for both purchase kinds.
        /// </summary>
        public bool TruncateInvoiceNumber { get; set; }
        public bool TruncatePurchaseNumber { get; set; }
        /// <summary>
        /// When set, descriptions longer than 255 characters keep their first 255.
        /// </summary>
        public bool TruncateItemDescription { get; set; }
        /// <summary>
        /// Only the exact text "ProductIDAndLocation" makes IsUseLocation true.
        /// </summary>
        public string ItemID { get; set; } = "ProductIDOnly";

        /// <summary>Item numbers carry the location: the "ProductIDAndLocation" choice beside "ProductIDOnly".</summary>
        [XmlIgnore]
        public bool IsUseLocation
        {
            get { return ItemID == "ProductIDAndLocation"; }
        }

        // Other
        public bool IsUsePaymentTerm { get; set; }
        public bool RemoveTrailingZeroes { get; set; }
        /// <summary>
        /// Only "UseWithText" puts CategoryText on documents; any other value leaves Category null.
        /// </summary>
        public string UseCategory { get; set; } = "NoCategory";
        public string CategoryText { get; set; } = string.Empty;
        public string ProjectNameDelimiter { get; set; } = string.Empty;
        public string JobNumberFormat { get; set; } = string.Empty;
        /// <summary>
        /// With InvoiceLookup on, RetrieveInvoices skips sales dated before today minus
        /// LookupPeriod months. The double is cast to int, so 12.5 gives 12.
        /// </summary>
        public bool InvoiceLookup { get; set; }
        public double LookupPeriod { get; set; } = 12;
        /// <summary>
        /// Assigning a configuration to Helper.Configuration sets the log4net root level to All
        /// when this is true and to Off otherwise.
        /// </summary>
        public bool IsLoggingEnabled { get; set; }

        /// <summary>VelriRen payment term name to MYOB due days, read from App.config; never stored.</summary>
        [XmlIgnore]
        public Dictionary<string, int> PaymentTermLists { get; set; }

        // VelriRen
        public string VelriRenSite { get; set; } = string.Empty;
        /// <summary>
        /// The VelriRen fields are copied one for one into WebRequestSettings.
        /// </summary>
        public string VelriRenCompanyID { get; set; } = string.Empty;
        public string VelriRenAPIVersion { get; set; } = "2.5";
        public string VelriRenUserName { get; set; } = string.Empty;
        public string VelriRenPassword { get; set; } = string.Empty;
        public string VelriRenPublicAPIKey { get; set; } = string.Empty;
        public string VelriRenPrivateAPIKey { get; set; } = string.Empty;

        // MYOB company file
        public string CompanyFileId { get; set; } = string.Empty;
        /// <summary>
        /// SelectedCompanyID is matched, ignoring case, against the library files' Id; when none
        /// matches, a ConfigurationException is thrown.
        /// </summary>
        public string SelectedCompanyID { get; set; } = string.Empty;
        public string MyobCompanyFilePath { get; set; } = string.Empty;
        public string MyobApplicationPath { get; set; } = string.Empty;
        public int MyobLiveVersion { get; set; } = 10;
        public string MyobLiveUsername { get; set; } = string.Empty;
        public string MyobLivePassword { get; set; } = string.Empty;
        /// <summary>
        /// The port text goes through Convert.ToInt32 when the company file is built, so
        /// non-numeric text throws there.
        /// </summary>
        public string LibraryServer { get; set; } = "localhost";
        public string LibraryServerPort { get; set; } = "8080";
        /// <summary>
        /// "NULL" maps to Guid.Empty; any other text is parsed as a Guid and throws if it is not
        /// one.
        /// </summary>
        public string AccountRightLiveCompanyFileId { get; set; } = "NULL";
        /// <summary>
        /// Only when this is true are the access token, expiry, refresh token, scope and type
        /// copied into OAuthTokens; CloudTokenHasExpired and CloudTokenReceivedTime are not copied.
        /// </summary>
        public bool UsingCloud { get; set; }
        public string CloudAccessToken { get; set; } = "NULL";
        public int CloudTokenExpiresIn { get; set; }
        public bool CloudTokenHasExpired { get; set; }
        public string CloudTokenReceivedTime { get; set; } = "NULL";
        public string CloudRefreshToken { get; set; } = "NULL";
        public string CloudTokenScope { get; set; } = "NULL";
        public string CloudTokenType { get; set; } = "NULL";
    }
}

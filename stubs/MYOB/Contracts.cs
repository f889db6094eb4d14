// Stand-in for the MYOB AccountRight SDK, which can't be had here: the contracts of a small file-backed
// replacement for AccountRight. Each company file is one XML file in the library folder (MYOB_LIBRARY).
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace MYOB.AccountRight.SDK.Contracts
{
    /// <summary>A company file of a library.</summary>
    public class CompanyFile
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        /// <summary>The file's name in the library folder.</summary>
        public string LibraryPath { get; set; }
        public Uri Uri { get; set; }
        public string SerialNumber { get; set; }
    }

    public class OAuthTokens
    {
        public string AccessToken { get; set; }
        public int ExpiresIn { get; set; }
        public string RefreshToken { get; set; }
        public string Scope { get; set; }
        public string TokenType { get; set; }
        public DateTime ReceivedTime { get; set; } = DateTime.Now;
        public bool HasExpired
        {
            get { return ReceivedTime.AddSeconds(ExpiresIn) < DateTime.Now; }
        }
    }

    /// <summary>The whole company file as it is stored.</summary>
    [XmlRoot("CompanyFile")]
    public class CompanyFileData
    {
        [XmlAttribute] public Guid Id { get; set; }
        [XmlAttribute] public string Name { get; set; }
        [XmlAttribute] public string SerialNumber { get; set; }
        [XmlAttribute] public string UserName { get; set; }
        [XmlAttribute] public string Password { get; set; }
        [XmlElement("Customer")] public List<Card> Customers { get; set; } = new List<Card>();
        [XmlElement("Supplier")] public List<Card> Suppliers { get; set; } = new List<Card>();
        [XmlElement("Item")] public List<Item> Items { get; set; } = new List<Item>();
        [XmlElement("Account")] public List<Account> Accounts { get; set; } = new List<Account>();
        [XmlElement("TaxCode")] public List<TaxCode> TaxCodes { get; set; } = new List<TaxCode>();
        [XmlElement("Sale")] public List<Document> Sales { get; set; } = new List<Document>();
        [XmlElement("Purchase")] public List<Document> Purchases { get; set; } = new List<Document>();
        /// <summary>Payments received on sales, and credits applied to them.</summary>
        [XmlElement("Payment")] public List<Payment> Payments { get; set; } = new List<Payment>();
    }

    public class Card
    {
        [XmlAttribute] public string DisplayID { get; set; }
        [XmlAttribute] public string Name { get; set; }
    }

    public class Item
    {
        [XmlAttribute] public string Number { get; set; }
        [XmlAttribute] public string Name { get; set; }
    }

    public class Account
    {
        [XmlAttribute] public string DisplayID { get; set; }
        [XmlAttribute] public string Name { get; set; }
    }

    public class TaxCode
    {
        [XmlAttribute] public string Code { get; set; }
        [XmlAttribute] public decimal Rate { get; set; }
    }

    /// <summary>A sale (invoice or order) or a purchase (bill or order), of item or service layout.</summary>
    public class Document
    {
        /// <summary>
        /// One class with a Layout string stands for what the SDK splits into a contract type per
        /// layout, such as ServiceInvoice and ItemInvoice.
        /// </summary>
        [XmlAttribute] public string Layout { get; set; } = "Service";
        [XmlAttribute] public string Status { get; set; } = "Invoice";
        [XmlAttribute] public string Number { get; set; }
        [XmlAttribute(DataType = "date")] public DateTime Date { get; set; }
        [XmlAttribute] public string CardID { get; set; }
        [XmlAttribute] public string SupplierInvoiceNumber { get; set; }
        [XmlAttribute] public bool IsTaxInclusive { get; set; }
        [XmlAttribute] public string DeliveryStatus { get; set; }
        [XmlAttribute] public string Category { get; set; }
        [XmlAttribute] public int DueDays { get; set; }
        [XmlAttribute] public decimal Freight { get; set; }
        [XmlAttribute] public string FreightTaxCode { get; set; }
        [XmlAttribute] public bool IsReportable { get; set; }
        [XmlAttribute] public decimal Total { get; set; }
        [XmlElement("Line")] public List<Line> Lines { get; set; } = new List<Line>();
    }

    public class Line
    {
        [XmlAttribute] public string ItemNumber { get; set; }
        [XmlAttribute] public string AccountDisplayID { get; set; }
        [XmlAttribute] public string Description { get; set; }
        [XmlAttribute] public decimal Quantity { get; set; }
        [XmlAttribute] public decimal UnitPrice { get; set; }
        [XmlAttribute] public decimal Total { get; set; }
        [XmlAttribute] public string TaxCode { get; set; }
        [XmlAttribute] public string Job { get; set; }
    }

    public class Payment
    {
        [XmlAttribute] public string SaleNumber { get; set; }
        [XmlAttribute(DataType = "date")] public DateTime Date { get; set; }
        [XmlAttribute] public decimal Amount { get; set; }
        [XmlAttribute] public bool IsCredit { get; set; }
    }
}

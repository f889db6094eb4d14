/*
 * Holds the invoices that MyobImport.RetrieveInvoices finds paid or credited in MYOB, as a DataSet
 * whose one table, _Invoice, is made in the constructor. The rows give the invoice number, the
 * amount to apply and the last payment date through typed getters over named columns.
 */
using System;
using System.Data;
using VelriRen.MyobLiveIntegration.CW;

namespace VelriRen.MyobLiveIntegration.BLL
{
    /// <summary>MYOB sales invoices that received payments, with what is to be written back to VelriRen.</summary>
    public class Invoice : DataSet
    {
        public Invoice()
        {
            _Invoice = new InvoiceDataTable();
            Tables.Add(_Invoice);
        }

        public InvoiceDataTable _Invoice { get; }

        public class InvoiceDataTable : TypedTable<InvoiceRow>
        {
            /// <summary>
            /// These column names are the keys that RetrieveInvoices writes and InvoiceRow reads,
            /// so renaming one breaks both.
            /// </summary>
            public InvoiceDataTable() : base("_Invoice", b => new InvoiceRow(b),
                "Exclude:b,ExportStatus,btnExportStatus,IsValid:b,ErrorMessage,Company,InvoiceNumber,Date:t,Total:d,LastPaymentDate:t,TotalPaid:d,Outstanding:d,Credit:d,TotalToApply:d".Split(','))
            {
            }

            public int Count
            {
                get { return Rows.Count; }
            }
        }

        public class InvoiceRow : ValidatedRow
        {
            internal InvoiceRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string InvoiceNumber
            {
                // The getters cast the cell directly, so a DBNull cell throws
                // InvalidCastException.
                get { return (string)this["InvoiceNumber"]; }
            }

            public decimal TotalToApply
            {
                get { return (decimal)this["TotalToApply"]; }
            }

            public DateTime LastPaymentDate
            {
                get { return (DateTime)this["LastPaymentDate"]; }
            }
        }
    }
}

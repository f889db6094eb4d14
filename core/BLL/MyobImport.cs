using System;
using System.Linq;
using MYOB.AccountRight.SDK.Contracts;
using VelriRen.MyobLiveIntegration.MYOBLive.Entities;

namespace VelriRen.MyobLiveIntegration.BLL
{
    /// <summary>Reads the payments received on MYOB sales invoices.</summary>
    public class MyobImport
    {
        private readonly Configuration _setting;

        public MyobImport(Configuration setting)
        {
            _setting = setting;
        }

        /// <summary>One invoice to write back to VelriRen, and how that went.</summary>
        public class InvoiceExportItem
        {
            public Invoice.InvoiceRow InvoiceRow { get; set; }
            public bool FailedExport { get; set; }
            public string ErrorMessage { get; set; }
            public Exception ExportException { get; set; }
        }

        /// <summary>
        /// The sales that received a payment or a credit from one date to another, with their totals up to the to-date.
        /// With InvoiceLookup on, only sales dated within the last LookupPeriod months are taken.
        /// </summary>
        public Invoice RetrieveInvoices(DateTime from, DateTime to, MyobCompanyFile companyFile, CompanyFile libraryFile)
        {
            var data = companyFile.Open(libraryFile).Data;
            var invoices = new Invoice();
            foreach (var sale in data.Sales)
            {
                if (_setting.InvoiceLookup && sale.Date < DateTime.Today.AddMonths(-(int)_setting.LookupPeriod))
                    continue;
                var payments = data.Payments.Where(p => p.SaleNumber == sale.Number && p.Date <= to.Date).ToList();
                if (!payments.Any(p => p.Date >= from.Date))
                    continue;
                decimal paid = payments.Where(p => !p.IsCredit).Sum(p => p.Amount);
                decimal credit = payments.Where(p => p.IsCredit).Sum(p => p.Amount);
                var row = invoices._Invoice.NewRow();
                row["Company"] = data.Customers.FirstOrDefault(c => c.DisplayID == sale.CardID)?.Name ?? sale.CardID;
                row["InvoiceNumber"] = sale.Number;
                row["Date"] = sale.Date;
                row["Total"] = sale.Total;
                row["LastPaymentDate"] = payments.Max(p => p.Date);
                row["TotalPaid"] = paid;
                row["Credit"] = credit;
                row["Outstanding"] = sale.Total - paid - credit;
                row["TotalToApply"] = paid + credit;
                invoices._Invoice.Rows.Add(row);
            }
            return invoices;
        }
    }
}

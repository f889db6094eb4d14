using System;
using System.Data;
using System.Linq;

namespace VelriRen.MyobLiveIntegration.BLL
{
    /// <summary>How VelriRen's values become MYOB's under a configuration: card IDs, item numbers, tax codes, jobs, numbers.</summary>
    internal static class MyobRules
    {
        public static string CustomerCardId(Configuration cfg, DataRow transaction)
        {
            return CardId(cfg, Convert.ToString(transaction["CompanyAccountNumber"]));
        }

        public static string SupplierCardId(Configuration cfg, DataRow transaction)
        {
            var column = transaction.Table.Columns.Contains("VendorTruncatedNumber") ? "VendorTruncatedNumber" : "VendorAccountNumber";
            return CardId(cfg, cfg.SupplierCardPrefix + Convert.ToString(transaction[column]));
        }

        private static string CardId(Configuration cfg, string id)
        {
            return cfg.IsTruncateCardId && id.Length > 15 ? id.Substring(0, 15) : id;
        }

        /// <summary>The MYOB item: the product ID, with its location when the configuration asks for it.</summary>
        public static string ItemNumber(Configuration cfg, DataRow line)
        {
            var location = Convert.ToString(line["Location"]);
            var item = Convert.ToString(line["ItemNumber"]);
            return cfg.IsUseLocation && location.Length > 0 ? item + "-" + location : item;
        }

        /// <summary>
        /// A line's tax code: taxable sale lines take the code when sold, taxable purchase lines the code when bought,
        /// untaxed lines (and every line of a NoTax document) the exempt code; the GST code where the chosen one is empty.
        /// </summary>
        public static string TaxCode(Configuration cfg, bool taxable, bool purchase, string taxOption)
        {
            string code = taxOption == "NoTax" || !taxable ? cfg.MYOBTaxExemptCode
                : purchase ? cfg.MYOBTaxCodeWhenBought : cfg.MYOBTaxCodeWhenSold;
            return string.IsNullOrEmpty(code) ? cfg.MYOBGSTTaxCode : code;
        }

        public static bool Taxable(DataRow line)
        {
            return line["Taxable"] is bool taxable && taxable;
        }

        /// <summary>The project name's part before the delimiter, formatted by the job number format.</summary>
        public static string Job(Configuration cfg, DataRow line)
        {
            var project = Convert.ToString(line["ProjectName"]);
            if (project.Length == 0)
                return null;
            int at = string.IsNullOrEmpty(cfg.ProjectNameDelimiter) ? -1 : project.IndexOf(cfg.ProjectNameDelimiter, StringComparison.Ordinal);
            var part = (at < 0 ? project : project.Substring(0, at)).Trim();
            return string.IsNullOrEmpty(cfg.JobNumberFormat) ? part : string.Format(cfg.JobNumberFormat, part);
        }

        public static string Number(string number, bool truncate)
        {
            return truncate && number.Length > 13 ? number.Substring(0, 13) : number;
        }

        /// <summary>The lines a document is made of: all but the sales tax lines (GL type ST), whose tax MYOB works out itself.</summary>
        public static DataRow[] ExportedLines(CW.ValidatedRow transaction)
        {
            return transaction.Details.Where(d => Convert.ToString(d["GLTypeID"]) != "ST").ToArray();
        }

        /// <summary>The transactions of a table, none when the kind was not retrieved.</summary>
        public static System.Collections.Generic.IEnumerable<CW.ValidatedRow> Rows(DataTable transactions)
        {
            return transactions == null ? Enumerable.Empty<CW.ValidatedRow>() : transactions.Rows.Cast<CW.ValidatedRow>();
        }
    }
}

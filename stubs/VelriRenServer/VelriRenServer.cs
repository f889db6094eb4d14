// Stand-in for VelriRen's web API, which can't be had here: an HttpListener server on 127.0.0.1 serving the
// unposted GL entries and invoices of one company from an XML data file (stubs/data/velriren.xml).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace VelriRenServer
{
    public class VelriRenServer : IDisposable
    {
        private static readonly Dictionary<string, string> KindOfElement = new Dictionary<string, string>
        {
            { "Transaction", "invoices" }, { "TransactionDetail", "invoices" },
            { "ExpenseTransaction", "expenses" }, { "ExpenseDetail", "expenses" },
            { "PurchaseTransaction", "inventory" }, { "PurchaseDetail", "inventory" },
        };

        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, HashSet<string>> _batches = new Dictionary<string, HashSet<string>>();
        private int _lastBatchId;

        public VelriRenServer(int port, string dataPath)
        {
            Data = XDocument.Load(dataPath).Root;
            _listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
        }

        /// <summary>The company's data as the server holds it now.</summary>
        public XElement Data { get; }

        public void Start()
        {
            _listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            _listener.Close();
        }

        public static void Main(string[] args)
        {
            int port = int.Parse(args[Array.IndexOf(args, "--port") + 1]);
            string data = args[Array.IndexOf(args, "--data") + 1];
            using (var server = new VelriRenServer(port, data))
            {
                server.Start();
                Console.WriteLine("VelriRen stand-in listening on 127.0.0.1:{0}", port);
                Thread.Sleep(Timeout.Infinite);
            }
        }

        private void Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                int status = 200;
                string answer;
                try
                {
                    string body;
                    using (var reader = new StreamReader(context.Request.InputStream))
                        body = reader.ReadToEnd();
                    lock (Data)
                        answer = Answer(context.Request, body, ref status);
                }
                catch (Exception ex)
                {
                    status = 400;
                    answer = ex.Message;
                }
                var bytes = Encoding.UTF8.GetBytes(answer);
                context.Response.StatusCode = status;
                context.Response.ContentType = status == 200 ? "text/xml; charset=utf-8" : "text/plain; charset=utf-8";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private string Answer(HttpListenerRequest request, string body, ref int status)
        {
            var path = request.Url.AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
            if (!SignedIn(path[0], request.Headers["Authorization"]))
            {
                status = 401;
                return "The company ID or the API credentials are not valid.";
            }
            var query = request.QueryString;
            if (request.HttpMethod == "GET" && path.Length == 3 && path[1] == "system" && path[2] == "info")
                return new XElement("Info", new XAttribute("CompanyID", (string)Data.Attribute("CompanyID"))).ToString();
            if (request.HttpMethod == "GET" && path.Length == 2 && path[1] == "glbatch")
                return UnpostedBatch(DateTime.Parse(query["thruDate"], CultureInfo.InvariantCulture)).ToString();
            if (request.HttpMethod == "POST" && path.Length == 4 && path[1] == "glbatch" && path[3] == "posted")
                return MarkPosted(path[2], query, body.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries), ref status);
            if (request.HttpMethod == "PUT" && path.Length == 4 && path[1] == "invoices" && path[3] == "payment")
            {
                var invoice = Data.Elements("Transaction").FirstOrDefault(t => (string)t.Attribute("DocumentNumber") == path[2]);
                if (invoice == null)
                {
                    status = 404;
                    return string.Format("Invoice {0} was not found.", path[2]);
                }
                invoice.SetAttributeValue("Paid", query["paid"]);
                invoice.SetAttributeValue("LastPaymentDate", query["lastPaymentDate"]);
                return new XElement("Invoice", invoice.Attribute("DocumentNumber"), invoice.Attribute("Paid")).ToString();
            }
            status = 404;
            return "No such resource: " + request.Url.AbsolutePath;
        }

        /// <summary>Version 2.5 signs in with the API keys, version 1.0 with the user name and password, each after the company ID.</summary>
        private bool SignedIn(string version, string authorization)
        {
            if (authorization == null || !authorization.StartsWith("Basic "))
                return false;
            var credentials = Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(6)));
            string expected = version == "v2.5"
                ? string.Format("{0}+{1}:{2}", Data.Attribute("CompanyID")?.Value, Data.Attribute("PublicKey")?.Value, Data.Attribute("PrivateKey")?.Value)
                : version == "v1.0"
                    ? string.Format("{0}+{1}:{2}", Data.Attribute("CompanyID")?.Value, Data.Attribute("UserName")?.Value, Data.Attribute("Password")?.Value)
                    : null;
            return credentials == expected;
        }

        private static bool Posted(XElement entry)
        {
            return (string)entry.Attribute("Posted") == "true";
        }

        /// <summary>The transactions dated up to thruDate that still have unposted lines, with those lines, as a new GL batch.</summary>
        private XElement UnpostedBatch(DateTime thruDate)
        {
            var batchId = (++_lastBatchId).ToString(CultureInfo.InvariantCulture);
            var entries = new HashSet<string>();
            var batch = new XElement("GLBatch", new XAttribute("GLBatchID", batchId));
            foreach (var parent in new[] { "Transaction", "ExpenseTransaction", "PurchaseTransaction" })
            {
                var detailName = parent == "Transaction" ? "TransactionDetail" : parent.Replace("Transaction", "Detail");
                foreach (var transaction in Data.Elements(parent))
                {
                    var date = (string)transaction.Attribute("DocumentDate") ?? (string)transaction.Attribute("PurchaseDate");
                    var id = (string)transaction.Attribute("GLEntryRecID");
                    var lines = Data.Elements(detailName).Where(d => (string)d.Attribute("ParentGLEntryRecID") == id && !Posted(d)).ToList();
                    if (lines.Count == 0 || DateTime.Parse(date, CultureInfo.InvariantCulture) > thruDate)
                        continue;
                    batch.Add(new XElement(transaction.Name, transaction.Attributes().Where(a => a.Name != "Posted")));
                    batch.Add(lines);
                    entries.Add(id);
                    entries.UnionWith(lines.Select(l => (string)l.Attribute("GLEntryRecID")));
                }
            }
            _batches[batchId] = entries;
            return batch;
        }

        /// <summary>Marks the given GL entries of the batch posted, those of the kinds the query includes.</summary>
        private string MarkPosted(string batchId, System.Collections.Specialized.NameValueCollection query, string[] glEntryRecIds, ref int status)
        {
            HashSet<string> entries;
            if (!_batches.TryGetValue(batchId, out entries))
            {
                status = 404;
                return string.Format("GL batch {0} was not found.", batchId);
            }
            int count = 0;
            foreach (var entry in Data.Elements().Where(e => KindOfElement.ContainsKey(e.Name.LocalName)))
            {
                var id = (string)entry.Attribute("GLEntryRecID");
                if (entries.Contains(id) && glEntryRecIds.Contains(id) && query[KindOfElement[entry.Name.LocalName]] == "True")
                {
                    entry.SetAttributeValue("Posted", "true");
                    count++;
                }
            }
            return new XElement("GLBatch", new XAttribute("GLBatchID", batchId), new XAttribute("Posted", count)).ToString();
        }
    }
}

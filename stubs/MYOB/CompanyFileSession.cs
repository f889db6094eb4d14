// Stand-in for the MYOB AccountRight SDK, which can't be had here: the library listing, sign-in to a company
// file, and the writes AccountRight accepts, refusing what it refuses.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using MYOB.AccountRight.SDK.Contracts;

namespace MYOB.AccountRight.SDK
{
    /// <summary>AccountRight refused a request; the message says why.</summary>
    public class ApiValidationException : Exception
    {
        public ApiValidationException(string message) : base(message)
        {
        }
    }

    /// <summary>Lists the company files of the library at a server address (the library folder is MYOB_LIBRARY).</summary>
    public class CompanyFileService
    {
        private readonly Uri _libraryUri;

        public CompanyFileService(Uri libraryUri)
        {
            _libraryUri = libraryUri;
        }

        public static string LibraryFolder
        {
            get { return Environment.GetEnvironmentVariable("MYOB_LIBRARY") ?? "myob-library"; }
        }

        public CompanyFile[] GetRange()
        {
            // Reads the XML files of a local folder; the SDK's service asks the AccountRight API
            // at the given address, which this stub uses only to build each file's Uri.
            return Directory.GetFiles(LibraryFolder, "*.xml").OrderBy(p => p).Select(path =>
            {
                var data = CompanyFileSession.Read(path);
                return new CompanyFile
                {
                    Id = data.Id, Name = data.Name, SerialNumber = data.SerialNumber, LibraryPath = Path.GetFileName(path),
                    Uri = new Uri(_libraryUri, "AccountRight/" + data.Id),
                };
            }).ToArray();
        }
    }

    /// <summary>The cloud sign-in's stand-in: it hands out fresh tokens for the library above.</summary>
    public class OAuthService
    {
        /// <summary>
        /// No request is made: the SDK sends the refresh token to MYOB's sign-in server, while this
        /// stub makes up a new access token every time, and a refresh token too when none is given.
        /// </summary>
        public OAuthTokens RenewTokens(OAuthTokens tokens)
        {
            return new OAuthTokens
            {
                AccessToken = Guid.NewGuid().ToString("N"), RefreshToken = tokens?.RefreshToken ?? Guid.NewGuid().ToString("N"),
                ExpiresIn = 1200, Scope = "CompanyFile", TokenType = "bearer", ReceivedTime = DateTime.Now,
            };
        }
    }

    /// <summary>A company file opened with a user name and password.</summary>
    public class CompanyFileSession
    {
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(CompanyFileData));
        private readonly string _path;

        public CompanyFileSession(CompanyFile file, string userName, string password)
        {
            _path = Path.Combine(CompanyFileService.LibraryFolder, file.LibraryPath);
            Data = Read(_path);
            if (!string.Equals(Data.UserName, userName, StringComparison.OrdinalIgnoreCase) || (Data.Password ?? "") != (password ?? ""))
                throw new ApiValidationException("Access denied: the user name or password is not valid for " + Data.Name + ".");
        }

        public CompanyFileData Data { get; }

        internal static CompanyFileData Read(string path)
        {
            using (var stream = File.OpenRead(path))
                return (CompanyFileData)Serializer.Deserialize(stream);
        }

        private void Write()
        {
            using (var stream = File.Create(_path))
                Serializer.Serialize(stream, Data);
        }

        /// <summary>Adds the card, or renames the card with its display ID.</summary>
        public void SaveCard(Card card, bool supplier)
        {
            if ((card.DisplayID ?? "").Length > 15)
                throw new ApiValidationException(string.Format("The card ID {0} is longer than 15 characters.", card.DisplayID));
            var cards = supplier ? Data.Suppliers : Data.Customers;
            var existing = cards.FirstOrDefault(c => c.DisplayID == card.DisplayID);
            if (existing == null)
                cards.Add(card);
            else
                existing.Name = card.Name;
            Write();
        }

        /// <summary>Adds the item, or renames the item with its number.</summary>
        public void SaveItem(Item item)
        {
            var existing = Data.Items.FirstOrDefault(i => i.Number == item.Number);
            if (existing == null)
                Data.Items.Add(item);
            else
                existing.Name = item.Name;
            Write();
        }

        /// <summary>Inserts a sale or a purchase; refuses what AccountRight refuses.</summary>
        public void Insert(Document document, bool purchase)
        {
            var documents = purchase ? Data.Purchases : Data.Sales;
            var cards = purchase ? Data.Suppliers : Data.Customers;
            var refusals = new List<string>();
            if ((document.Number ?? "").Length > 13)
                refusals.Add(string.Format("The number {0} is longer than 13 characters.", document.Number));
            if (documents.Any(d => d.Number == document.Number))
                refusals.Add(string.Format("The number {0} is already used.", document.Number));
            if (!cards.Any(c => c.DisplayID == document.CardID))
                refusals.Add(string.Format("The card {0} does not exist.", document.CardID));
            if (document.Freight != 0 && !Data.TaxCodes.Any(t => t.Code == document.FreightTaxCode))
                refusals.Add(string.Format("The tax code {0} does not exist.", document.FreightTaxCode));
            foreach (var line in document.Lines)
            {
                if (document.Layout == "Item" && !Data.Items.Any(i => i.Number == line.ItemNumber))
                    refusals.Add(string.Format("The item {0} does not exist.", line.ItemNumber));
                if (document.Layout != "Item" && !Data.Accounts.Any(a => a.DisplayID == line.AccountDisplayID))
                    refusals.Add(string.Format("The account {0} does not exist.", line.AccountDisplayID));
                if (!Data.TaxCodes.Any(t => t.Code == line.TaxCode))
                    refusals.Add(string.Format("The tax code {0} does not exist.", line.TaxCode));
                if ((line.Description ?? "").Length > 255)
                    refusals.Add("A line description is longer than 255 characters.");
            }
            if (refusals.Count > 0)
                throw new ApiValidationException(string.Join(Environment.NewLine, refusals));
            documents.Add(document);
            Write();
        }
    }
}

/*
 * Drives PrenosDataService.svc over HTTP through the shared "host" fixture. A PrimiTarife call is
 * expected to leave exactly one PrenosLog row for centre 07. That row is then read back both as a
 * feed and as a keyed entry. A new row is posted as an Atom entry and checked in the database. A
 * set the service does not grant is expected to give 404, and the operation service is expected to
 * still answer afterwards.
 */
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using Xunit;
using ZaltaRio.Prenos.Data;
using ZaltaRio.Servis;

namespace ZaltaRio.Tests
{
    [Collection("host")]
    public class DataServiceTests
    {
        private static readonly XNamespace A = "http://www.w3.org/2005/Atom", Dn = "http://schemas.microsoft.com/ado/2007/08/dataservices",
            Mn = "http://schemas.microsoft.com/ado/2007/08/dataservices/metadata";
        private readonly Host _host;
        public DataServiceTests(Host host) { _host = host; }

        [Fact]
        public void PrenosDataService_lists_gets_and_adds_PrenosLog_entries_and_refuses_other_sets()
        {
            _host.Clear("PrenosLog");
            _host.Prenos.PrimiTarife(new Transakcija { Centar = "07" });
            var web = new WebClient { BaseAddress = _host.Url + "PrenosDataService.svc/" };
            var feed = XDocument.Parse(web.DownloadString("PrenosLog"));
            var id = (string)feed.Descendants(Dn + "Id").Single();
            Assert.Equal("07", (string)feed.Descendants(Dn + "Centar").Single());
            // The key goes in bare, for example PrenosLog(42), which the handler parses by the key
            // property's type.
            Assert.Equal("07", (string)XDocument.Parse(web.DownloadString($"PrenosLog({id})")).Descendants(Dn + "Centar").Single());

            // Broj's m:type is not used on POST, because values are converted by the entity
            // property's own type.
            var entry = new XElement(A + "entry", new XElement(A + "content", new XElement(Mn + "properties",
                new XElement(Dn + "Centar", "09"), new XElement(Dn + "Broj", new XAttribute(Mn + "type", "Edm.Int32"), 5))));
            web.Headers[HttpRequestHeader.ContentType] = "application/atom+xml";
            web.UploadData("PrenosLog", Encoding.UTF8.GetBytes(entry.ToString()));
            using (var db = new Kasa2011Entities())
                Assert.Equal(5, db.PrenosLog.Single(l => l.Centar == "09").Broj);

            // WebClient throws on an error status, so the 404 is read from the exception's
            // response.
            var refused = Assert.Throws<WebException>(() => web.DownloadString("Artikli"));
            Assert.Equal(HttpStatusCode.NotFound, ((HttpWebResponse)refused.Response).StatusCode);
            Assert.True(_host.Prenos.Test(112233));
        }
    }
}

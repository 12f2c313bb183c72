using System;
using System.Linq;
using Xunit;
using ZaltaRio.Prenos.Data;
using ZaltaRio.Servis;

namespace ZaltaRio.Tests
{
    [Collection("host")]
    public class UploadTests
    {
        private readonly Host _host;
        public UploadTests(Host host) { _host = host; }

        [Fact]
        public void PosaljiKalkulaciju_stores_header_and_lines_under_the_next_number()
        {
            _host.Clear("KalkMp", "KalkMP0", "PrenosLog");
            _host.Add(new KalkMP0 { Broj = 40, Dokument = "STARA", Objekat = "01" });
            var kalk = new KalkMP0 { Broj = 5, Dokument = "K-01", Objekat = "01", Datum = DateTime.Today, KalkMp = { new KalkMp { Broj = 5, RedBroj = 1, Sifra = 3, Protokol = 9 } } };
            Assert.True(_host.Prenos.PosaljiKalkulaciju(Host.Payload(kalk, "K-01")));
            using (var db = new Kasa2011Entities())
            {
                var stored = db.KalkMP0.Include("KalkMp").Single(k => k.Dokument == "K-01");
                Assert.Equal(41, stored.Broj);
                Assert.Equal((byte?)4, stored.Prenet);
                Assert.Equal(0, Assert.Single(stored.KalkMp).Protokol);
                Assert.Equal("K-01", db.PrenosLog.Single().Dokument);
            }
        }
    }
}

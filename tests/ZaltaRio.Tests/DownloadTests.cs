using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using ZaltaRio.Prenos.Data;
using ZaltaRio.Servis;

namespace ZaltaRio.Tests
{
    [Collection("host")]
    public class DownloadTests
    {
        private readonly Host _host;
        public DownloadTests(Host host) { _host = host; }

        [Fact]
        public void Test_answers_true_only_for_112233()
        {
            Assert.True(_host.Prenos.Test(112233));
            Assert.False(_host.Prenos.Test(1));
        }

        [Fact]
        public void PrimiTarife_returns_every_rate()
        {
            _host.Clear("Tarife");
            _host.Add(new Tarife { Tarifa = "A", ZbirnaStopa = 20 }, new Tarife { Tarifa = "B", ZbirnaStopa = 10 });
            var t = _host.Prenos.PrimiTarife(new Transakcija { Centar = "01" });
            Assert.Equal(2, t.Broj);
            Assert.Equal(new[] { "A", "B" }, Host.Content<List<Tarife>>(t).Select(x => x.Tarifa).OrderBy(x => x));
        }

        [Fact]
        public void PrimiKalkulacije_returns_booked_receipts_of_the_store_with_lines()
        {
            _host.Clear("KalkMp", "KalkMP0");
            var d = new DateTime(2026, 3, 1);
            _host.Add(
                new KalkMP0 { Broj = 1, Dokument = "K1", Objekat = "01", Datum = d, Knjizeno = true, StatusD = 0, KalkMp = { new KalkMp { Broj = 1, RedBroj = 1, Sifra = 7 }, new KalkMp { Broj = 1, RedBroj = 2, Sifra = 8 } } },
                new KalkMP0 { Broj = 2, Dokument = "K2", Objekat = "01", Datum = d, Knjizeno = false, StatusD = 0 },
                new KalkMP0 { Broj = 3, Dokument = "K3", Objekat = "02", Datum = d, Knjizeno = true, StatusD = 0 },
                new KalkMP0 { Broj = 4, Dokument = "K4", Objekat = "01", Datum = d.AddDays(-1), Knjizeno = true, StatusD = 0 });
            var list = _host.Prenos.PrimiKalkulacije(new Transakcija { Centar = "01", Datum = d });
            var k = Host.Content<KalkMP0>(Assert.Single(list));
            Assert.Equal("K1", k.Dokument);
            Assert.Equal(new int?[] { 7, 8 }, k.KalkMp.Select(s => s.Sifra).OrderBy(s => s));
        }
    }
}

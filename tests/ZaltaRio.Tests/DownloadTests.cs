/*
 * xUnit tests that run the Prenos service's download operations against the shared "host"
 * fixture's database. Each test clears the tables it uses with Host.Clear and seeds rows with
 * Host.Add. It then calls an operation with a request built by Zahtev and reads the reply's
 * content back with Host.Content. The seeds are chosen so that each row is kept or left out for
 * one reason: booked or not, store, date, StatusD, price list or Sadrzaj. Because the database is
 * shared, each test clears its own tables first, and the one that renames tables puts them back in
 * a finally block.
 */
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
        /// <summary>
        /// Fixed request date; seeded dates are set relative to it, so date filters give the same
        /// results on any day.
        /// </summary>
        private static readonly DateTime D = new DateTime(2026, 3, 10);
        private readonly Host _host;
        public DownloadTests(Host host) { _host = host; }

        /// <summary>
        /// A request from store 01 on D. Sadrzaj picks the data set, Dokument names the price list,
        /// StatusD is the status filter and Broj is the document number for the single-document
        /// operations.
        /// </summary>
        private Transakcija Zahtev(string sadrzaj = null, string dokument = null, byte statusD = 0, int broj = 0) =>
            new Transakcija { Centar = "01", Datum = D, Sadrzaj = sadrzaj, Dokument = dokument, StatusD = statusD, Broj = broj, RadnaStanica = "T1" };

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
            var t = _host.Prenos.PrimiTarife(Zahtev());
            // The reply's Broj carries the row count, here 2.
            Assert.Equal(2, t.Broj);
            Assert.Equal(new[] { "A", "B" }, Host.Content<List<Tarife>>(t).Select(x => x.Tarifa).OrderBy(x => x));
        }

        [Fact]
        public void PrimiKalkulacije_returns_booked_receipts_of_the_store_with_lines()
        {
            _host.Clear("KalkMp", "KalkMP0");
            // Only K1 should pass: K2 is not booked, K3 belongs to store 02 and K4 is dated a day
            // before the request.
            _host.Add(
                new KalkMP0 { Broj = 1, Dokument = "K1", Objekat = "01", Datum = D, Knjizeno = true, StatusD = 0, KalkMp = { new KalkMp { Broj = 1, RedBroj = 1, Sifra = 7 }, new KalkMp { Broj = 1, RedBroj = 2, Sifra = 8 } } },
                new KalkMP0 { Broj = 2, Dokument = "K2", Objekat = "01", Datum = D, Knjizeno = false, StatusD = 0 },
                new KalkMP0 { Broj = 3, Dokument = "K3", Objekat = "02", Datum = D, Knjizeno = true, StatusD = 0 },
                new KalkMP0 { Broj = 4, Dokument = "K4", Objekat = "01", Datum = D.AddDays(-1), Knjizeno = true, StatusD = 0 });
            var k = Host.Content<KalkMP0>(Assert.Single(_host.Prenos.PrimiKalkulacije(Zahtev())));
            Assert.Equal("K1", k.Dokument);
            Assert.Equal(new int?[] { 7, 8 }, k.KalkMp.Select(s => s.Sifra).OrderBy(s => s));
        }

        [Fact]
        public void StatusD_0_asks_for_receipts_at_0_or_7_and_any_other_for_all()
        {
            _host.Clear("KalkMp", "KalkMP0");
            // Broj is 10 plus the status, so S7 is number 17 and S8 is number 18.
            foreach (byte s in new byte[] { 0, 1, 7, 8 })
                _host.Add(new KalkMP0 { Broj = 10 + s, Dokument = "S" + s, Objekat = "01", Datum = D, Knjizeno = true, StatusD = s });
            // With StatusD 0 only rows at 0 or 7 come back; with 1, all four do. Number 18, at
            // status 8, gives null and the "Nema Kalkulacije" note in the daily log.
            Assert.Equal(new[] { "S0", "S7" }, _host.Prenos.PrimiKalkulacije(Zahtev()).Select(t => t.Dokument).OrderBy(x => x));
            Assert.Equal(4, _host.Prenos.PrimiKalkulacije(Zahtev(statusD: 1)).Count);
            Assert.Equal("S7", Assert.Single(_host.Prenos.PrimiKalkulaciju1(Zahtev(broj: 17))).Dokument);
            Assert.Null(_host.Prenos.PrimiKalkulaciju1(Zahtev(broj: 18)));
            Assert.Contains("Nema Kalkulacije", _host.DailyLog);
        }

        [Fact]
        public void A_receipt_over_one_packet_comes_from_PrimiKalkulaciju1_in_packets_that_join_into_it()
        {
            _host.Clear("KalkMp", "KalkMP0");
            var kalk = new KalkMP0 { Broj = 1, Dokument = "VELIKA", Objekat = "01", Datum = D, Knjizeno = true, StatusD = 0 };
            // 2500 lines with random GUID names make the content too large for one packet.
            for (int i = 1; i <= 2500; i++)
                kalk.KalkMp.Add(new KalkMp { Broj = 1, RedBroj = i, Sifra = i, Naziv = Guid.NewGuid().ToString() });
            _host.Add(kalk);

            // The list answer sends -1 in SadrzajBinPaketSize for this receipt, so its content is
            // fetched with PrimiKalkulaciju1.
            Assert.Equal(-1, Assert.Single(_host.Prenos.PrimiKalkulacije(Zahtev())).SadrzajBinPaketSize);
            var paketi = _host.Prenos.PrimiKalkulaciju1(Zahtev(broj: 1));
            Assert.True(paketi.Count > 1);
            Assert.Equal(Enumerable.Range(1, paketi.Count), paketi.Select(p => p.Id));
            // Keeps only the packets flagged as sent and maps each to whether it is the last; the
            // result { true } means exactly one packet is flagged, and it is the last one.
            Assert.Equal(new[] { true }, paketi.Where(p => p.SadrzajBinPaketPoslat).Select(p => p == paketi.Last()));
            var whole = new Transakcija { SadrzajBin = paketi.SelectMany(p => p.SadrzajBin).ToArray() };
            // Each packet carries the total size, so the joined bytes must add up to the first
            // packet's size.
            Assert.Equal(paketi[0].SadrzajBinPaketSize, whole.SadrzajBin.Length);
            Assert.Equal(2500, Host.Content<KalkMP0>(whole).KalkMp.Count);
        }

        [Fact]
        public void PrimiNivelacije_and_PrimiNivelaciju1_return_booked_price_changes_at_status_0()
        {
            _host.Clear("NivelMP", "NivelMP0");
            // Only N1 should pass: N2 is at status 7, which receipts accept but price changes do
            // not, and N3 is not booked. N3's number therefore gives null.
            _host.Add(
                new NivelMP0 { Broj = 1, Dokument = "N1", Objekat = "01", Datum = D, Knjizeno = true, StatusD = 0, NivelMP = { new NivelMP { Broj = 1, RedBroj = 1, Sifra = 4 } } },
                new NivelMP0 { Broj = 2, Dokument = "N2", Objekat = "01", Datum = D, Knjizeno = true, StatusD = 7 },
                new NivelMP0 { Broj = 3, Dokument = "N3", Objekat = "01", Datum = D, Knjizeno = false, StatusD = 0 });
            var n = Host.Content<NivelMP0>(Assert.Single(_host.Prenos.PrimiNivelacije(Zahtev())));
            Assert.Equal(4, Assert.Single(n.NivelMP).Sifra);
            Assert.Equal("N1", Assert.Single(_host.Prenos.PrimiNivelaciju1(Zahtev(broj: 1))).Dokument);
            Assert.Null(_host.Prenos.PrimiNivelaciju1(Zahtev(broj: 3)));
        }

        [Fact]
        public void PrimiNivelaciju1_and_PrimiPopis1_answer_null_when_the_data_layer_fails()
        {
            // Without their lines tables the queries fail inside Dokumenti.
            void Preimenuj(string iz, string u)
            {
                using (var db = new Kasa2011Entities())
                    foreach (var t in new[] { "NivelMP", "Popis" })
                        db.Database.ExecuteSqlCommand($"ALTER TABLE {t}{iz} RENAME TO {t}{u}");
            }
            // Renaming both lines tables makes the queries fail; the finally block restores the
            // names so later tests that share the database still find them.
            Preimenuj("", "_x");
            try
            {
                Assert.Null(_host.Prenos.PrimiNivelaciju1(Zahtev(broj: 1)));
                Assert.Null(_host.Prenos.PrimiPopis1(Zahtev(broj: 1)));
            }
            finally
            {
                Preimenuj("_x", "");
            }
        }

        [Fact]
        public void PrimiPopis_returns_booked_counts_of_that_day_and_PrimiPopis1_any_count()
        {
            _host.Clear("Popis", "Popis0");
            // P2 is dated a day after the request and P3 is not booked, so the list holds only P1.
            // Asking for number 3 still returns P3, because the single-count call does not require
            // booking.
            _host.Add(
                new Popis0 { Broj = 1, Dokument = "P1", Objekat = "01", Datum = D, Knjizeno = true, StatusD = 0, Popis1 = { new Popis { Broj = 1, RedBroj = 1, Sifra = 3 } } },
                new Popis0 { Broj = 2, Dokument = "P2", Objekat = "01", Datum = D.AddDays(1), Knjizeno = true, StatusD = 0 },
                new Popis0 { Broj = 3, Dokument = "P3", Objekat = "01", Datum = D, Knjizeno = false, StatusD = 0 });
            var p = Host.Content<Popis0>(Assert.Single(_host.Prenos.PrimiPopis(Zahtev())));
            Assert.Equal(3, Assert.Single(p.Popis1).Sifra);
            Assert.Equal("P3", Assert.Single(_host.Prenos.PrimiPopis1(Zahtev(broj: 3))).Dokument);
        }

        /// <summary>
        /// Seeds articles 1 to 6. Article 6 has no barcode and Status 0. Codes 1, 3 and 4 appear on
        /// a store-01 receipt, count and price change, and code 2 only on a store-02 receipt. Codes
        /// 5 and 6 have stock rows, and 5 and 1 have log entries from three days back. The price
        /// lists are MP (1, 3, 4, and 5 at -2) and VP (2, 5, 6).
        /// </summary>
        private void Artikli()
        {
            _host.Clear("Artikli", "KalkMp", "KalkMP0", "Popis", "Popis0", "NivelMP", "NivelMP0", "Stanje", "ArtikliLog", "Cenovnik", "CenovnikLog");
            for (int s = 1; s <= 6; s++)
                _host.Add(new Artikli { Sifra = s, NazivArtikla = "Art" + s, Barkod = s < 6 ? "86000" + s : null, Status = (byte)(s == 6 ? 0 : 1) });
            _host.Add(
                new KalkMP0 { Broj = 1, Objekat = "01", Datum = D, KalkMp = { new KalkMp { Broj = 1, RedBroj = 1, Sifra = 1 } } },
                new KalkMP0 { Broj = 2, Objekat = "02", Datum = D, KalkMp = { new KalkMp { Broj = 2, RedBroj = 1, Sifra = 2 } } },
                new Popis0 { Broj = 1, Objekat = "01", Datum = D, Popis1 = { new Popis { Broj = 1, RedBroj = 1, Sifra = 3 } } },
                new NivelMP0 { Broj = 1, Objekat = "01", Datum = D, NivelMP = { new NivelMP { Broj = 1, RedBroj = 1, Sifra = 4 } } },
                new Stanje { Objekat = "01", Sifra = 5 }, new Stanje { Objekat = "01", Sifra = 6 },
                new ArtikliLog { Sifra = 5, Datum = D.AddDays(-3) }, new ArtikliLog { Sifra = 1, Datum = D.AddDays(-3) },
                new Cenovnik { CenovnikId = "MP", Sifra = 1, Cena = 10 }, new Cenovnik { CenovnikId = "MP", Sifra = 3, Cena = 30 },
                new Cenovnik { CenovnikId = "MP", Sifra = 4, Cena = 40 }, new Cenovnik { CenovnikId = "MP", Sifra = 5, Cena = -2 },
                new Cenovnik { CenovnikId = "VP", Sifra = 2, Cena = 8 }, new Cenovnik { CenovnikId = "VP", Sifra = 6, Cena = 6 },
                new Cenovnik { CenovnikId = "VP", Sifra = 5, Cena = 5 },
                new CenovnikLog { CenovnikId = "VP", Sifra = 2, Datum = D.AddDays(-20) }, new CenovnikLog { CenovnikId = "MP", Sifra = 5, Datum = D.AddDays(-20) });
        }

        [Theory]
        [InlineData("KalkMP0Art", "1")]
        [InlineData("PopisArt", "3")]
        [InlineData("NivelMP0Art", "4")]
        [InlineData("NoviArt", "5")]
        [InlineData("Svi", "5")]
        public void PrimiArtikle_picks_articles_by_Sadrzaj(string sadrzaj, string sifre)
        {
            Artikli();
            var t = Assert.Single(_host.Prenos.PrimiArtikle(Zahtev(sadrzaj)));
            Assert.Equal(sifre, string.Join(",", Host.Content<List<ArtikliPrenos>>(t).Select(a => a.Sifra).OrderBy(s => s)));
        }

        [Theory]
        [InlineData("KalkMP0Art", "MP1=10")]
        [InlineData("PopisArt", "MP3=30")]
        [InlineData("NivelMP0Art", "MP4=40")]
        [InlineData("NoviArt", "MP5=0")]
        [InlineData("Svi", "MP1=10,MP3=30,MP4=40,MP5=0")]
        public void PrimiCenovnik_picks_prices_by_Sadrzaj(string sadrzaj, string cene)
        {
            Artikli();
            // Dokument "MP" limits the reply to that list, so VP rows never appear. Article 5's
            // stored -2 is expected to come back as 0.
            var t = Assert.Single(_host.Prenos.PrimiCenovnik(Zahtev(sadrzaj, "MP")));
            Assert.Equal(cene, string.Join(",", Host.Content<List<CenovnikPrenos>>(t).Select(c => $"{c.CenovnikId}{c.Sifra}={c.Cena:0}").OrderBy(s => s)));
        }

        [Fact]
        public void VidiCenu_returns_the_price_of_one_article_on_a_list()
        {
            Artikli();
            CenovnikPrenos Cena(int sifra) => _host.Prenos.VidiCenu(new CenovnikPrenos { CenovnikId = "MP", Sifra = sifra });
            Assert.Equal((10m, 30m), (Cena(1).Cena, Cena(3).Cena));
            // Article 2 has a price only on VP, so asking on MP gives null.
            Assert.Null(Cena(2));
        }

        [Fact]
        public void An_unknown_Sadrzaj_sends_nothing_and_the_reply_is_logged_without_content()
        {
            _host.Clear("PrenosLog");
            // For an unknown Sadrzaj each operation still sends one reply, with Broj 0 and no
            // content.
            var t = Assert.Single(_host.Prenos.PrimiArtikle(Zahtev("Nesto")));
            Assert.Equal(0, t.Broj);
            Assert.Null(t.SadrzajBin);
            Assert.Null(Assert.Single(_host.Prenos.PrimiCenovnik(Zahtev("Nesto", "MP"))).SadrzajBin);
            Assert.Null(Assert.Single(_host.Prenos.PrimiArt3X(Zahtev("Nesto"))).SadrzajBin);
            using (var db = new Kasa2011Entities())
                Assert.Equal(new[] { "Nesto" }, db.PrenosLog.Where(l => l.SadrzajBin == null).Select(l => l.Sadrzaj).Distinct());
        }

        [Fact]
        public void PrimiArt3X_sends_rows_logged_in_15_days_or_all()
        {
            _host.Clear("Art3x", "Art3xLog");
            _host.Add(new Art3x { ID = "A" }, new Art3x { ID = "B" }, new Art3x { ID = "C" },
                new Art3xLog { id = "A", Datum = D.AddDays(-3) }, new Art3xLog { id = "C", Datum = D.AddDays(-20) });
            // A was logged three days back and C twenty days back, outside the 15-day window; B
            // was never logged. So "Art3xNovi" gives A alone, while "Svi" gives all three.
            Assert.Equal("A", string.Join(",", Host.Content<List<Art3x>>(_host.Prenos.PrimiArt3X(Zahtev("Art3xNovi"))[0]).Select(a => a.ID)));
            Assert.Equal(3, _host.Prenos.PrimiArt3X(Zahtev("Svi"))[0].Broj);
        }

        [Fact]
        public void PrimiPartnere_sends_partners_with_Bonitet_or_on_a_receipt()
        {
            _host.Clear("Partneri", "KalkMp", "KalkMP0");
            _host.Add(new Partneri { Partner = "P1", Bonitet = 1 }, new Partneri { Partner = "P2", Bonitet = 0 }, new Partneri { Partner = "P3", Bonitet = 0 },
                new KalkMP0 { Broj = 1, Partner = "P2" });
            var t = Assert.Single(_host.Prenos.PrimiPartnere(Zahtev()));
            // P2 qualifies only through its receipt; P3 has neither Bonitet nor a receipt.
            Assert.Equal(new[] { "P1", "P2" }, Host.Content<List<Partneri>>(t).Select(p => p.Partner).OrderBy(p => p));
        }

        [Fact]
        public void PrimiKategorije_sends_every_category()
        {
            _host.Clear("Kategorije");
            _host.Add(new Kategorije { Nivo = 1, Kategorija = 1, Ime = "Hrana" }, new Kategorije { Nivo = 2, Kategorija = 1, Ime = "Pice" });
            var t = _host.Prenos.PrimiKategorije(Zahtev());
            Assert.Equal(new[] { "Hrana", "Pice" }, Host.Content<List<Kategorije>>(t).Select(k => k.Ime).OrderBy(k => k));
        }

        [Fact]
        public void Article_look_ups_by_code_and_barcode_and_all_barcodes()
        {
            Artikli();
            Assert.Equal("Art2", _host.Prenos.ArtikliInfo(2).NazivArtikla);
            // An unknown code gives null from ArtikliInfo, but ArtikalBarkodInfo still returns an
            // object, with a null Barkod.
            Assert.Null(_host.Prenos.ArtikliInfo(99));
            Assert.Equal(3, _host.Prenos.ArtikliInfoBarkod("860003").Sifra);
            Assert.Null(_host.Prenos.ArtikliInfoBarkod("1"));
            Assert.Equal("860004", _host.Prenos.ArtikalBarkodInfo(4).Barkod);
            Assert.Null(_host.Prenos.ArtikalBarkodInfo(99).Barkod);
            var t = _host.Prenos.Barkodovi(Zahtev());
            // Articles 1 to 5 carry barcodes 860001 to 860005 and article 6 has none, hence 5.
            Assert.Equal(5, Host.Content<List<ArtikalBarkod>>(t).Count);
        }
    }
}

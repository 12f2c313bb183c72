/*
 * Sends each kind of store document through the SOAP channel, built the way Host.Payload builds
 * it, and checks what lands in the shared database. The checks cover the number the server
 * assigns, the StatusD and Prenet flags, the line values it rewrites, and whether a repeated send
 * is ignored with true or refused with false. The level-change test also checks the packet cache
 * file in App_Data, and the sale test checks the error file. Each test clears its tables first
 * because the database is shared with the other test classes in the collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using ZaltaRio.Prenos.Data;
using ZaltaRio.Servis;
using ZaltaRio.Servis.Dto;

namespace ZaltaRio.Tests
{
    [Collection("host")]
    public class UploadTests
    {
        private readonly Host _host;
        public UploadTests(Host host) { _host = host; }

        [Fact]
        public void PosaljiKalkulaciju_stores_header_and_lines_under_the_next_number_once()
        {
            _host.Clear("KalkMp", "KalkMP0", "PrenosLog");
            // The existing row with Broj 40 makes the next number 41; the Broj 5 in the payload is
            // not kept.
            _host.Add(new KalkMP0 { Broj = 40, Dokument = "STARA", Objekat = "01" });
            var kalk = new KalkMP0 { Broj = 5, Dokument = "K-01", Objekat = "01", Datum = DateTime.Today, KalkMp = { new KalkMp { Broj = 5, RedBroj = 1, Sifra = 3, Protokol = 9 } } };
            Assert.True(_host.Prenos.PosaljiKalkulaciju(Host.Payload(kalk, "K-01")));
            // The identical resend still returns true. The Single query below proves it added no
            // second row.
            Assert.True(_host.Prenos.PosaljiKalkulaciju(Host.Payload(kalk, "K-01")));
            using (var db = new Kasa2011Entities())
            {
                var stored = db.KalkMP0.Include("KalkMp").Single(k => k.Dokument == "K-01");
                Assert.Equal(41, stored.Broj);
                Assert.Equal((byte?)4, stored.Prenet);
                // Protokol is sent as 9 and expected to be stored as 0.
                Assert.Equal(0, Assert.Single(stored.KalkMp).Protokol);
                // The upload log keeps the zipped bytes of the document.
                Assert.NotNull(db.PrenosLog.First(l => l.Dokument == "K-01").SadrzajBin);
            }
        }

        [Fact]
        public void PosaljiPopis_stores_a_count_with_amounts_recomputed_and_ignores_a_resend()
        {
            _host.Clear("Popis", "Popis0");
            // With the table empty, Broj 9 becomes 1. Kolicina 3 at Cena 1.335 gives 4.005, which
            // the test expects stored as Iznos 4.00, and KKolicina 5 is expected back as 0.
            var popis = new Popis0 { Broj = 9, Dokument = "POP-1", Objekat = "01", Datum = DateTime.Today, Popis1 = { new Popis { Broj = 9, RedBroj = 1, Sifra = 1, Kolicina = 3, Cena = 1.335m, KKolicina = 5 } } };
            Assert.True(_host.Prenos.PosaljiPopis(Host.Payload(popis, "POP-1")));
            // The resend returns true, and Single below shows it was ignored.
            Assert.True(_host.Prenos.PosaljiPopis(Host.Payload(popis, "POP-1")));
            using (var db = new Kasa2011Entities())
            {
                var stored = db.Popis0.Include("Popis1").Single();
                Assert.Equal((1, (byte?)1, (byte?)5), (stored.Broj, stored.StatusD, stored.Prenet));
                var line = Assert.Single(stored.Popis1);
                Assert.Equal((4.00m, 0m), (line.Iznos, line.KKolicina));
            }
        }

        [Fact]
        public void PosaljiNivelaciju_in_packets_is_cached_then_stored_and_a_duplicate_is_refused()
        {
            _host.Clear("NivelMP", "NivelMP0");
            // The existing Broj 7 makes the new document's number 8.
            _host.Add(new NivelMP0 { Broj = 7, Dokument = "STARA", Objekat = "01" });
            var nivel = new NivelMP0 { Dokument = "NIV-1", Objekat = "01", Datum = DateTime.Today };
            // 2500 lines, each with a random Guid as Tarifa, make the zipped content large enough
            // for PretvoriUListu to split. The next assertion checks that it did.
            for (int i = 1; i <= 2500; i++)
                nivel.NivelMP.Add(new NivelMP { RedBroj = i, Sifra = i, Tarifa = Guid.NewGuid().ToString() });
            var paketi = Helper.PretvoriUListu(Host.Payload(nivel, "NIV-1"));
            Assert.True(paketi.Count > 1);
            // Every packet but the last is accepted yet only cached: exactly one tran*.log file
            // exists, and the table still holds only the seeded row.
            foreach (var p in paketi.Take(paketi.Count - 1))
                Assert.True(_host.Prenos.PosaljiNivelaciju(p));
            var cache = Directory.GetFiles(Path.Combine(_host.WebRoot, "App_Data"), "tran*.log");
            Assert.Single(cache);
            using (var db = new Kasa2011Entities())
                Assert.Equal(1, db.NivelMP0.Count());

            // The last packet completes the document. The cache file is removed and the document
            // is stored with all 2500 lines.
            Assert.True(_host.Prenos.PosaljiNivelaciju(paketi.Last()));
            Assert.False(File.Exists(cache[0]));
            using (var db = new Kasa2011Entities())
            {
                var stored = db.NivelMP0.Include("NivelMP").Single(n => n.Dokument == "NIV-1");
                Assert.Equal((8, (byte?)1, (byte?)5, 2500), (stored.Broj, stored.StatusD, stored.Prenet, stored.NivelMP.Count));
            }
            // The whole document resent in one piece is refused as a duplicate of the stored
            // NIV-1.
            Assert.False(_host.Prenos.PosaljiNivelaciju(Host.Payload(nivel, "NIV-1")));
        }

        [Fact]
        public void PosaljiProdaju_stores_a_sale_once_and_refuses_a_missing_or_unreadable_content()
        {
            _host.Clear("Izlaz", "Izlaz0");
            // The line is sent with Knjizeno true and is expected back as false.
            var izlaz = new Izlaz0 { Dokument = "R-1", Objekat = "01", Izlaz = { new Izlaz { RedBroj = 1, Sifra = 5, Knjizeno = true } } };
            Assert.True(_host.Prenos.PosaljiProdaju(Host.Payload(izlaz, "R-1")));
            Assert.True(_host.Prenos.PosaljiProdaju(Host.Payload(izlaz, "R-1")));
            using (var db = new Kasa2011Entities())
            {
                var stored = db.Izlaz0.Include("Izlaz").Single();
                Assert.Equal((1, (byte?)1, (byte?)5, (bool?)false), (stored.Broj, stored.StatusD, stored.Prenet, Assert.Single(stored.Izlaz).Knjizeno));
            }
            // No content at all, then three bytes that are not a valid zip: both return false, and
            // the failure is written to Greske.txt.
            Assert.False(_host.Prenos.PosaljiProdaju(new Transakcija { Centar = "01" }));
            Assert.False(_host.Prenos.PosaljiProdaju(new Transakcija { Centar = "01", SadrzajBin = new byte[] { 1, 2, 3 } }));
            Assert.NotEqual("", _host.AppData("Greske.txt"));
        }

        [Fact]
        public void PosaljiKasaFP_stores_a_fiscal_receipt_as_sent_and_refuses_its_number_again()
        {
            _host.Clear("KasaFPSt", "KasaFP");
            var fp = new KasaFP { Broj = 12, Dokument = "FP-12", Objekat = "01", KasaFPSt = { new KasaFPSt { Broj = 12, RedBroj = 1, Sifra = 4 } } };
            var t = Host.Payload(fp, "FP-12");
            // The number also goes on the transaction. The second send with the same number
            // returns false, and only the first row remains, marked Poslato.
            t.Broj = 12;
            Assert.True(_host.Prenos.PosaljiKasaFP(t));
            Assert.False(_host.Prenos.PosaljiKasaFP(t));
            using (var db = new Kasa2011Entities())
                Assert.Equal((bool?)true, db.KasaFP.Single().Poslato);
        }

        [Fact]
        public void PosaljiZakljucenja_skips_a_closure_already_there_for_the_same_day()
        {
            _host.Clear("Zakljucenja");
            var dan = new DateTime(2026, 5, 4);
            // Closure 3 of till K1 already exists at 08:00. The incoming closure 3 at 20:00 the
            // same day is skipped and closure 4 is added, so totals 1 and 3 remain and 2 never
            // appears.
            _host.Add(new Zakljucenja { Objekat = "01", Kasa = "K1", Zakljucenje = 3, Datum = dan.AddHours(8), Total = 1 });
            var lista = new List<Zakljucenja>
            {
                new Zakljucenja { Objekat = "01", Kasa = "K1", Zakljucenje = 3, Datum = dan.AddHours(20), Total = 2 },
                new Zakljucenja { Objekat = "01", Kasa = "K1", Zakljucenje = 4, Datum = dan.AddHours(20), Total = 3 },
            };
            Assert.True(_host.Prenos.PosaljiZakljucenja(Host.Payload(lista)));
            using (var db = new Kasa2011Entities())
                Assert.Equal(new decimal?[] { 1, 3 }, db.Zakljucenja.OrderBy(z => z.Total).Select(z => z.Total));
        }

        [Fact]
        public void PosaljiPopis0_adds_a_count_then_replaces_or_appends_its_lines_and_refuses_a_booked_one_of_its_object()
        {
            _host.Clear("Popis", "Popis0");
            PopisDto Line(int r) => new PopisDto { RedBroj = r, Sifra = r, Kolicina = 1 };
            var dto = new Popis0Dto { Dokument = "P0-1", Objekat = "01", Stavke = { Line(1), Line(2) } };
            Assert.True(_host.Prenos.PosaljiPopis0(new Transakcija { Centar = "01" }, dto));
            dto.Stavke = new List<PopisDto> { Line(3) };
            // Popis0Novi replaces the lines, leaving only 3. Popis0 then appends 4, which gives
            // the final "3,4".
            Assert.True(_host.Prenos.PosaljiPopis0(new Transakcija { Centar = "01", Sadrzaj = "Popis0Novi" }, dto));
            dto.Stavke = new List<PopisDto> { Line(4) };
            Assert.True(_host.Prenos.PosaljiPopis0(new Transakcija { Centar = "01", Sadrzaj = "Popis0" }, dto));
            // A booked count named KNJIZEN in store 01 makes a new send under that name and store
            // refused.
            _host.Add(new Popis0 { Broj = 20, Dokument = "KNJIZEN", Objekat = "01", Knjizeno = true });
            Assert.False(_host.Prenos.PosaljiPopis0(new Transakcija { Centar = "01" }, new Popis0Dto { Dokument = "KNJIZEN", Objekat = "01", Stavke = { Line(1) } }));
            // The same name in store 02 is accepted. It gets Broj 21, one past the highest
            // existing 20, with Knjizeno false and its one line.
            Assert.True(_host.Prenos.PosaljiPopis0(new Transakcija { Centar = "02" }, new Popis0Dto { Dokument = "KNJIZEN", Objekat = "02", Stavke = { Line(1) } }));
            using (var db = new Kasa2011Entities())
            {
                var stored = db.Popis0.Include("Popis1").Single(p => p.Dokument == "P0-1");
                Assert.Equal((1, "3,4"), (stored.Broj, string.Join(",", stored.Popis1.Select(p => p.RedBroj).OrderBy(r => r))));
                var drugi = db.Popis0.Include("Popis1").Single(p => p.Objekat == "02");
                Assert.Equal((21, false, 1), (drugi.Broj, drugi.Knjizeno, drugi.Popis1.Count));
            }
        }
    }
}

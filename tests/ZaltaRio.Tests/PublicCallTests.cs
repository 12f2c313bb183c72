/*
 * Checks the acknowledgement calls that mark documents as delivered, then the Dokumenti and
 * WhereIn helpers a caller runs in its own process against the shared database. Each test clears
 * its tables, seeds rows with Host.Add, calls either the SOAP channel or a local Dokumenti object,
 * and reads the outcome back through a fresh entity context.
 */
using System;
using System.Data.Entity.Infrastructure;
using System.IO;
using System.Linq;
using Xunit;
using ZaltaRio.Prenos.Data;
using ZaltaRio.Servis;

namespace ZaltaRio.Tests
{
    /// <summary>
    /// Acknowledgements over SOAP, and the public calls a caller makes in its own process.
    /// </summary>
    [Collection("host")]
    public class PublicCallTests
    {
        /// <summary>
        /// A fixed date, so the seeded Datum and the date queried by PrimiKalkulacijePrenosList
        /// match.
        /// </summary>
        private static readonly DateTime D = new DateTime(2026, 4, 1);
        private readonly Host _host;
        public PublicCallTests(Host host) { _host = host; }

        /// <summary>
        /// An acknowledgement that identifies a document only by store code and document name.
        /// </summary>
        private static Transakcija Dok(string dokument) => new Transakcija { Centar = "01", Dokument = dokument };

        [Fact]
        public void Set_calls_mark_a_document_delivered_and_a_receipt_at_7_moves_to_8()
        {
            _host.Clear("KalkMP0", "NivelMP0", "Popis0", "Izlaz0");
            // K7 starts at StatusD 7 and K0 at 0, so the one call covers both status paths.
            _host.Add(new KalkMP0 { Broj = 1, Dokument = "K7", Objekat = "01", StatusD = 7 }, new KalkMP0 { Broj = 2, Dokument = "K0", Objekat = "01", StatusD = 0 },
                new NivelMP0 { Broj = 1, Dokument = "N", Objekat = "01" }, new Popis0 { Broj = 1, Dokument = "P", Objekat = "01" },
                new Izlaz0 { Broj = 1, Dokument = "I", Objekat = "01" });
            Assert.True(_host.Prenos.SetKalkulacija(Dok("K7")));
            Assert.True(_host.Prenos.SetKalkulacija(Dok("K0")));
            Assert.True(_host.Prenos.SetNivelacija(Dok("N")));
            Assert.True(_host.Prenos.SetPopis(Dok("P")));
            Assert.True(_host.Prenos.SetIzlaz(Dok("I")));
            // An unknown name and a known name under another store code both return false, so
            // matching uses Centar as well as Dokument.
            Assert.False(_host.Prenos.SetKalkulacija(Dok("NEMA")));
            Assert.False(_host.Prenos.SetIzlaz(new Transakcija { Centar = "02", Dokument = "I" }));
            using (var db = new Kasa2011Entities())
            {
                // Pairs are StatusD/Prenet ordered by Broj. K7 went from 7 to 8, K0 from 0 to 1,
                // and both now have Prenet 5.
                Assert.Equal("8/5,1/5", string.Join(",", db.KalkMP0.OrderBy(k => k.Broj).Select(k => k.StatusD + "/" + k.Prenet)));
                Assert.Equal((byte?)5, db.NivelMP0.Single().Prenet);
                Assert.Equal((byte?)1, db.Popis0.Single().StatusD);
                Assert.Equal((byte?)1, db.Izlaz0.Single().StatusD);
            }
        }

        [Fact]
        public void Transfers_into_a_store_are_matched_on_U_Objekat()
        {
            _host.Clear("KalkMp", "KalkMP0");
            // PR1 and PR2 move goods from store 02 into 01, and PR3 moves them from 01 into 02.
            // PR2 differs from PR1 only in Promena 105, so the list for store 01 holds just PR1.
            // It is reported with its source store 02 as Centar.
            _host.Add(new KalkMP0 { Broj = 1, Dokument = "PR1", Objekat = "02", U_Objekat = "01", Promena = 107, Datum = D, Knjizeno = true, StatusD = 0 },
                new KalkMP0 { Broj = 2, Dokument = "PR2", Objekat = "02", U_Objekat = "01", Promena = 105, Datum = D, Knjizeno = true, StatusD = 0 },
                new KalkMP0 { Broj = 3, Dokument = "PR3", Objekat = "01", U_Objekat = "02", Promena = 107, Datum = D, Knjizeno = true, StatusD = 0 });
            var dok = new Dokumenti();
            var t = Assert.Single(dok.PrimiKalkulacijePrenosList(new Transakcija { Centar = "01", Datum = D }));
            Assert.Equal(("PR1", "02", "KalkMP0Prenos"), (t.Dokument, t.Centar, t.Sadrzaj));
            // Fetching by Broj still returns PR2 despite its Promena. PR3 gives null because its
            // U_Objekat is 02.
            Assert.Equal("PR2", dok.PrimiKalkulacijuPrenos1(new Transakcija { Centar = "01", Broj = 2 }).Dokument);
            Assert.Null(dok.PrimiKalkulacijuPrenos1(new Transakcija { Centar = "01", Broj = 3 }));
            Assert.Null(dok.Greska);
        }

        [Fact]
        public void Fiscal_receipts_are_rebuilt_from_the_log_that_PosaljiKasaFP_wrote()
        {
            _host.Clear("KasaFPSt", "KasaFP", "PrenosLog");
            // PrenosLog is cleared above, so the single receipt that VratiParagone returns can
            // only be rebuilt from this upload's log entry.
            var t = Host.Payload(new KasaFP { Broj = 3, Dokument = "FP-3", Iznos = 99, KasaFPSt = { new KasaFPSt { Broj = 3, RedBroj = 1, Sifra = 2 } } }, "FP-3");
            t.Sadrzaj = "KasaFP";
            Assert.True(_host.Prenos.PosaljiKasaFP(t));
            var dok = new Dokumenti();
            var fp = Assert.Single(dok.VratiParagone());
            Assert.Equal((99m, 1), (fp.Iznos.Value, fp.KasaFPSt.Count));
            // ProcitajPrenos writes to the console. Output is captured here, and the finally block
            // restores the original writer even if the call throws, so later tests do not write
            // into this StringWriter.
            var console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try { dok.ProcitajPrenos(); }
            finally { Console.SetOut(console); }
            Assert.Contains("FP-3", output.ToString());
        }

        [Fact]
        public void WhereIn_filters_an_ObjectQuery_by_a_list_and_refuses_over_3000_values()
        {
            _host.Clear("Artikli");
            _host.Add(new Artikli { Sifra = 1 }, new Artikli { Sifra = 2 }, new Artikli { Sifra = 3 });
            using (var db = new Kasa2011Entities())
            {
                var artikli = ((IObjectContextAdapter)db).ObjectContext.CreateObjectSet<Artikli>();
                // 9 has no row, so only 1 and 3 come back.
                Assert.Equal(new[] { 1, 3 }, artikli.WhereIn(a => a.Sifra, new[] { 1, 3, 9 }).Select(a => a.Sifra).OrderBy(s => s));
                Assert.Empty(artikli.WhereIn(a => a.Sifra, new int[0]));
                // 3001 values is one over the limit, so the call throws before any query runs.
                Assert.Throws<ArgumentException>(() => artikli.WhereIn(a => a.Sifra, Enumerable.Range(1, 3001).ToList()));
            }
        }
    }
}

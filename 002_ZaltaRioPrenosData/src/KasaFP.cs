/*
 * Mapped class with a non-nullable int Broj, the bools Knjizeno and ok, and otherwise nullable or
 * string properties, owning a KasaFPSt navigation collection. The constructor sets InvoiceFiskType
 * to 0 and makes the collection an empty set. Any instance built through it, new or materialized
 * by EF, can therefore be added to without a null check. With proxies off in Kasa2011Entities, the
 * collection holds only KasaFPSt rows loaded into the same context. KasaFPSt has no navigation
 * back but repeats Kasa and Zakljucenje.
 */
using System;
using System.Collections.Generic;

namespace ZaltaRio.Prenos.Data
{
    public partial class KasaFP
    {
        public KasaFP()
        {
            // As in Izlaz0, a new instance stores 0 rather than null for InvoiceFiskType unless
            // code changes it.
            this.InvoiceFiskType = 0;
            this.KasaFPSt = new HashSet<KasaFPSt>();
        }

        public int Broj { get; set; }
        public string Dokument { get; set; }
        public Nullable<System.DateTime> Datum { get; set; }
        public Nullable<decimal> Iznos { get; set; }
        public Nullable<decimal> IznosPDV { get; set; }
        public Nullable<int> Placanje { get; set; }
        public Nullable<int> Promena { get; set; }
        public string Partner { get; set; }
        public Nullable<System.DateTime> Valuta { get; set; }
        public Nullable<int> Protokol { get; set; }
        /// <summary>
        /// Knjizeno and ok are plain bools here, while Izlaz0 declares both as nullable.
        /// </summary>
        public bool Knjizeno { get; set; }
        public bool ok { get; set; }
        public Nullable<short> Operater { get; set; }
        public string Objekat { get; set; }
        public string Kasa { get; set; }
        public Nullable<short> Zakljucenje { get; set; }
        public Nullable<System.DateTime> SysDatum { get; set; }
        public Nullable<decimal> Iznos2 { get; set; }
        /// <summary>
        /// Gotovina, Kartica, Racun, Kredit and Avans are separate nullable decimals. Nothing in
        /// this class checks that they add up to Iznos or Iznos2.
        /// </summary>
        public Nullable<decimal> Gotovina { get; set; }
        public Nullable<decimal> Kartica { get; set; }
        public Nullable<decimal> Racun { get; set; }
        public Nullable<decimal> Kredit { get; set; }
        public Nullable<decimal> Avans { get; set; }
        public string Opis { get; set; }
        public string Faktura { get; set; }
        public Nullable<int> ExterniBroj { get; set; }
        public Nullable<short> ExterniPromena { get; set; }
        public Nullable<short> CardID { get; set; }
        public Nullable<bool> PoslatNaFP { get; set; }
        public Nullable<bool> ZakljucenDan { get; set; }
        public string BrojKartice { get; set; }
        public Nullable<short> PosTerminal { get; set; }
        public Nullable<bool> Zamena { get; set; }
        public Nullable<bool> Povrat { get; set; }
        public Nullable<short> BrojRata { get; set; }
        public Nullable<decimal> PopustNaRacun { get; set; }
        public string PartnerPopust { get; set; }
        public Nullable<bool> Stornirano { get; set; }
        public Nullable<bool> Poslato { get; set; }
        public Nullable<int> ValidacijaID { get; set; }
        public Nullable<int> KasaABroj { get; set; }
        public string Putnik { get; set; }
        public string Ikof { get; set; }
        public string QrCode { get; set; }
        public string Jikr { get; set; }
        public string OperaterCode { get; set; }
        public string BusinessUnitCode { get; set; }
        public string TcrCode { get; set; }
        public Nullable<int> BrojCash { get; set; }
        public Nullable<int> BrojNoCash { get; set; }
        public string InvNum { get; set; }
        public Nullable<System.DateTime> DatumFiskal { get; set; }
        public Nullable<bool> OtpremnicaRacun { get; set; }
        public Nullable<int> InvoiceFiskType { get; set; }

        public virtual ICollection<KasaFPSt> KasaFPSt { get; set; }
    }
}

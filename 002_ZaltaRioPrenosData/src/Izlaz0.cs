/*
 * Mapped class with one non-nullable int Broj and otherwise nullable or string properties, owning
 * an Izlaz navigation collection. The constructor sets InvoiceFiskType to 0 and gives Izlaz an
 * empty set. New instances, and those EF materializes through the same constructor, therefore
 * start with a non-null collection. With proxy creation off in Kasa2011Entities, that collection
 * holds only Izlaz rows loaded or attached in the same context.
 */
using System;
using System.Collections.Generic;

namespace ZaltaRio.Prenos.Data
{
    public partial class Izlaz0
    {
        public Izlaz0()
        {
            // Starts the nullable InvoiceFiskType at 0 rather than null. A new instance inserted
            // without touching it stores 0.
            this.InvoiceFiskType = 0;
            this.Izlaz = new HashSet<Izlaz>();
        }

        public int Broj { get; set; }
        public string Objekat { get; set; }
        public string Dokument { get; set; }
        public Nullable<int> Promena { get; set; }
        public Nullable<System.DateTime> Datum { get; set; }
        public Nullable<System.DateTime> Valuta { get; set; }
        public Nullable<decimal> Iznos { get; set; }
        public string Partner { get; set; }
        public Nullable<int> Placanje { get; set; }
        public Nullable<bool> Placeno { get; set; }
        public Nullable<short> Operater { get; set; }
        public Nullable<int> Protokol { get; set; }
        public Nullable<bool> Knjizeno { get; set; }
        public Nullable<decimal> Kurs { get; set; }
        public string SifraValute { get; set; }
        public Nullable<bool> ok { get; set; }
        public Nullable<short> Smena { get; set; }
        public string Kasa { get; set; }
        public string BrojBona { get; set; }
        public Nullable<decimal> Doplata { get; set; }
        public string TekstPre { get; set; }
        public string TekstPosle { get; set; }
        public string Opis { get; set; }
        public string NacinOtpreme { get; set; }
        public string Putnik { get; set; }
        public Nullable<System.DateTime> SysDatum { get; set; }
        /// <summary>
        /// TipkPDV, TipuPDV, Prenet and StatusD are bytes, limited to 0..255.
        /// </summary>
        public Nullable<byte> TipkPDV { get; set; }
        public Nullable<byte> TipuPDV { get; set; }
        public Nullable<byte> Prenet { get; set; }
        public Nullable<byte> StatusD { get; set; }
        public Nullable<decimal> Avans { get; set; }
        public string Ikof { get; set; }
        public string QrCode { get; set; }
        public string Jikr { get; set; }
        public string OperaterCode { get; set; }
        public string BuCode { get; set; }
        public string TcrCode { get; set; }
        public Nullable<System.DateTime> DatumFiskal { get; set; }
        public Nullable<bool> OtpremnicaRacun { get; set; }
        public Nullable<int> InvoiceFiskType { get; set; }
    
        public virtual ICollection<Izlaz> Izlaz { get; set; }
    }
}

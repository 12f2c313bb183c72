/*
 * Broj and RedBroj are non-nullable ints, and every other property is nullable. These include a
 * Sifra, the strings Artikal, Naziv, Jm, Barkod and Tarifa, a short Gramaza and many decimals.
 * KalkMP0 owns a KalkMp collection, but unlike KalkMPZ this class has no property leading back to
 * it.
 */
using System;

namespace ZaltaRio.Prenos.Data
{
    public partial class KalkMp
    {
        public int Broj { get; set; }
        public int RedBroj { get; set; }
        /// <summary>
        /// Sifra is nullable here, whereas Artikli.Sifra is a plain int.
        /// </summary>
        public Nullable<int> Sifra { get; set; }
        public string Artikal { get; set; }
        public string Naziv { get; set; }
        public string Jm { get; set; }
        public string Barkod { get; set; }
        public string Tarifa { get; set; }
        public Nullable<decimal> Kolicina { get; set; }
        /// <summary>
        /// Gramaza is short, limited to -32768..32767, while Kolicina and Komada beside it are
        /// decimal.
        /// </summary>
        public Nullable<short> Gramaza { get; set; }
        public Nullable<decimal> Komada { get; set; }
        public Nullable<decimal> FakCena { get; set; }
        public Nullable<decimal> FakCenaSaPDV { get; set; }
        public Nullable<decimal> Rabat { get; set; }
        public Nullable<decimal> MarzaPr { get; set; }
        public Nullable<decimal> Kasa { get; set; }
        public Nullable<decimal> ZavTrosak { get; set; }
        public Nullable<decimal> ZavTrosakPr { get; set; }
        public Nullable<decimal> NabCena { get; set; }
        public Nullable<decimal> Marza { get; set; }
        public Nullable<decimal> Cena { get; set; }
        public Nullable<decimal> Taksa { get; set; }
        public Nullable<decimal> PrCenaKom { get; set; }
        public Nullable<decimal> Stopa { get; set; }
        public Nullable<decimal> Republicki { get; set; }
        public Nullable<decimal> r_izn { get; set; }
        public Nullable<decimal> pdr_izn { get; set; }
        /// <summary>
        /// Knjizeno is nullable here but a plain bool on KalkMP0.
        /// </summary>
        public Nullable<bool> Knjizeno { get; set; }
        public Nullable<int> Protokol { get; set; }
        public Nullable<decimal> StopaPDV { get; set; }
        public Nullable<int> Operater { get; set; }
        public Nullable<System.DateTime> SysDatum { get; set; }
        public Nullable<decimal> NCena { get; set; }
        public Nullable<decimal> KCena { get; set; }
        public Nullable<decimal> KKolicina { get; set; }
        public Nullable<decimal> Primljeno { get; set; }
        public Nullable<decimal> Vraceno { get; set; }
        public Nullable<decimal> ProdCenaMag { get; set; }
    }
}

/*
 * Owns two navigation collections, KalkMp and KalkMPZ, both created empty by the constructor.
 * KalkMPZ items also point back through a KalkMP0 property, but KalkMp items do not. Broj is an
 * int and Komision, Knjizeno and CeneFazno are bools, all non-nullable, so unset they read 0 or
 * false. With proxies off, the collections hold only rows loaded into the same context.
 */
using System;
using System.Collections.Generic;

namespace ZaltaRio.Prenos.Data
{
    public partial class KalkMP0
    {
        public KalkMP0()
        {
            this.KalkMp = new HashSet<KalkMp>();
            this.KalkMPZ = new HashSet<KalkMPZ>();
        }

        public int Broj { get; set; }
        public string Dokument { get; set; }
        public Nullable<System.DateTime> Datum { get; set; }
        public string Partner { get; set; }
        public string BrFakture { get; set; }
        public Nullable<System.DateTime> DatumFakture { get; set; }
        public Nullable<System.DateTime> Dospece { get; set; }
        public string Objekat { get; set; }
        public string U_Objekat { get; set; }
        public bool Komision { get; set; }
        public bool Knjizeno { get; set; }
        public Nullable<decimal> Iznos { get; set; }
        public Nullable<decimal> IznosZtr { get; set; }
        public string DobavljacZtr { get; set; }
        public string FakturaZtr { get; set; }
        public string sif_val { get; set; }
        /// <summary>
        /// kurs is float, unlike the decimal amounts around it. It is stored approximately, with
        /// about seven significant digits.
        /// </summary>
        public Nullable<float> kurs { get; set; }
        public string konto1 { get; set; }
        public Nullable<int> Protokol { get; set; }
        public Nullable<int> Promena { get; set; }
        public bool CeneFazno { get; set; }
        public Nullable<int> Placanje { get; set; }
        /// <summary>
        /// TipkPDV and TipuPDV are short here, whereas Izlaz0 declares properties of the same names
        /// as byte.
        /// </summary>
        public Nullable<short> TipkPDV { get; set; }
        public Nullable<short> TipuPDV { get; set; }
        public Nullable<decimal> IznosPDV { get; set; }
        public Nullable<decimal> StopaPDV { get; set; }
        public Nullable<int> Operater { get; set; }
        public Nullable<System.DateTime> SysDatum { get; set; }
        public Nullable<byte> Placeno { get; set; }
        public string Opis { get; set; }
        public Nullable<decimal> StopaPDV2 { get; set; }
        public Nullable<decimal> IznosPDV2 { get; set; }
        public Nullable<byte> Prenet { get; set; }
        public Nullable<byte> StatusD { get; set; }
    
        public virtual ICollection<KalkMp> KalkMp { get; set; }
        public virtual ICollection<KalkMPZ> KalkMPZ { get; set; }
    }
}

/*
 * Holds StaraCena beside Cena for a CenovnikId and Sifra, with the dates DatumLog, Datum and
 * DatumPromene and the fields Operater, Uneo, Menjao and hostIme. Kasa2011Entities exposes it as a
 * DbSet.
 */
using System;

namespace ZaltaRio.Prenos.Data
{
    public partial class CenovnikLog
    {
        /// <summary>
        /// IdLog and Sifra are non-nullable ints and read 0 until set. All three dates are
        /// nullable.
        /// </summary>
        public int IdLog { get; set; }
        public Nullable<System.DateTime> DatumLog { get; set; }
        public string CenovnikId { get; set; }
        public int Sifra { get; set; }
        public Nullable<decimal> StaraCena { get; set; }
        public Nullable<decimal> Cena { get; set; }
        public Nullable<System.DateTime> Datum { get; set; }
        public Nullable<short> Operater { get; set; }
        public string Uneo { get; set; }
        public Nullable<System.DateTime> DatumPromene { get; set; }
        public string Menjao { get; set; }
        public string hostIme { get; set; }
    }
}

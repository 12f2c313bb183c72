/*
 * Broj and RedBroj are non-nullable ints, and the rest are nullable, among them a Sifra and the
 * decimals KCena, Procenat, Cena, Iznos and IznosPoreza. NivelMP0 owns a collection of these, but
 * this class has no navigation back to it.
 */
using System;

namespace ZaltaRio.Prenos.Data
{
    public partial class NivelMP
    {
        public int Broj { get; set; }
        public int RedBroj { get; set; }
        public Nullable<int> Sifra { get; set; }
        public Nullable<decimal> Kolicina { get; set; }
        public Nullable<decimal> KCena { get; set; }
        public Nullable<decimal> Procenat { get; set; }
        public Nullable<decimal> Cena { get; set; }
        public Nullable<decimal> Iznos { get; set; }
        public Nullable<decimal> NabCena { get; set; }
        public Nullable<decimal> KKolicina { get; set; }
        public Nullable<int> Protokol { get; set; }
        public string Tarifa { get; set; }
        public Nullable<decimal> Stopa { get; set; }
        public Nullable<decimal> IznosPoreza { get; set; }
        public Nullable<int> Operater { get; set; }
        public Nullable<System.DateTime> SysDatum { get; set; }
    }
}

/*
 * Broj, RedBroj and Sifra are non-nullable ints, and the rest are nullable. The class repeats Kasa
 * and Zakljucenje from KasaFP and has no navigation back to it, though KasaFP holds a collection
 * of these.
 */
using System;

namespace ZaltaRio.Prenos.Data
{
    public partial class KasaFPSt
    {
        public int Broj { get; set; }
        public int RedBroj { get; set; }
        public int Sifra { get; set; }
        public Nullable<decimal> Kolicina { get; set; }
        public Nullable<decimal> Cena { get; set; }
        public Nullable<decimal> Rabat { get; set; }
        public string TarifaA { get; set; }
        public Nullable<decimal> Stopa { get; set; }
        public Nullable<int> Operater { get; set; }
        public Nullable<bool> Storno { get; set; }
        public string Kasa { get; set; }
        public Nullable<short> Zakljucenje { get; set; }
    }
}

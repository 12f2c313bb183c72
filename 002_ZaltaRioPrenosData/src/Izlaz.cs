/*
 * Broj, RedBroj and Sifra are non-nullable ints, and everything else is nullable. This class has
 * no navigation back, but Izlaz0, which also has an int Broj, holds a collection of these.
 */
using System;

namespace ZaltaRio.Prenos.Data
{ 
    public partial class Izlaz
    {
        public int Broj { get; set; }
        public int RedBroj { get; set; }
        public int Sifra { get; set; }
        public Nullable<decimal> Kolicina { get; set; }
        public Nullable<decimal> Cena { get; set; }
        public Nullable<decimal> Iznos { get; set; }
        public Nullable<decimal> Rabat { get; set; }
        public string Opis { get; set; }
        public Nullable<int> Protokol { get; set; }
        public Nullable<bool> Knjizeno { get; set; }
        public Nullable<bool> Porez { get; set; }
        public Nullable<decimal> Stopa { get; set; }
        public string Tarifa { get; set; }
        public Nullable<int> Operater { get; set; }
        public Nullable<decimal> NabCena { get; set; }
        public Nullable<bool> OKup { get; set; }
    }
}

/*
 * Broj and RedBroj are ints, and Sifra and the decimals are nullable. The KalkMP0 navigation stays
 * null unless that parent is loaded into the same context, since proxy creation is off.
 */
using System;

namespace ZaltaRio.Prenos.Data
{
    public partial class KalkMPZ
    {
        public int Broj { get; set; }
        public int RedBroj { get; set; }
        public Nullable<int> Sifra { get; set; }
        public Nullable<decimal> Kolicina { get; set; }
        public Nullable<decimal> Primljeno { get; set; }
        public Nullable<decimal> Visak { get; set; }
        public Nullable<decimal> Manjak { get; set; }
        public Nullable<decimal> Cena { get; set; }
        public string Razlog { get; set; }
    
        public virtual KalkMP0 KalkMP0 { get; set; }
    }
}

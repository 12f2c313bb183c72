/*
 * Holds one record's values as auto-properties with no logic, and most numeric members are
 * nullable and start with no value.
 */
namespace ZaltaRio.Prenos.Data
{
    using System;
    
    public partial class Popis
    {
        public int Broj { get; set; }
        public int RedBroj { get; set; }
        public Nullable<int> Sifra { get; set; }
        public string Artikal { get; set; }
        public string Barkod { get; set; }
        public string Naziv { get; set; }
        public Nullable<decimal> Kolicina { get; set; }
        public Nullable<decimal> Cena { get; set; }
        /// <summary>
        /// Iznos is stored, not computed. Nothing here keeps it equal to Kolicina times Cena, and
        /// that product is null whenever either side is null, for example when Kolicina is 3 and
        /// Cena is unset.
        /// </summary>
        public Nullable<decimal> Iznos { get; set; }
        public Nullable<decimal> NabCena { get; set; }
        public Nullable<decimal> KKolicina { get; set; }
        public Nullable<decimal> KCena { get; set; }
        public Nullable<decimal> kIznos { get; set; }
        public Nullable<bool> Komision { get; set; }
        public string Dobavljac { get; set; }
        public Nullable<int> Protokol { get; set; }
        public string Tarifa { get; set; }
        public Nullable<decimal> Stopa { get; set; }
        public Nullable<decimal> IznosPoreza { get; set; }
        public Nullable<int> Operater { get; set; }
        public string Jm { get; set; }
    }
}

/*
 * Holds one record's values as auto-properties with no logic or checks.
 */
namespace ZaltaRio.Prenos.Data
{
    using System;
    
    public partial class Stanje
    {
        public string Objekat { get; set; }
        public int Sifra { get; set; }
        public Nullable<decimal> Zalihe { get; set; }
        public Nullable<decimal> Rezervacija { get; set; }
        public Nullable<decimal> Cena { get; set; }
        public Nullable<decimal> MPCena { get; set; }
        public Nullable<decimal> NabCena { get; set; }
        public Nullable<bool> Komision { get; set; }
        public Nullable<decimal> CenaBod { get; set; }
        public string Dobavljac { get; set; }
        public Nullable<decimal> FakturnaCena { get; set; }
        /// <summary>
        /// Vrednost and NabavnaVrednost are stored, not computed from Zalihe and a price. Nothing
        /// here requires MinZalihe to be no greater than MaxZalihe.
        /// </summary>
        public Nullable<decimal> Vrednost { get; set; }
        public Nullable<decimal> NabavnaVrednost { get; set; }
        public Nullable<decimal> MinZalihe { get; set; }
        public Nullable<decimal> MaxZalihe { get; set; }
    }
}

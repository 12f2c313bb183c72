/*
 * Shares the names Sifra, Artikal, NazivArtikla, JM, Tarifa, Cena, Barkod and PLU with Artikli,
 * and adds Zalihe, PluVaga and several flags. Kasa2011Entities exposes it as a DbSet.
 */
using System;

namespace ZaltaRio.Prenos.Data
{
    public partial class ArtikliFP
    {
        public int Sifra { get; set; }
        public string Artikal { get; set; }
        public string NazivArtikla { get; set; }
        public string JM { get; set; }
        public string Tarifa { get; set; }
        public Nullable<decimal> Cena { get; set; }
        public string Barkod { get; set; }
        public Nullable<int> PLU { get; set; }
        public Nullable<decimal> Zalihe { get; set; }
        /// <summary>
        /// Marker, SlobodnaCena and Decimale are plain bools, so unset ones read false. In Artikli
        /// the latter two are nullable.
        /// </summary>
        public bool Marker { get; set; }
        public bool SlobodnaCena { get; set; }
        public bool Decimale { get; set; }
        public Nullable<int> Kategorija { get; set; }
        public Nullable<decimal> Rabat { get; set; }
        public string Unos_L { get; set; }
        public Nullable<int> PluVaga { get; set; }
        /// <summary>
        /// Tip is short here but int in Artikli.
        /// </summary>
        public Nullable<short> Tip { get; set; }
    }
}

/*
 * Holds an int Sifra, a nullable Datum and an Akcija string. Kasa2011Entities exposes it as a
 * DbSet.
 */
using System;

namespace ZaltaRio.Prenos.Data
{
    public partial class ArtikliLog
    {
        public int Sifra { get; set; }
        public Nullable<System.DateTime> Datum { get; set; }
        public string Akcija { get; set; }
    }
}

/*
 * Nivo is a byte (0..255), Kategorija an int and Autoinc a bool, all non-nullable. Brojac, Duzina
 * and the remaining properties are nullable or strings. Kasa2011Entities exposes it as a DbSet.
 */
using System;

namespace ZaltaRio.Prenos.Data
{
    public partial class Kategorije
    {
        public byte Nivo { get; set; }
        public int Kategorija { get; set; }
        public string Ime { get; set; }
        public Nullable<byte> Klasa { get; set; }
        public Nullable<int> Grupa { get; set; }
        public Nullable<int> Podgrupa { get; set; }
        public string Prefiks { get; set; }
        public Nullable<int> Brojac { get; set; }
        public Nullable<short> Duzina { get; set; }
        public bool Autoinc { get; set; }
        public string Tarifa { get; set; }
    }
}

/*
 * Holds one record's values as auto-properties with no logic.
 */
namespace ZaltaRio.Prenos.Data
{
    using System;
    
    public partial class PopisTerm
    {
        public string Term { get; set; }
        public int PopisID { get; set; }
        public int Sifra { get; set; }
        /// <summary>
        /// Kolicina and Cena are non-nullable decimals, so a record that was never filled in reads
        /// as 0 rather than as missing.
        /// </summary>
        public decimal Kolicina { get; set; }
        public decimal Cena { get; set; }
        public string Opis { get; set; }
        public string Barkod { get; set; }
        public Nullable<System.DateTime> Datum { get; set; }
        public Nullable<int> Lista { get; set; }
        /// <summary>
        /// Prenet is a bool? here but a byte? on Popis0, so moving the value between the two needs
        /// a conversion rather than a plain assignment.
        /// </summary>
        public Nullable<bool> Prenet { get; set; }
        public Nullable<System.DateTime> DatumTerm { get; set; }
        public Nullable<System.DateTime> SysDatum { get; set; }
        public string Objekat { get; set; }
        public string Tabela { get; set; }
        public string Dokument { get; set; }
        public string Ocitavanje { get; set; }
        public Nullable<decimal> FakCena { get; set; }
        public Nullable<decimal> Rabat { get; set; }
        public string Tarifa { get; set; }
        public Nullable<decimal> Stopa { get; set; }
        public Nullable<short> Promena { get; set; }
        public Nullable<int> Broj { get; set; }
    }
}

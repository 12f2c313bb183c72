/*
 * Holds one record's values as auto-properties with no logic. Only Datum, Zakljucenje and Id are
 * non-nullable value types, and every other number is nullable and starts with no value.
 */
namespace ZaltaRio.Prenos.Data
{
    using System;
    
    public partial class Zakljucenja
    {
        public string Objekat { get; set; }
        public string Kasa { get; set; }
        public System.DateTime Datum { get; set; }
        public int Zakljucenje { get; set; }
        public Nullable<decimal> Total { get; set; }
        /// <summary>
        /// TaxA through TaxH are eight separate nullable decimals. Adding them with + gives null if
        /// any one is unset, so TaxA of 10 plus an unset TaxB is null unless each is read with
        /// GetValueOrDefault().
        /// </summary>
        public Nullable<decimal> TaxA { get; set; }
        public Nullable<decimal> TaxB { get; set; }
        public Nullable<decimal> TaxC { get; set; }
        public Nullable<decimal> TaxD { get; set; }
        public Nullable<decimal> TaxE { get; set; }
        public Nullable<decimal> TaxF { get; set; }
        public Nullable<decimal> TaxG { get; set; }
        public Nullable<decimal> TaxH { get; set; }
        public string PosSerijskiBroj { get; set; }
        public string PosFM { get; set; }
        /// <summary>
        /// SisDatum is nullable while Datum is not, so an unset Datum reads as DateTime.MinValue
        /// but an unset SisDatum has no value.
        /// </summary>
        public Nullable<System.DateTime> SisDatum { get; set; }
        public Nullable<int> BrRacuna { get; set; }
        public Nullable<int> BrPopusta { get; set; }
        public Nullable<decimal> Popusti { get; set; }
        /// <summary>
        /// Counts such as BrStorna and amounts such as Storna are stored separately, and nothing
        /// here keeps a count and its amount consistent.
        /// </summary>
        public Nullable<int> BrStorna { get; set; }
        public Nullable<decimal> Storna { get; set; }
        public Nullable<int> BrArtikala { get; set; }
        public Nullable<int> BrProdaja { get; set; }
        public Nullable<decimal> Gotovina { get; set; }
        public Nullable<decimal> Cek { get; set; }
        public Nullable<decimal> Kartice { get; set; }
        public Nullable<decimal> Kredit { get; set; }
        public int Id { get; set; }
        public Nullable<decimal> StornaTax { get; set; }
        public Nullable<decimal> Depozit { get; set; }
        public Nullable<decimal> Withdraw { get; set; }
        public Nullable<int> OrderCount { get; set; }
        public Nullable<decimal> OrderTotal { get; set; }
        public Nullable<decimal> OrderTax { get; set; }
        public Nullable<int> OffLineCount { get; set; }
        public Nullable<decimal> OffLineTotal { get; set; }
        public Nullable<decimal> OffLineTax { get; set; }
        public string OperaterCode { get; set; }
        public string OperaterName { get; set; }
        public string TcrCode { get; set; }
        public string BusinessUnitCode { get; set; }
    }
}

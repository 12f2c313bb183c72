/*
 * Holds one record's values as plain auto-properties with no logic, so every rule on its contents
 * lies with the code that fills and reads it. Strings start as null, non-nullable bool flags start
 * as false, and the Nullable<int> and Nullable<bool> members start with no value.
 */
namespace ZaltaRio.Prenos.Data
{
    using System;
    
    public partial class Objekat
    {
        /// <summary>
        /// Named Objekat1 because C# does not allow a member to have the same name as its enclosing
        /// type.
        /// </summary>
        public string Objekat1 { get; set; }
        public string Naziv { get; set; }
        public string Racunopolagac { get; set; }
        public string Konto { get; set; }
        public Nullable<int> TipCene { get; set; }
        public string Ruc { get; set; }
        public string Trosak { get; set; }
        public string Realizac { get; set; }
        public string Preuz9 { get; set; }
        public string NP { get; set; }
        public bool Kartice { get; set; }
        public bool KnjigaPK { get; set; }
        public bool KnjigaTK { get; set; }
        public bool KnjigaRashoda { get; set; }
        public bool KnjigaPrihoda { get; set; }
        public Nullable<int> Tip { get; set; }
        public bool Komision { get; set; }
        public string RucF { get; set; }
        public string RealizacF { get; set; }
        public string PrCentar { get; set; }
        public string CMag { get; set; }
        /// <summary>
        /// Unlike the bool flags above, Hotel can be true, false or unset, and a test such as Hotel
        /// == true treats unset as false.
        /// </summary>
        public Nullable<bool> Hotel { get; set; }
        public string AnalitikaP { get; set; }
        public string CenovnikID { get; set; }
        public string RealizacijaNs { get; set; }
        public string Realizacija0 { get; set; }
        public string Rabat { get; set; }
        public string RabatNs { get; set; }
        public string Rabat0 { get; set; }
        public string RabatEx { get; set; }
        public string RabatExNs { get; set; }
        public string RabatEx0 { get; set; }
        public string BusinessUnitCode { get; set; }
        public string TcrCode { get; set; }
    }
}

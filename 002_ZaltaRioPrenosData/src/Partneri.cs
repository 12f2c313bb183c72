/*
 * Holds one record's values plus a collection of related Robno objects, each of which can point
 * back through its own Partneri property. The constructor fills that collection with an empty
 * HashSet so callers can add to it at once without a null check. Every other member is an
 * auto-property that starts as null or unset.
 */
namespace ZaltaRio.Prenos.Data
{
    using System;
    using System.Collections.Generic;
    
    public partial class Partneri
    {
        public Partneri()
        {
            this.Robno = new HashSet<Robno>();
        }
    
        public string Partner { get; set; }
        public string NazivFirme { get; set; }
        public string Mesto { get; set; }
        public string BrojPoste { get; set; }
        public string Ulica { get; set; }
        public string Broj { get; set; }
        public string ZiroRacun { get; set; }
        public string Pozivni { get; set; }
        public string Telefon { get; set; }
        public string Fax { get; set; }
        public string Mobilni { get; set; }
        public string eMail { get; set; }
        public string KontaktOsoba { get; set; }
        public string MaticniBroj { get; set; }
        public Nullable<short> Rok { get; set; }
        /// <summary>
        /// Popust is a float while Limit is a decimal, so arithmetic that mixes them needs an
        /// explicit cast.
        /// </summary>
        public Nullable<float> Popust { get; set; }
        public string Ugovor { get; set; }
        public string SifDel { get; set; }
        public string PIB { get; set; }
        public string Komerc { get; set; }
        public string Depozit { get; set; }
        public string RegBroj { get; set; }
        public Nullable<int> Tip { get; set; }
        public string Kategorija { get; set; }
        public string Partner2 { get; set; }
        public Nullable<bool> Kupac { get; set; }
        public Nullable<bool> Dobavljac { get; set; }
        public Nullable<bool> Proizvodjac { get; set; }
        public Nullable<bool> Poslovnica { get; set; }
        public Nullable<int> Bonitet { get; set; }
        public Nullable<decimal> Limit { get; set; }
        public string Putnik { get; set; }
        public string KontoK { get; set; }
        public string KontoD { get; set; }
    
        /// <summary>
        /// Adding a Robno here does not set that Robno's Partneri property, because both are plain
        /// auto-properties.
        /// </summary>
        public virtual ICollection<Robno> Robno { get; set; }
    }
}

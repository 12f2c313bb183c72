/*
 * Holds one record's values and a collection of Popis objects, which the constructor sets to an
 * empty HashSet so items can be added without a null check.
 */
namespace ZaltaRio.Prenos.Data
{
    using System;
    using System.Collections.Generic;
    
    public partial class Popis0
    {
        public Popis0()
        {
            this.Popis1 = new HashSet<Popis>();
        }
    
        public int Broj { get; set; }
        public string Objekat { get; set; }
        public Nullable<System.DateTime> Datum { get; set; }
        public string Dokument { get; set; }
        public Nullable<decimal> Iznos { get; set; }
        public bool Knjizeno { get; set; }
        public Nullable<int> Protokol { get; set; }
        public bool Popis { get; set; }
        public Nullable<int> Promena { get; set; }
        public Nullable<int> Operater { get; set; }
        public Nullable<byte> Prenet { get; set; }
        public Nullable<byte> StatusD { get; set; }
    
        /// <summary>
        /// Called Popis1 because the bool member already uses the name Popis.
        /// </summary>
        public virtual ICollection<Popis> Popis1 { get; set; }
    }
}

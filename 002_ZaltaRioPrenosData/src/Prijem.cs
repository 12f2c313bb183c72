/*
 * Holds one record's values and a set of PrijemSt items, which the constructor creates empty so
 * callers can add items at once.
 */
namespace ZaltaRio.Prenos.Data
{
    using System;
    using System.Collections.Generic;
    
    public partial class Prijem
    {
        public Prijem()
        {
            this.PrijemSt = new HashSet<PrijemSt>();
        }
    
        public int PrijemID { get; set; }
        /// <summary>
        /// Datum and Iznos are not nullable, so an unset record shows DateTime.MinValue and 0.
        /// </summary>
        public System.DateTime Datum { get; set; }
        public string Partner { get; set; }
        public string BrFakture { get; set; }
        public Nullable<System.DateTime> DatumFakture { get; set; }
        public string Kalkulacija { get; set; }
        public decimal Iznos { get; set; }
        public string Tip { get; set; }
        public string Objekat { get; set; }
        public Nullable<byte> Status { get; set; }
    
        public virtual ICollection<PrijemSt> PrijemSt { get; set; }
    }
}

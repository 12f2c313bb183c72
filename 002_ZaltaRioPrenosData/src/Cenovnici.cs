/*
 * Owns a Cenovnik navigation collection, which the constructor creates empty so items can be added
 * at once. Datum is a non-nullable DateTime, so it reads DateTime.MinValue until set.
 */
using System;
using System.Collections.Generic;

namespace ZaltaRio.Prenos.Data
{
    public partial class Cenovnici
    {
        public Cenovnici()
        {
            this.Cenovnik = new HashSet<Cenovnik>();
        }

        public string CenovnikId { get; set; }
        public string Opis { get; set; }
        public Nullable<bool> Osnovni { get; set; }
        public Nullable<bool> SaPdv { get; set; }
        public System.DateTime Datum { get; set; }
    
        public virtual ICollection<Cenovnik> Cenovnik { get; set; }
    }
}

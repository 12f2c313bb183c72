/*
 * Holds a CenovnikId, an int Sifra and a nullable Cena. The Cenovnici navigation stays null unless
 * that object is loaded into the same context, since proxies are off.
 */
using System;

namespace ZaltaRio.Prenos.Data
{
    public partial class Cenovnik
    {
        public string CenovnikId { get; set; }
        public int Sifra { get; set; }
        public Nullable<decimal> Cena { get; set; }
    
        public virtual Cenovnici Cenovnici { get; set; }
    }
}

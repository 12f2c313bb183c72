/*
 * Holds one item's values and a Prijem reference. Assigning Prijem leaves PrijemID unchanged,
 * because both are plain auto-properties.
 */
namespace ZaltaRio.Prenos.Data
{
    public partial class PrijemSt
    {
        public int PrijemID { get; set; }
        public int PrijemStID { get; set; }
        public int Sifra { get; set; }
        public string Barkod { get; set; }
        public string SKU { get; set; }
        public decimal Kolicina { get; set; }
        public decimal Cena { get; set; }
        public decimal Rabat { get; set; }
    
        public virtual Prijem Prijem { get; set; }
    }
}

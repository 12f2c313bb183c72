/*
 * One row of Popis0Dto.Stavke, made only of settable properties: no member computes or checks
 * anything.
 */
namespace ZaltaRio.Servis.Dto
{
    public class PopisDto
    {
        /// <summary>
        /// Broj and RedBroj are not nullable, so a row left unset carries 0, not null.
        /// </summary>
        public int Broj { get; set; }
        public int RedBroj { get; set; }
        public int? Sifra { get; set; }
        public string Artikal { get; set; }
        public string Barkod { get; set; }
        public string Naziv { get; set; }
        public decimal? Kolicina { get; set; }
        public decimal? Cena { get; set; }
        public decimal? Iznos { get; set; }
        public decimal? NabCena { get; set; }
        public decimal? KKolicina { get; set; }
        public decimal? KCena { get; set; }
        /// <summary>
        /// Nothing derives kIznos from KKolicina and KCena, or Iznos from Kolicina and Cena, so
        /// whoever sets them must keep them consistent.
        /// </summary>
        public decimal? kIznos { get; set; }
        public bool? Komision { get; set; }
        public string Dobavljac { get; set; }
        public int? Protokol { get; set; }
        public string Tarifa { get; set; }
        public decimal? Stopa { get; set; }
        public decimal? IznosPoreza { get; set; }
        public int? Operater { get; set; }
        public string Jm { get; set; }
    }
}

/*
 * Mapped class for the Artikli set of Kasa2011Entities. It holds many mostly nullable properties
 * and a RobnoStavke navigation collection, which the constructor makes an empty set. Code can
 * therefore add to it or iterate it on a new or loaded instance without a null check. Proxy
 * creation is off in Kasa2011Entities, so the collection holds only RobnoStavke rows that were
 * loaded or attached in the same context.
 */
using System;
using System.Collections.Generic;

namespace ZaltaRio.Prenos.Data
{
    public partial class Artikli
    {
        /// <summary>
        /// EF also calls this parameterless constructor when it materializes query results, so
        /// queried instances start with a non-null collection too.
        /// </summary>
        public Artikli()
        {
            this.RobnoStavke = new HashSet<RobnoStavke>();
        }

        /// <summary>
        /// Sifra and PluFP are the only non-nullable value properties here, so an unset instance
        /// carries 0 for them. Every other value property is nullable and stays null until
        /// assigned.
        /// </summary>
        public int Sifra { get; set; }
        public string Artikal { get; set; }
        public Nullable<int> Tip { get; set; }
        public string NazivArtikla { get; set; }
        public string NazivKasa { get; set; }
        public string JM { get; set; }
        public string Tarifa { get; set; }
        public Nullable<int> Grupa { get; set; }
        public Nullable<int> Kategorija { get; set; }
        public string Opis { get; set; }
        public string Dobavljac { get; set; }
        public string SifraKodDobavljaca { get; set; }
        public string Proizvodjac { get; set; }
        public string Zemlja { get; set; }
        public Nullable<decimal> Cena { get; set; }
        public Nullable<decimal> FakCena { get; set; }
        public Nullable<decimal> VPCena { get; set; }
        public Nullable<decimal> MPCena { get; set; }
        public Nullable<decimal> Pakovanje { get; set; }
        public Nullable<decimal> Taksa { get; set; }
        public Nullable<decimal> MinZalihe { get; set; }
        public Nullable<decimal> MaxZalihe { get; set; }
        public string Barkod { get; set; }
        public Nullable<decimal> Rabat { get; set; }
        public Nullable<decimal> NabCena { get; set; }
        public string Pisac { get; set; }
        public string Izdavac { get; set; }
        public string ISBN { get; set; }
        /// <summary>
        /// RokTrajanja and Grama are short, limited to -32768..32767. Status is byte, limited to
        /// 0..255.
        /// </summary>
        public Nullable<short> RokTrajanja { get; set; }
        public Nullable<decimal> Kalo { get; set; }
        public Nullable<int> PLU { get; set; }
        public Nullable<bool> zaKasu { get; set; }
        public Nullable<short> Grama { get; set; }
        public Nullable<bool> Decimale { get; set; }
        public Nullable<bool> SlobodnaCena { get; set; }
        public string Sastav { get; set; }
        public string Slika { get; set; }
        public Nullable<byte> Status { get; set; }
        /// <summary>
        /// Tezina, NetoTezina, Zapremina, TrPak and Carina are float, unlike the decimal values
        /// above. They keep about seven significant digits, and fractions such as 0.1 are stored
        /// only approximately.
        /// </summary>
        public Nullable<float> Tezina { get; set; }
        public Nullable<float> NetoTezina { get; set; }
        public Nullable<float> Zapremina { get; set; }
        public Nullable<float> TrPak { get; set; }
        public Nullable<int> Paleta { get; set; }
        public Nullable<float> Carina { get; set; }
        public string Dimenzije { get; set; }
        public string Konto { get; set; }
        public string TipVelicine { get; set; }
        public string Velicina { get; set; }
        public string Boja { get; set; }
        public string ProizvodjacIme { get; set; }
        public string ZemljaUvoza { get; set; }
        public int PluFP { get; set; }
        public string KatBr0 { get; set; }
        public Nullable<int> BrendID { get; set; }
        public Nullable<int> SezonaID { get; set; }
        public Nullable<int> KolekcijaID { get; set; }
    
        /// <summary>
        /// Virtual, but with proxies off nothing is lazy-loaded through it.
        /// </summary>
        public virtual ICollection<RobnoStavke> RobnoStavke { get; set; }
    }
}

/*
 * Entity Framework DbContext that offers one DbSet per entity type, from Artikli and Cenovnik to
 * KasaFP and NivelMP0. Both constructors turn off proxy creation, so entities come back as plain
 * instances of these classes. Their virtual navigation collections are not lazy-loaded and hold
 * only related rows loaded into the same context. OnModelCreating refuses Code First model
 * building, so the mapping must come from model metadata named by the connection.
 */
using System.Data.Entity;
using System.Data.Entity.Infrastructure;

namespace ZaltaRio.Prenos.Data
{
    public partial class Kasa2011Entities : DbContext
    {

        /// <summary>
        /// Uses the base parameterless constructor, then overwrites the connection string of the
        /// connection it created with conString, instead of reading a named entry from
        /// configuration.
        /// </summary>
        public Kasa2011Entities(string conString)
        {
            Database.Connection.ConnectionString = conString;
            Configuration.ProxyCreationEnabled = false;
        }

        /// <summary>
        /// Reads the connection string named Kasa2011Entities from the application configuration.
        /// </summary>
        public Kasa2011Entities()
            : base("name=Kasa2011Entities")
        {
            Configuration.ProxyCreationEnabled = false;
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // EF calls this hook only when it would build the model from the classes by
            // convention, and throwing here stops that path.
            throw new UnintentionalCodeFirstException();
        }
    
        public virtual DbSet<Izlaz> Izlaz { get; set; }
        public virtual DbSet<Izlaz0> Izlaz0 { get; set; }
        public virtual DbSet<Popis> Popis { get; set; }
        public virtual DbSet<Popis0> Popis0 { get; set; }
        public virtual DbSet<PrenosLog> PrenosLog { get; set; }
        public virtual DbSet<Zakljucenja> Zakljucenja { get; set; }
        public virtual DbSet<KalkMp> KalkMp { get; set; }
        public virtual DbSet<KalkMP0> KalkMP0 { get; set; }
        public virtual DbSet<KalkMPZ> KalkMPZ { get; set; }
        public virtual DbSet<NivelMP> NivelMP { get; set; }
        public virtual DbSet<NivelMP0> NivelMP0 { get; set; }
        public virtual DbSet<KasaFP> KasaFP { get; set; }
        public virtual DbSet<KasaFPSt> KasaFPSt { get; set; }
        public virtual DbSet<Art3x> Art3x { get; set; }
        public virtual DbSet<Art3xLog> Art3xLog { get; set; }
        public virtual DbSet<Artikli> Artikli { get; set; }
        public virtual DbSet<ArtikliLog> ArtikliLog { get; set; }
        public virtual DbSet<Kategorije> Kategorije { get; set; }
        public virtual DbSet<Objekat> Objekat { get; set; }
        public virtual DbSet<Partneri> Partneri { get; set; }
        public virtual DbSet<Stanje> Stanje { get; set; }
        public virtual DbSet<Tarife> Tarife { get; set; }
        public virtual DbSet<ArtikliFP> ArtikliFP { get; set; }
        public virtual DbSet<PopisTerm> PopisTerm { get; set; }
        public virtual DbSet<Prijem> Prijem { get; set; }
        public virtual DbSet<PrijemSt> PrijemSt { get; set; }
        public virtual DbSet<Robno> Robno { get; set; }
        public virtual DbSet<RobnoStavke> RobnoStavke { get; set; }
        public virtual DbSet<Cenovnici> Cenovnici { get; set; }
        public virtual DbSet<Cenovnik> Cenovnik { get; set; }
        public virtual DbSet<CenovnikLog> CenovnikLog { get; set; }
    }
}

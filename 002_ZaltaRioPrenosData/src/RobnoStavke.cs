/*
 * Holds one line's values with a Robno reference and an Artikli reference. Protokol is a plain int
 * and is not updated when the Robno reference changes.
 */
namespace ZaltaRio.Prenos.Data
{
    using System;
    
    public partial class RobnoStavke
    {
        public int Protokol { get; set; }
        public int RedBroj { get; set; }
        public string Objekat { get; set; }
        public Nullable<decimal> Ulaz { get; set; }
        public Nullable<decimal> Izlaz { get; set; }
        public Nullable<decimal> Cena { get; set; }
        public Nullable<decimal> IznosUlaz { get; set; }
        public Nullable<decimal> IznosIzlaz { get; set; }
        public Nullable<decimal> ProdCena { get; set; }
        public Nullable<decimal> NabCena { get; set; }
        public Nullable<decimal> PlanCena { get; set; }
        public Nullable<System.DateTime> SysDatum { get; set; }
        public Nullable<decimal> Rabat { get; set; }
        /// <summary>
        /// Porez is a non-nullable bool, so it reads false until it is set.
        /// </summary>
        public bool Porez { get; set; }
        public Nullable<decimal> Stopa { get; set; }
        /// <summary>
        /// Operater is a short? here but an int? on Robno, so copying Robno's value needs an
        /// explicit cast, and numbers above 32767 do not fit.
        /// </summary>
        public Nullable<short> Operater { get; set; }
        public string Tarifa { get; set; }
        public Nullable<decimal> IznosNab { get; set; }
        public Nullable<decimal> CenaSaPdv { get; set; }
    
        public virtual Artikli Artikli { get; set; }
        public virtual Robno Robno { get; set; }
    }
}

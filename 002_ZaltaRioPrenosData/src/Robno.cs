/*
 * Holds one record's values, a Partneri reference and a set of RobnoStavke items that the
 * constructor creates empty. All members are auto-properties, so this class does not keep the
 * reference, the set and the matching numeric fields in step.
 */
namespace ZaltaRio.Prenos.Data
{
    using System;
    using System.Collections.Generic;
    
    public partial class Robno
    {
        public Robno()
        {
            this.RobnoStavke = new HashSet<RobnoStavke>();
        }
    
        public int Protokol { get; set; }
        public string Objekat { get; set; }
        public string U_Objekat { get; set; }
        public string Dokument { get; set; }
        public Nullable<short> Promena { get; set; }
        public Nullable<System.DateTime> Datum { get; set; }
        public string BrFakture { get; set; }
        public Nullable<System.DateTime> DatumFakture { get; set; }
        public Nullable<System.DateTime> Dospece { get; set; }
        public Nullable<int> Broj { get; set; }
        public Nullable<int> Protokol1 { get; set; }
        public string Opis { get; set; }
        public Nullable<decimal> Iznos { get; set; }
        public Nullable<byte> Placanje { get; set; }
        public Nullable<byte> TipkPDV { get; set; }
        public Nullable<byte> TipuPDV { get; set; }
        public Nullable<decimal> IznosPDV { get; set; }
        /// <summary>
        /// StopaPDV is a short? but StopaPDV2 is a byte?, so StopaPDV2 holds only 0 to 255. Copying
        /// StopaPDV into it needs an explicit cast, which can lose values such as 300.
        /// </summary>
        public Nullable<short> StopaPDV { get; set; }
        public Nullable<int> Operater { get; set; }
        public Nullable<System.DateTime> SysDatum { get; set; }
        public string Putnik { get; set; }
        public Nullable<byte> StopaPDV2 { get; set; }
        public Nullable<decimal> IznosPDV2 { get; set; }
    
        public virtual Partneri Partneri { get; set; }
        public virtual ICollection<RobnoStavke> RobnoStavke { get; set; }
    }
}

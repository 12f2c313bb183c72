/*
 * Owns a NivelMP navigation collection that the constructor creates empty, so new and materialized
 * instances start with a non-null set. With proxies off, it holds only rows loaded into the same
 * context. Broj is an int and Knjizeno and Popis are bools, all non-nullable.
 */
using System;
using System.Collections.Generic;

namespace ZaltaRio.Prenos.Data
{
    public partial class NivelMP0
    {
        public NivelMP0()
        {
            this.NivelMP = new HashSet<NivelMP>();
        }

        public int Broj { get; set; }
        public string Objekat { get; set; }
        public Nullable<System.DateTime> Datum { get; set; }
        public string Dokument { get; set; }
        public Nullable<decimal> Iznos { get; set; }
        public bool Knjizeno { get; set; }
        public bool Popis { get; set; }
        public Nullable<int> Protokol { get; set; }
        public Nullable<int> Promena { get; set; }
        public Nullable<int> Operater { get; set; }
        public Nullable<System.DateTime> SysDatum { get; set; }
        public Nullable<byte> Prenet { get; set; }
        public Nullable<byte> StatusD { get; set; }

        public virtual ICollection<NivelMP> NivelMP { get; set; }
    }
}

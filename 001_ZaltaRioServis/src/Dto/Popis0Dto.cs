/*
 * Holds one record's scalar fields, mostly nullable so that unset values stay null, plus a Stavke
 * collection of PopisDto rows.
 */
using System;
using System.Collections.Generic;

namespace ZaltaRio.Servis.Dto
{
    public class Popis0Dto
    {
        public int Broj { get; set; }
        public string Objekat { get; set; }
        public DateTime? Datum { get; set; }
        public string Dokument { get; set; }
        public decimal? Iznos { get; set; }
        public bool Knjizeno { get; set; }
        public int? Protokol { get; set; }
        public bool Popis { get; set; }
        public int? Promena { get; set; }
        public int? Operater { get; set; }
        public byte? Prenet { get; set; }
        public byte? StatusD { get; set; }

        public Popis0Dto()
        {
            Stavke = new HashSet<PopisDto>();
        }
        /// <summary>
        /// Starts as an empty HashSet. PopisDto has no Equals override, so the set drops only the
        /// same object added twice, not an equal copy.
        /// </summary>
        public virtual ICollection<PopisDto> Stavke { get; set; } = new HashSet<PopisDto>();
    }
}

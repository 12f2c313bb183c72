/*
 * Holds one record's values as auto-properties with no logic. It has four groups of five string
 * Konto members, one group for each of the letters R, S, Z and O, four ZiroRacun strings for the
 * same letters, and five Nullable<double> members.
 */
namespace ZaltaRio.Prenos.Data
{
    using System;
    
    public partial class Tarife
    {
        public string Tarifa { get; set; }
        public string TarifaA { get; set; }
        public string NazivTarife { get; set; }
        /// <summary>
        /// ZbirnaStopa is not computed from the other doubles here. Because these are doubles,
        /// moving a value such as 20.0 into a decimal needs an explicit cast,
        /// (decimal?)ZbirnaStopa, which keeps an unset value unset.
        /// </summary>
        public Nullable<double> ZbirnaStopa { get; set; }
        public Nullable<double> Republicki { get; set; }
        public string KontoR { get; set; }
        public string KontoR_MP { get; set; }
        public string KontoR_VP { get; set; }
        public string KontoR_KOM { get; set; }
        public string KontoR_Prenet { get; set; }
        public string KontoS { get; set; }
        public string KontoS_MP { get; set; }
        public string KontoS_VP { get; set; }
        public string KontoS_KOM { get; set; }
        public string KontoS_Prenet { get; set; }
        public string KontoZ { get; set; }
        public string KontoZ_MP { get; set; }
        public string KontoZ_VP { get; set; }
        public string KontoZ_KOM { get; set; }
        public string KontoZ_Prenet { get; set; }
        public string KontoO { get; set; }
        public string KontoO_MP { get; set; }
        public string KontoO_VP { get; set; }
        public string KontoO_KOM { get; set; }
        public string KontoO_Prenet { get; set; }
        /// <summary>
        /// Fazni is the only bool member and reads false when unset.
        /// </summary>
        public bool Fazni { get; set; }
        public Nullable<double> Savezni { get; set; }
        public Nullable<double> Poseban { get; set; }
        public Nullable<double> Opstinski { get; set; }
        public string ZiroRacunR { get; set; }
        public string ZiroRacunS { get; set; }
        public string ZiroRacunZ { get; set; }
        public string ZiroRacunO { get; set; }
    }
}

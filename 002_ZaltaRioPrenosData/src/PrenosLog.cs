/*
 * Holds one record's values as auto-properties, including a string member Sadrzaj and a byte array
 * member SadrzajBin.
 */
namespace ZaltaRio.Prenos.Data
{
    using System;
    
    public partial class PrenosLog
    {
        public int Id { get; set; }
        public string Dokument { get; set; }
        public Nullable<System.DateTime> Datum { get; set; }
        public string Centar { get; set; }
        public Nullable<int> Broj { get; set; }
        public Nullable<int> BrojOriginal { get; set; }
        public Nullable<byte> StatusD { get; set; }
        public Nullable<short> Promena { get; set; }
        public string RadnaStanica { get; set; }
        public Nullable<System.DateTime> DatumPrenosa { get; set; }
        public string Sadrzaj { get; set; }
        /// <summary>
        /// The auto-property stores the array reference itself, so later changes to the caller's
        /// array show through here.
        /// </summary>
        public byte[] SadrzajBin { get; set; }
    }
}

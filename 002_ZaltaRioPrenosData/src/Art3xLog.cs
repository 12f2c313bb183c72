/*
 * A row of two strings, a nullable Datum and an Akcija string. Kasa2011Entities exposes it as a
 * DbSet.
 */
using System;

namespace ZaltaRio.Prenos.Data
{
    public class Art3xLog
    {
        public string id { get; set; }
        public string Bar_code { get; set; }
        public DateTime? Datum { get; set; }
        public string Akcija { get; set; }
    }
}

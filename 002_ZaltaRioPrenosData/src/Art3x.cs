/*
 * Four string properties and no behavior; Kasa2011Entities exposes it as the Art3x set.
 */
namespace ZaltaRio.Prenos.Data
{
    public class Art3x
    {
        public string ID { get; set; }
        public string Bar_code { get; set; }
        public string plu_naziv { get; set; }
        public string ID_drugi { get; set; }
    }
}

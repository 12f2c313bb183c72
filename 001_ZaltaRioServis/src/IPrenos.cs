/*
 * Declares a WCF service contract whose members clients call remotely. Test takes an int and
 * returns a bool. Primi operations take a Transakcija and return one or a list. Posalji and Set
 * operations return a bool. Lookups fetch by an int sifra or a string barkod. Only members marked
 * OperationContract are exposed.
 */
using ZaltaRio.Servis.Dto;
using System.Collections.Generic;
using System.ServiceModel;

namespace ZaltaRio.Servis
{
    /// <summary>
    /// The Namespace sets the XML namespace of the contract's messages and metadata, so changing it
    /// breaks clients built against the current value.
    /// </summary>
    [ServiceContract(Namespace = "http://studiodld.ZaltaRio.Servis")]
    public interface IPrenos
    {
        [OperationContract]
        bool Test(int value);

        [OperationContract]
        List<Transakcija> PrimiKalkulacije(Transakcija transakcija);

        /// <summary>
        /// This is a separate wire operation from PrimiKalkulacije. WCF needs unique operation
        /// names, so overloads would need an explicit Name.
        /// </summary>
        [OperationContract]
        List<Transakcija> PrimiKalkulaciju1(Transakcija transakcija);

        [OperationContract]
        List<Transakcija> PrimiNivelacije(Transakcija transakcija);

        [OperationContract]
        List<Transakcija> PrimiNivelaciju1(Transakcija transakcija);

        [OperationContract]
        List<Transakcija> PrimiPopis(Transakcija transakcija);

        [OperationContract]
        List<Transakcija> PrimiPopis1(Transakcija transakcija);

        [OperationContract]
        List<Transakcija> PrimiArtikle(Transakcija transakcija);

        [OperationContract]
        List<Transakcija> PrimiArt3X(Transakcija transakcija);

        /// <summary>
        /// Unlike most Primi operations, this one returns a single Transakcija instead of a list,
        /// as PrimiKategorije does.
        /// </summary>
        [OperationContract]
        Transakcija PrimiTarife(Transakcija transakcija);

        [OperationContract]
        List<Transakcija> PrimiPartnere(Transakcija transakcija);

        [OperationContract]
        Transakcija PrimiKategorije(Transakcija transakcija);

        [OperationContract]
        List<Transakcija> PrimiCenovnik(Transakcija transakcija);

        [OperationContract]
        CenovnikPrenos VidiCenu(CenovnikPrenos cenovnik);

        [OperationContract]
        bool PosaljiPopis(Transakcija transakcija);

        /// <summary>
        /// This is the only operation with two parameters. The Popis0Dto and its Stavke rows are
        /// serialized with the Transakcija in one request.
        /// </summary>
        [OperationContract]
        bool PosaljiPopis0(Transakcija transakcija, Popis0Dto popis0);

        [OperationContract]
        bool PosaljiNivelaciju(Transakcija transakcija);

        [OperationContract]
        bool SetNivelacija(Transakcija transakcija);

        [OperationContract]
        bool SetKalkulacija(Transakcija transakcija);

        [OperationContract]
        bool SetPopis(Transakcija transakcija);

        [OperationContract]
        bool SetIzlaz(Transakcija transakcija);

        [OperationContract]
        bool PosaljiKasaFP(Transakcija transakcija);

        [OperationContract]
        bool PosaljiProdaju(Transakcija transakcija);

        [OperationContract]
        bool PosaljiKalkulaciju(Transakcija transakcija);

        [OperationContract]
        bool PosaljiZakljucenja(Transakcija transakcija);

        /// <summary>
        /// This has the same result type as ArtikliInfoBarkod. The two differ only in the key: an
        /// int sifra here, a string barkod there.
        /// </summary>
        [OperationContract]
        ArtikliPrenos ArtikliInfo(int sifra);

        [OperationContract]
        ArtikliPrenos ArtikliInfoBarkod(string barkod);

        /// <summary>
        /// Koristi se da klijenti dobiju ArtikalBarkod objekat za Barkod koji ima vise Artikala 
        /// sa istim barkodom. Korisnik na klijentu bira artikal po sifri (Artikal), sa liste.
        /// </summary>
        /// <param name="sifra">Sifra artikla</param>
        [OperationContract]
        ArtikalBarkod ArtikalBarkodInfo(int sifra);

        [OperationContract]
        Transakcija Barkodovi(Transakcija transakcija);

    }
}

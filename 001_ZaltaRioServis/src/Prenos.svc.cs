/*
 * Each service operation builds a new Dokumenti object, calls its method of the same name, then
 * checks its Greska property; failures are both broadcast through OnPoruka and written with
 * Kesiranje.LogujGresku. Outgoing documents whose SadrzajBin is longer than Helper.OutBaferSize
 * are handled in one of two ways: single-document and master-data calls split them with
 * Helper.PretvoriUListu, while bulk list calls empty them and mark them for a separate download.
 * Incoming documents whose declared SadrzajBinPaketSize is larger than the bytes in the current
 * call are collected with Kesiranje.KesirajPaket until a call carries SadrzajBinPaketPoslat. Only
 * then is the buffer returned by Kesiranje.ProcitajPaket handed on to Dokumenti. Transakcija is
 * the envelope for all of this, the other classes are smaller data contracts, and
 * PrenosDataService exposes one entity set over OData.
 */
using System;
using System.Collections.Generic;
using System.Data.Services;
using System.Data.Services.Common;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Web;
using ZaltaRio.Prenos.Data;
using System.Runtime.Serialization;
using ZaltaRio.Servis.Properties;
using ZaltaRio.Servis.Dto;

namespace ZaltaRio.Servis
{
	#region servis
	/// <summary>
	/// No instance fields; the static Poruka event is the only state shared between calls, so it is
	/// shared by every request and every instance.
	/// </summary>
	public class Prenos : IPrenos
	{
        public delegate void PorukaHendler(Object sender, string tekst);
        /// <summary>
        /// Static, so a subscriber hears messages from every Prenos instance and every concurrent
        /// request, and it stays subscribed until it removes itself.
        /// </summary>
        public static event PorukaHendler Poruka;
        public static void OnPoruka(string tekst)
        {
            // The event is copied to a local first, so an unsubscribe on another thread between
            // the null check and the call cannot cause a NullReferenceException.
            PorukaHendler handler = Poruka;
            if (handler != null)
            {
                // Subscribers always receive a null sender, because the event is static and has no
                // instance to pass.
                handler(null, tekst);
            }
            // The message is logged whether or not any handler is attached.
            Kesiranje.LogujPoruku(tekst);
        }

        public bool Test(int value)
        {
            // Returns true only for exactly 112233; every other value gives false.
            return value.Equals(112233);
        }


        public List<Transakcija> PrimiKalkulacije(Transakcija transakcija)
        {
            // Created before the Dokumenti call, so the GetSekundi value in the later message is
            // reported as the duration of that call.
            Stoperica st = new Stoperica();
            Dokumenti dok = new Dokumenti();
            
            OnPoruka(String.Format("Prijem kalkulacija za objekat: {0} od: {1} ws: {2}",
                transakcija.Centar, transakcija.Datum, transakcija.RadnaStanica));

            var kol = dok.PrimiKalkulacije(transakcija);
            // Because of the else-if, when Greska is set the list is returned exactly as Dokumenti
            // gave it (possibly null), and the size check below does not run.
            if (dok.Greska != null)
            {
                OnPoruka("Greška: " + Helper.GetError(dok.Greska));
                Kesiranje.LogujGresku(Helper.GetError(dok.Greska));
            }
            else if (kol != null)
            {
                OnPoruka(String.Format("Kalkulacije za: {0} vraćeno: {1} za: {2} ", 
                    transakcija.Centar, kol.Count, st.GetSekundi()));
                foreach (Transakcija k in kol)
                {
                    // With a hypothetical limit of 1000 bytes, a 1500-byte item is returned with
                    // null content and PaketSize -1, while a 1000-byte item passes unchanged
                    // because the test is strictly greater. Zavrseno has no DataMember, so only
                    // the null content and the -1 reach the client.
                    if (k.SadrzajBin != null && k.SadrzajBin.Length > Helper.OutBaferSize)
                    {
                        k.SadrzajBin = null;
                        k.SadrzajBinPaketSize = -1;
                        k.Zavrseno = false;
                        OnPoruka(String.Format("Kalkulacije {0} nije preneta. Mora se pojedinačno preuzeti jer je sadržaj veći od dozvoljenog ", k.Dokument));
                    }
                }
            }

            return kol;
        }

        /// <summary>
        /// Single-document fetch: returns null on error or when nothing is found, otherwise a list
        /// holding the document or its pieces.
        /// </summary>
        public List<Transakcija> PrimiKalkulaciju1(Transakcija transakcija)
        {
            Stoperica st = new Stoperica();
            Dokumenti dok = new Dokumenti();

            OnPoruka(String.Format("Prijem kalkulacije1 za objekat: {0} broj: {1} ws: {2}",
                transakcija.Centar, transakcija.Broj, transakcija.RadnaStanica));

            var kalk = dok.PrimiKalkulaciju1(transakcija);
            if (dok.Greska != null)
            {
                OnPoruka("Greška: " + Helper.GetError(dok.Greska));
                Kesiranje.LogujGresku(Helper.GetError(dok.Greska));
                return null;
            }
            if (kalk == null)
            {
                OnPoruka(String.Format("Nema Kalkulacije: {0} Dokument: {1} za: {2} ", transakcija.Centar, transakcija.Dokument, st.GetSekundi()));
                return null;
            }

            OnPoruka(String.Format("Kalkulacije za: {0} Dokument: {1} za: {2} ", transakcija.Centar, kalk.Dokument, st.GetSekundi()));

            List<Transakcija> list = new List<Transakcija>();
            // Only a document over the limit is split; anything at or under it goes back as a
            // one-element list, so callers always receive a list on success.
            if (kalk.SadrzajBin != null && kalk.SadrzajBin.Length > Helper.OutBaferSize)
            {
                list = Helper.PretvoriUListu(kalk);
            }
            else
            {
                list.Add(kalk);
            }

            return  list;
        }

        /// <summary>
        /// Same flow as PrimiKalkulacije except for the order of its checks.
        /// </summary>
        public List<Transakcija> PrimiNivelacije(Transakcija transakcija)
        {
            Stoperica st = new Stoperica();
            Dokumenti dok = new Dokumenti();
            
            OnPoruka(String.Format("Prijem nivelacija za objekat: {0} od: {1} ws: {2}",
                transakcija.Centar, transakcija.Datum, transakcija.RadnaStanica));

            var kol = dok.PrimiNivelacije(transakcija);
            if (dok.Greska != null)
            {
                OnPoruka("Greška: " + Helper.GetError(dok.Greska));
                Kesiranje.LogujGresku(Helper.GetError(dok.Greska));
            }
            // Not an else-if here, so a non-null list still gets its oversized items stripped even
            // when Greska was set and logged.
            if(kol != null)
            {
                OnPoruka(String.Format("Nivelacije za: {0} vraćeno: {1} za: {2} ",
                    transakcija.Centar,kol.Count, st.GetSekundi()));
                foreach (Transakcija k in kol)
                {
                    if (k.SadrzajBin != null && k.SadrzajBin.Length > Helper.OutBaferSize)
                    {
                        k.SadrzajBin = null;
                        k.SadrzajBinPaketSize = -1;
                        k.Zavrseno = false;
                        OnPoruka(String.Format("Nivelacija {0} nije preneta. Mora se pojedinačno preuzeti jer je sadržaj veći od dozvoljenog ", k.Dokument));
                    }
                }
            }

            return kol;
        }

        public List<Transakcija> PrimiNivelaciju1(Transakcija transakcija)
        {
            Stoperica st = new Stoperica();
            Dokumenti dok = new Dokumenti();

            OnPoruka(String.Format("Prijem Nivelacije za objekat: {0} broj: {1} ws: {2}",
                transakcija.Centar, transakcija.Broj, transakcija.RadnaStanica));

            var nivel = dok.PrimiNivelaciju1(transakcija);

            if (dok.Greska != null)
            {
                OnPoruka("Greška: " + Helper.GetError(dok.Greska));
                Kesiranje.LogujGresku(Helper.GetError(dok.Greska));
                return null;
            }
            else if (nivel != null)
            {
                OnPoruka(String.Format("Nivelacija za: {0} Dokument: {1} za: {2} ", transakcija.Centar, nivel.Dokument, st.GetSekundi()));
            }
            else
            {
                return null;
            }
            List<Transakcija> list = new List<Transakcija>();
            if (nivel.SadrzajBin != null && nivel.SadrzajBin.Length > Helper.OutBaferSize)
            {
                list = Helper.PretvoriUListu(nivel);
            }
            else
            {
                list.Add(nivel);
            }

            return list;
        }

        /// <summary>
        /// Bulk inventory fetch with the same stripping of oversized items as the other list calls.
        /// </summary>
        public List<Transakcija> PrimiPopis(Transakcija transakcija)
        {
            Stoperica st = new Stoperica();
            Dokumenti dok = new Dokumenti();

            OnPoruka(String.Format("Prijem popisa za objekat: {0} od: {1} ws: {2}",
                transakcija.Centar, transakcija.Datum, transakcija.RadnaStanica));

            var kol = dok.PrimiPopis(transakcija);
            // The list is checked before the error, so Greska is logged only when the list is
            // null; a non-null list is processed without any error message.
            if(kol != null)
            {
                OnPoruka(String.Format("Popis za: {0} vraćeno: {1} za: {2} ",
                    transakcija.Centar,kol.Count, st.GetSekundi()));
                foreach (Transakcija k in kol)
                {
                    if (k.SadrzajBin != null && k.SadrzajBin.Length > Helper.OutBaferSize)
                    {
                        k.SadrzajBin = null;
                        k.SadrzajBinPaketSize = -1;
                        k.Zavrseno = false;
                        OnPoruka(String.Format("Popis {0} nije preneta. Mora se pojedinačno preuzeti jer je sadržaj veći od dozvoljenog ", k.Dokument));
                    }
                }

            }
            else if (dok.Greska != null)
            {
                OnPoruka("Greška: " + Helper.GetError(dok.Greska));
                Kesiranje.LogujGresku(Helper.GetError(dok.Greska));
            }

            return kol;
        }
        /// <summary>
        /// Mirrors PrimiNivelaciju1: null on error or when no document exists, otherwise one
        /// document or its pieces.
        /// </summary>
        public List<Transakcija> PrimiPopis1(Transakcija transakcija)
        {
            Stoperica st = new Stoperica();
            Dokumenti dok = new Dokumenti();

            OnPoruka(String.Format("Prijem Popisa1 za objekat: {0} broj: {1} ws: {2}",
                transakcija.Centar, transakcija.Broj, transakcija.RadnaStanica));

            var popis = dok.PrimiPopis1(transakcija);

            if (dok.Greska != null)
            {
                OnPoruka("Greška: " + Helper.GetError(dok.Greska));
                Kesiranje.LogujGresku(Helper.GetError(dok.Greska));
                return null;
            }
            else if (popis != null)
            {
                OnPoruka(String.Format("Popis za: {0} Dokument: {1} za: {2} ", transakcija.Centar, popis.Dokument, st.GetSekundi()));
            }
            else
            {
                return null;
            }

            List<Transakcija> list = new List<Transakcija>();
            if (popis.SadrzajBin != null && popis.SadrzajBin.Length > Helper.OutBaferSize)
            {
                list = Helper.PretvoriUListu(popis);
            }
            else
            {
                list.Add(popis);
            }

            return list;
        }


        /// <summary>
        /// Master-data fetch: never strips content, only splits it, so a large article set reaches
        /// the client in pieces.
        /// </summary>
        public List<Transakcija> PrimiArtikle(Transakcija transakcija)
        {
            Dokumenti dok = new Dokumenti();
            Stoperica st = new Stoperica();
            OnPoruka(String.Format("Prijem artikala za objekat: {0} od: {1} ws: {2}", transakcija.Centar, transakcija.Datum, transakcija.RadnaStanica));

			var tr1 = dok.PrimiArtikle(transakcija);
			if (dok.Greska != null)
			{
                OnPoruka("Greška: " + Helper.GetError(dok.Greska));
                Kesiranje.LogujGresku(Helper.GetError(dok.Greska));
                // Returning on error means the code below only runs when Greska is null.
                return null;
            }

            // tr1.Broj is written into the message as the number sent.
            OnPoruka(String.Format("Artikli za objekat: {0} poslato: {1} za: {2} ws: {3}", transakcija.Centar, tr1.Broj, st.GetSekundi(), transakcija.RadnaStanica));

            List<Transakcija> list = new List<Transakcija>();
            if (tr1.SadrzajBin != null && tr1.SadrzajBin.Length > Helper.OutBaferSize)
            {
                list = Helper.PretvoriUListu(tr1);
            }
            else
            {
                list.Add(tr1);
            }

            return list;

        }

        /// <summary>
        /// Same as PrimiArtikle, but the success message is written after splitting, so its time
        /// includes the PretvoriUListu step.
        /// </summary>
        public List<Transakcija> PrimiArt3X(Transakcija transakcija)
        {
            Dokumenti dok = new Dokumenti();
            Stoperica st = new Stoperica();
            OnPoruka(String.Format("Prijem Art3X za objekat: {0} od: {1} ws: {2}", transakcija.Centar, transakcija.Datum, transakcija.RadnaStanica));

            var tr1 = dok.PrimiArt3x(transakcija);
            if (dok.Greska != null)
            {
                OnPoruka("Greška: " + Helper.GetError(dok.Greska));
                Kesiranje.LogujGresku(Helper.GetError(dok.Greska));
                return null;
            }
            List<Transakcija> list = new List<Transakcija>();
            if (tr1.SadrzajBin != null && tr1.SadrzajBin.Length > Helper.OutBaferSize)
            {
                list = Helper.PretvoriUListu(tr1);
            }
            else
            {
                list.Add(tr1);
            }

            OnPoruka(String.Format("Art3X za objekat: {0} vraćeno: {1} za: {2} ws: {3}", transakcija.Centar, tr1.Broj, st.GetSekundi(), transakcija.RadnaStanica));

            return list;
        }

        /// <summary>
        /// Returns a single Transakcija, never split, whatever the size of its content.
        /// </summary>
        public Transakcija PrimiTarife(Transakcija transakcija)
        {
            Dokumenti dok = new Dokumenti();
            Stoperica st = new Stoperica();
            OnPoruka(String.Format("Prijem Tarifa za objekat: {0} od: {1} ws: {2}", transakcija.Centar, transakcija.Datum, transakcija.RadnaStanica));

            var tr1 = dok.PrimiTarife(transakcija);
            if (dok.Greska != null)
            {
                OnPoruka("Greška: " + Helper.GetError(dok.Greska));
                Kesiranje.LogujGresku(Helper.GetError(dok.Greska));
            }

            // This message is written after the error branch too, because that branch does not
            // return.
            OnPoruka(String.Format("Tarifa za objekat: {0} vraćeno: {1} za: {2} ws: {3}", transakcija.Centar, tr1.Broj, st.GetSekundi(), transakcija.RadnaStanica));

            return tr1;

        }

        /// <summary>
        /// After an error the success message is skipped, but the result is still split and
        /// returned as a list.
        /// </summary>
        public List<Transakcija> PrimiPartnere(Transakcija transakcija)
        {
            Dokumenti dok = new Dokumenti();
            Stoperica st = new Stoperica();
            OnPoruka(String.Format("Prijem Partnera za objekat: {0} od: {1} ws: {2}", transakcija.Centar, transakcija.Datum, transakcija.RadnaStanica));

            var tr1 = dok.PrimiPartnere(transakcija);
            if (dok.Greska != null)
            {
                OnPoruka("Greška: " + Helper.GetError(dok.Greska));
                Kesiranje.LogujGresku(Helper.GetError(dok.Greska));
            }
            else
            {
                OnPoruka(String.Format("Partneri za objekat: {0} vraćeno: {1} za: {2} ws: {3}", transakcija.Centar, tr1.Broj, st.GetSekundi(), transakcija.RadnaStanica));
            }

            List<Transakcija> list = new List<Transakcija>();
            if (tr1.SadrzajBin != null && tr1.SadrzajBin.Length > Helper.OutBaferSize)
            {
                list = Helper.PretvoriUListu(tr1);
            }
            else
            {
                list.Add(tr1);
            }

            return list;

        }

        /// <summary>
        /// The same tr1 is returned on both paths; the success message contains no count, only the
        /// time.
        /// </summary>
        public Transakcija PrimiKategorije(Transakcija transakcija)
        {
            Dokumenti dok = new Dokumenti();
            Stoperica st = new Stoperica();
            OnPoruka(String.Format("Prijem Kategorija za objekat: {0} od: {1} ws: {2}",transakcija.Centar, transakcija.Datum, transakcija.RadnaStanica));

            var tr1 = dok.PrimiKategorije(transakcija);
            if (dok.Greska != null)
            {
                OnPoruka("Greška: " + Helper.GetError(dok.Greska));
                Kesiranje.LogujGresku(Helper.GetError(dok.Greska));
                return tr1;
            }

            OnPoruka(String.Format("Kategorije za objekat: {0} za: {1} ws: {2}", transakcija.Centar,   st.GetSekundi(), transakcija.RadnaStanica));

            return tr1;
        }


        /// <summary>
        /// Same pattern as PrimiPartnere: an error skips only the message, and the result is still
        /// split.
        /// </summary>
        public List<Transakcija> PrimiCenovnik(Transakcija transakcija)
        {
            Dokumenti dok = new Dokumenti();
            Stoperica st = new Stoperica();
            OnPoruka(String.Format("Prijem Cenovnika za objekat: {0} od: {1} ws: {2}", transakcija.Centar, transakcija.Datum, transakcija.RadnaStanica));

            var tr1 = dok.PrimiCenovnik(transakcija);
            if (dok.Greska != null)
            {
                OnPoruka("Greška: " + Helper.GetError(dok.Greska));
                Kesiranje.LogujGresku(Helper.GetError(dok.Greska));
            }

            else
            {
                OnPoruka(String.Format("Cenovnik za objekat: {0} vraćeno: {1} za: {2} ws: {3}",
                    transakcija.Centar, tr1.Broj, st.GetSekundi(), transakcija.RadnaStanica));
            }

            List<Transakcija> list = new List<Transakcija>();
            if (tr1.SadrzajBin != null && tr1.SadrzajBin.Length > Helper.OutBaferSize)
            {
                list = Helper.PretvoriUListu(tr1);
            }
            else
            {
                list.Add(tr1);
            }

            return list;
        }



        /// <summary>
        /// No timing and no request message; only a failure is reported, and whatever Dokumenti
        /// returned goes back either way.
        /// </summary>
        public CenovnikPrenos VidiCenu(CenovnikPrenos cenovnik)
        {
            Dokumenti dok = new Dokumenti();

            var cena = dok.VidiCenu(cenovnik);
            if (dok.Greska != null)
            {
                OnPoruka("Greška: " + Helper.GetError(dok.Greska));
                Kesiranje.LogujGresku(Helper.GetError(dok.Greska));
            }

            return cena;
        }


        /// <summary>
        /// Dokumenti's result is returned on both paths; Greska only decides which message is
        /// written.
        /// </summary>
        public bool PosaljiPopis0(Transakcija transakcija,Popis0Dto popis0)
        {
            Dokumenti dok = new Dokumenti();

            bool res = dok.PosaljiPopis0(transakcija, popis0);
            if (dok.Greska != null)
            {
                OnPoruka(String.Format("Greška PosaljiPopis: {0} {1}  ", transakcija.Centar, transakcija.RadnaStanica) + Helper.GetError(dok.Greska));
                Kesiranje.LogujGresku(Helper.GetError(dok.Greska));
                return res;
            }

            OnPoruka(String.Format("Primljen popis0 za objekat: {0}", transakcija.Centar));
            return res;
        }

        //***
        // šalje se popis u više delova
        public bool PosaljiPopis(Transakcija transakcija)
        {
            // SadrzajOk only tests SadrzajBin for null, and returning here is what keeps
            // SadrzajBin.Length below from dereferencing null.
            if (!transakcija.SadrzajOk)
                return false;
            Dokumenti dok = new Dokumenti();
            // SadrzajBinPaketSize carries the full content length (GetSadrzajXml rejects content
            // whose length differs from it). Example: a declared 250000 bytes sent as 100000-byte
            // pieces is cached piece by piece. A value of 0 or anything not above the current
            // length sends the bytes straight to Dokumenti.
            if(transakcija.SadrzajBinPaketSize > transakcija.SadrzajBin.Length)
            {
                bool ok = Kesiranje.KesirajPaket(transakcija);
                // Only a successfully cached piece that carries SadrzajBinPaketPoslat swaps in the
                // buffer from ProcitajPaket and continues to Dokumenti.
                if (ok && transakcija.SadrzajBinPaketPoslat)
                {
                    var buf = Kesiranje.ProcitajPaket(transakcija);
                    transakcija.SadrzajBin = buf;
                }
                else
                {
                    // An intermediate piece, or one that failed to cache, ends the call here with
                    // KesirajPaket's result, and Dokumenti is never called for it.
                    return ok;
                }
            }

            bool res = dok.PosaljiPopis(transakcija);
            if (dok.Greska != null)
            {
                OnPoruka(String.Format("Greška PosaljiPopis: {0} {1}  ", transakcija.Centar, transakcija.RadnaStanica) + Helper.GetError(dok.Greska));
                Kesiranje.LogujGresku(Helper.GetError(dok.Greska));
                return res;
            }

            OnPoruka(String.Format("Primljen popis za objekat: {0}", transakcija.Centar));
            return res;
        }


        /// <summary>
        /// Same piece protocol as PosaljiPopis; the Dokumenti object is only created once the
        /// content is complete.
        /// </summary>
        public bool PosaljiNivelaciju(Transakcija transakcija)
        {
            if (!transakcija.SadrzajOk)
                return false;
            if (transakcija.SadrzajBinPaketSize > transakcija.SadrzajBin.Length)
            {
                bool ok = Kesiranje.KesirajPaket(transakcija);
                if (ok && transakcija.SadrzajBinPaketPoslat)
                {
                    var buf = Kesiranje.ProcitajPaket(transakcija);
                    transakcija.SadrzajBin = buf;
                }
                else
                {
                    return ok;
                }
            }
            Dokumenti dok = new Dokumenti();

            bool res = dok.PosaljiNivelaciju(transakcija);
            if (dok.Greska != null)
            {
                OnPoruka(String.Format("Greška PosaljiNivelaciju: {0} {1}  ", transakcija.Centar, transakcija.RadnaStanica) + Helper.GetError(dok.Greska));
                Kesiranje.LogujGresku(Helper.GetError(dok.Greska));
                return res;
            }

            OnPoruka(String.Format("Primljena nivelacija za objekat: {0}", transakcija.Centar));
            return res;
        }

        //setuje se nivelacija
        public bool SetNivelacija(Transakcija transakcija)
        {
            Dokumenti dok = new Dokumenti();
            bool res = dok.SetNivelacija(transakcija);

            return res;
        }

        /// <summary>
        /// Like SetNivelacija, errors are not reported; the caller sees only the boolean.
        /// </summary>
        public bool SetKalkulacija(Transakcija transakcija)
        {
            Dokumenti dok = new Dokumenti();
            bool res = dok.SetKalkulacija(transakcija);

            return res;
        }

        /// <summary>
        /// Unlike SetNivelacija and SetKalkulacija, a failure here is broadcast and logged.
        /// </summary>
        public bool SetPopis(Transakcija transakcija)
        {
            Dokumenti dok = new Dokumenti();
            bool res = dok.SetPopis(transakcija);

            if (dok.Greska != null)
            {
                OnPoruka("Greška: " + Helper.GetError(dok.Greska));
                Kesiranje.LogujGresku(Helper.GetError(dok.Greska));
            }
            return res;
        }

        public bool SetIzlaz(Transakcija transakcija)
        {
            Dokumenti dok = new Dokumenti();
            bool res = dok.SetIzlaz(transakcija);
            if (dok.Greska != null)
            {
                OnPoruka("Greška: " + Helper.GetError(dok.Greska));
                Kesiranje.LogujGresku(Helper.GetError(dok.Greska));
            }
            return res;
        }

        /// <summary>
        /// No piece handling: SadrzajBin must arrive complete in one call, because its length is
        /// never compared with SadrzajBinPaketSize.
        /// </summary>
        public bool PosaljiKasaFP(Transakcija transakcija)
        {
            if (!transakcija.SadrzajOk)
                return false;
            OnPoruka(String.Format("Prijem Prodaje Kasa: {0} {1}", transakcija.Centar, transakcija.Dokument));
            Dokumenti dok = new Dokumenti();
            bool res = dok.PosaljiKasaFP(transakcija);
            if (dok.Greska != null)
            {
                OnPoruka("Greška: " + Helper.GetError(dok.Greska));
                Kesiranje.LogujGresku(Helper.GetError(dok.Greska));
            }

            return res;
        }

        /// <summary>
        /// Uses the same piece protocol as PosaljiPopis.
        /// </summary>
        public bool PosaljiProdaju(Transakcija transakcija)
        {

            if (!transakcija.SadrzajOk)
                return false;

            Dokumenti dok = new Dokumenti();
            if (transakcija.SadrzajBinPaketSize > transakcija.SadrzajBin.Length)
            {
                bool ok = Kesiranje.KesirajPaket(transakcija);
                if (ok && transakcija.SadrzajBinPaketPoslat)
                {
                    var buf = Kesiranje.ProcitajPaket(transakcija);
                    transakcija.SadrzajBin = buf;
                }
                else
                {
                    return ok;
                }
            }
            // Logged only after the content is complete, so intermediate pieces produce no
            // message.
            OnPoruka(String.Format("Prijem Prodaje: {0} dokument: {1}", transakcija.Centar, transakcija.Dokument));
            bool res = dok.PosaljiProdaju(transakcija);

            if (dok.Greska != null)
            {
                OnPoruka("Greška: " + Helper.GetError(dok.Greska));
                Kesiranje.LogujGresku(Helper.GetError(dok.Greska));
            }

            return res;
        }

        /// <summary>
        /// After reassembly, Dokumenti's result is returned directly with no Greska check, so a
        /// failure here is neither broadcast nor logged.
        /// </summary>
        public bool PosaljiKalkulaciju(Transakcija transakcija)
        {
            if (!transakcija.SadrzajOk)
                return false;

            if (transakcija.SadrzajBinPaketSize > transakcija.SadrzajBin.Length)
            {
                var ok = Kesiranje.KesirajPaket(transakcija);
                if (ok && transakcija.SadrzajBinPaketPoslat)
                {
                    var buf = Kesiranje.ProcitajPaket(transakcija);
                    transakcija.SadrzajBin = buf;
                }

                else
                {
                    return ok;
                }
            }
            OnPoruka(String.Format("Prijem kalkulacije: {0} dokument: {1}", transakcija.Centar, transakcija.Dokument));
            Dokumenti dok = new Dokumenti();

            return dok.PosaljiKalkulaciju(transakcija);
        }

        /// <summary>
        /// Single-call upload like PosaljiKasaFP, with errors broadcast and logged.
        /// </summary>
        public bool PosaljiZakljucenja(Transakcija transakcija)
        {
            if (!transakcija.SadrzajOk)
                return false;
            OnPoruka(String.Format("Prijem Zaključenja: {0} datum: {1}", transakcija.Centar, transakcija.Datum));
            Dokumenti dok = new Dokumenti();
            bool res = dok.PosaljiZakljucenja(transakcija);
            if (dok.Greska != null)
            {
                OnPoruka("Greška: " + Helper.GetError(dok.Greska));
                Kesiranje.LogujGresku(Helper.GetError(dok.Greska));
            }

            return res;
        }
        
        /// <summary>
        /// No error handling: whatever Dokumenti returns, null included, goes back unchanged.
        /// </summary>
        public ArtikliPrenos ArtikliInfo(int sifra)
        {
            Dokumenti dok = new Dokumenti();
            ArtikliPrenos art = dok.ArtikliInfo(sifra);
            return art;
        }

        public ArtikliPrenos ArtikliInfoBarkod(string barkod)
        {
            Dokumenti dok = new Dokumenti();
            ArtikliPrenos art = dok.ArtikliInfoBarkod(barkod);
            return art;
        }

        /// <summary>
        /// Sifra is always echoed back; Barkod stays null when the lookup returns null, so callers
        /// get an object even for an unknown code.
        /// </summary>
        public ArtikalBarkod ArtikalBarkodInfo(int sifra)
        {
            Dokumenti dok = new Dokumenti();
            ArtikliPrenos art = dok.ArtikliInfo(sifra);
            ArtikalBarkod artikal = new ArtikalBarkod();
            if (art == null)
            {
                artikal.Sifra = sifra;
            }
            else
            {
                artikal.Sifra = sifra;
                artikal.Barkod = art.Barkod;
            }
            return artikal;
        }


        /// <summary>
        /// Returned whole, without splitting, whatever its size.
        /// </summary>
        public Transakcija Barkodovi(Transakcija transakcija)
        {
            Dokumenti dok = new Dokumenti();

            var tr1 = dok.Barkodovi(transakcija);
            if (dok.Greska != null)
            {
                OnPoruka("Greška: " + Helper.GetError(dok.Greska));
                Kesiranje.LogujGresku(Helper.GetError(dok.Greska));
            }

            return tr1;

        }






    }

    #endregion



    /// <summary>
    /// Envelope for every transfer; Zavrseno and SadrzajOk have no DataMember and never travel over
    /// the wire.
    /// </summary>
    [DataContract(Namespace = "http://servis.example")]
    public class Transakcija
    {
        /// <summary>
        /// DataContractSerializer does not run constructors on deserialization, so these defaults
        /// apply only to objects built in code. A received message missing Id or Datum gets 0 and
        /// DateTime.MinValue instead.
        /// </summary>
        public Transakcija()
        {
            Id = 1;
            Promena = 0;
            StatusD = 0;
            Datum = DateTime.Now;
            DatumPrenosa = DateTime.Now;
        }

        [DataMember]
        public int Id { get; set; }
        [DataMember]
        public string Dokument { get; set; }
        [DataMember]
        public DateTime Datum { get; set; }
        [DataMember]
        public string Centar { get; set; }
        [DataMember]
        public int Broj { get; set; }
        [DataMember]
        public int BrojOriginal { get; set; }
        [DataMember]
        public byte StatusD { get; set; }
        [DataMember]
        public Int16 Promena { get; set; }
        [DataMember]
        public string RadnaStanica { get; set; }
        [DataMember]
        public DateTime DatumPrenosa { get; set; }
        [DataMember]
        public string Sadrzaj { get; set; }
        [DataMember]
        public byte[] SadrzajBin { get; set; }
        /// <summary>
        /// 0 means content not sent in pieces; a value above SadrzajBin.Length marks a piece; -1 is
        /// set on outgoing items whose content was removed.
        /// </summary>
        [DataMember]
        public int SadrzajBinPaketSize { get; set; }
        /// <summary>
        /// Set on the call that carries the last piece; the Posalji methods only continue to
        /// Dokumenti when it is true and caching succeeded.
        /// </summary>
        [DataMember]
        public bool SadrzajBinPaketPoslat { get; set; }
        /// <summary>
        /// Server-side only: set to false on stripped items but never serialized.
        /// </summary>
        public bool Zavrseno { get; set; }

        /// <summary>
        /// Only tests for non-null bytes; an empty array still counts as present.
        /// </summary>
        public bool SadrzajOk
        {
            get { return SadrzajBin != null; }
        }

        /// <summary>
        /// Overwritten on every call, so it holds the last result and is never read as a cache.
        /// </summary>
        private string _sadrzajXml;
        public string GetSadrzajXml()
        {
            try
            {
                if(SadrzajBin == null)
                    return null;
                // Partial content gives null: with PaketSize 5000 and 2000 bytes present the
                // length check fails. PaketSize 0 or -1 skips the check and unpacks whatever is
                // there.
                if (SadrzajBinPaketSize > 0 && SadrzajBin.Length != SadrzajBinPaketSize)
                    return null;
                // Any exception from UnZipString, such as bytes that are not valid compressed
                // data, is caught below and turned into a null result.
                _sadrzajXml = Helper.UnZipString(SadrzajBin);
            }
            catch (Exception)
            {
                _sadrzajXml = null;
            }
            return _sadrzajXml;
        }

    }

    /// <summary>
    /// Most numeric fields are nullable so that a missing value can be told apart from zero.
    /// </summary>
    [DataContract(Namespace = "http://servis.example")]
    public class ArtikliPrenos
    {
        [DataMember]
        public int Sifra { get; set; }
        [DataMember]
        public string Artikal { get; set; }
        [DataMember]
        public string Barkod { get; set; }
        [DataMember]
        public string NazivArtikla { get; set; }
        [DataMember]
        public string JM { get; set; }
        [DataMember]
        public string Tarifa { get; set; }
        [DataMember]
        public int PluFP { get; set; }
        [DataMember]
        public decimal? Cena { get; set; }
        [DataMember]
        public bool? Decimale { get; set; }
        [DataMember]
        public bool? SlobodnaCena { get; set; }
        [DataMember]
        public string Dobavljac { get; set; }
        [DataMember]
        public string SifraKodDobavljaca { get; set; }
        [DataMember]
        public int? Tip { get; set; }
        [DataMember]
        public int? Grupa { get; set; }
        [DataMember]
        public int? Kategorija { get; set; }
        [DataMember]
        public string Zemlja { get; set; }
        [DataMember]
        public string ZemljaUvoza { get; set; }
        [DataMember]
        public short? Grama { get; set; }
        [DataMember]
        public string Velicina { get; set; }
        [DataMember]
        public string Boja { get; set; }
        [DataMember]
        public int? BrendID { get; set; }
        [DataMember]
        public int? SezonaID { get; set; }
        [DataMember]
        public int? KolekcijaID { get; set; }
        [DataMember]
        public decimal? MPCena { get; set; }
        [DataMember]
        public decimal? NabCena { get; set; }
        [DataMember]
        public decimal? FakCena { get; set; }
        [DataMember]
        public decimal? Rabat { get; set; }
        [DataMember]
        public string Proizvodjac { get; set; }
        [DataMember]
        public string ProizvodjacIme { get; set; }
    }

    /// <summary>
    /// Reply shape for ArtikalBarkodInfo; Barkod may be null.
    /// </summary>
    [DataContract(Namespace = "http://servis.example")]
    public class ArtikalBarkod
    {
        [DataMember]
        public int Sifra { get; set; }
        [DataMember]
        public string Barkod { get; set; }
    }


    [DataContract(Namespace = "http://servis.example")]
    public class CenovnikPrenos
    {
        /// <summary>
        /// IsRequired makes deserialization fail when any of these three members is absent, and
        /// Order fixes their element order in the message.
        /// </summary>
        [DataMember(IsRequired = true, Order = 0)]
        public string CenovnikId { get; set; }
        [DataMember(IsRequired = true, Order = 1)]
        public int Sifra { get; set; }
        [DataMember(IsRequired = true, Order = 2)]
        public decimal Cena { get; set; }

    }

  


    #region dataservice
    /// <summary>
    /// OData endpoint over Kasa2011Entities, separate from the Prenos operations above.
    /// </summary>
    public class PrenosDataService : DataService<Kasa2011Entities>
    {
        // This method is called only once to initialize service-wide policies.
        public static void InitializeService(DataServiceConfiguration config)
        {
            // Only PrenosLog is opened, with full read and write rights; entity sets without a
            // rule stay inaccessible by default.
            config.SetEntitySetAccessRule("PrenosLog", EntitySetRights.All);
            // Caps the OData protocol at version 2 for requests and responses.
            config.DataServiceBehavior.MaxProtocolVersion = DataServiceProtocolVersion.V2;
        }
    }

    #endregion
}

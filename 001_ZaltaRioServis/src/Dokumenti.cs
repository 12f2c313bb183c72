/*
 * Exchanges retail documents and master data between remote points and the Kasa2011Entities
 * database, and every method opens and disposes its own context. The Posalji methods log the
 * incoming envelope to PrenosLog first. Most of them then deserialize its XML with
 * DataContractSerializer, skip a document already stored under the same Dokument and Objekat, and
 * insert a new one numbered as the highest Broj plus one. The Primi methods select rows by the
 * envelope's Centar, Datum, Broj or Sadrzaj, serialize them with Helper.ToXml and return them
 * zipped in SadrzajBin. The Set methods update the status of a stored document found by Dokument
 * and Centar. The constructor first widens a PrenosLog column if needed, and the only state shared
 * between calls is _greska, which catch blocks fill instead of rethrowing.
 */
using ZaltaRio.Prenos.Data;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using Dapper;

namespace ZaltaRio.Servis
{
    /// <summary>
    /// Each instance runs the PrenosLog schema check once, when it is constructed. Because no
    /// method keeps a context between calls, one instance can serve any sequence of calls, and no
    /// method depends on another having run first.
    /// </summary>
    public class Dokumenti
    {
        /// <summary>
        /// Holds the last exception caught by any method, including failed log writes. It is set to
        /// null only in the constructor, so a later successful call leaves an earlier error in
        /// place. Read it right after the call that failed.
        /// </summary>
        private Exception _greska;

        public Dokumenti()
        {
            _greska = null;
            // The schema check runs before any other method can be used. An exception from it is
            // not caught, so it escapes from the constructor and no instance is created.
            ProveriBazu();
        }

        /// <summary>
        /// Widens PrenosLog.Dokument to nvarchar(50) when it is narrower. COL_LENGTH returns the
        /// size in bytes, and nvarchar(50) takes 100 bytes. An nvarchar(20) column reports 40 and
        /// passes the test, while nvarchar(50) or wider reports 100 or more and is left alone.
        /// </summary>
        private void ProveriBazu()
        {
            using (var ent = new Kasa2011Entities())
            {
                // Dapper runs its query on the context's own connection, which is opened here
                // first if it is closed. The using block disposes the context when the check ends.
                var conn = ent.Database.Connection;
                if (conn.State != System.Data.ConnectionState.Open)
                    conn.Open();
                
                // The count is mapped onto KalkMP0 only to read it back through the Broj alias.
                // The WHERE clause does not depend on the row, so the count is either every row of
                // PrenosLog or 0. An empty table therefore gives 0 and skips the ALTER. A missing
                // column makes COL_LENGTH null, the comparison fails for every row, and the count
                // is also 0.
                var provera = conn.QueryFirstOrDefault<KalkMP0>("SELECT COUNT(*) AS Broj FROM dbo.PrenosLog where COL_LENGTH('PrenosLog','Dokument') < 100");
                if (provera != null && provera.Broj > 0)
                {
                    // The ALTER runs as its own command through the same context. Widening the
                    // column keeps the values already stored.
                    ent.Database.ExecuteSqlCommand("ALTER TABLE dbo.PrenosLog ALTER COLUMN Dokument nvarchar(50)");
                }
            }
        }

        /// <summary>
        /// Returns the stored exception; see _greska for when it is cleared.
        /// </summary>
        public Exception Greska => _greska;


        /// <summary>
        /// Stores one count document received as XML. It returns true both when a new Popis0 is
        /// inserted and when one with the same Dokument and Objekat already exists, so a resend is
        /// not reported as an error. False means an exception, which Greska then holds.
        /// </summary>
        public bool PosaljiPopis(Transakcija transakcija)
        {
            try
            {
                // The envelope is logged with its zipped content before any parsing, so malformed
                // or duplicate documents still leave a PrenosLog row. A failure while logging is
                // only stored in _greska and does not stop the import.
                LogujPrenos(transakcija);
                MemoryStream stream =
                    new MemoryStream(Encoding.UTF8.GetBytes(transakcija.GetSadrzajXml()));
                XmlDictionaryReader reader =
                    XmlDictionaryReader.CreateTextReader(stream, new XmlDictionaryReaderQuotas());
                // ReadObject with verifyObjectName true throws when the root element does not
                // match the data contract name of Popis0, and that exception lands in the catch
                // block below.
                DataContractSerializer ser = new DataContractSerializer(typeof(Popis0));
                Popis0 lokDok = (Popis0) ser.ReadObject(reader, true);
                reader.Close();
                stream.Close();

                using (Kasa2011Entities ent = new Kasa2011Entities())
                {
                    // Reads the highest Broj in the table. When the table is empty, FirstOrDefault
                    // returns the default of int, which is 0. Adding one gives the new number:
                    // with 41 stored it becomes 42, and with no rows it becomes 1.
                    var maxBroj = ent.Popis0.OrderByDescending(p => p.Broj).Select(p => p.Broj).FirstOrDefault();
                    int noviBroj = 0;
                    if (maxBroj != 0)
                    {
                        noviBroj = maxBroj;
                    }

                    noviBroj++;
                    // The duplicate check on the pair Dokument and Objekat runs after the number
                    // is computed. A match returns true without writing anything, and the computed
                    // number is dropped.
                    var postojecaTransakcija = ent.Popis0.Where(p => p.Dokument == lokDok.Dokument)
                        .Where(p => p.Objekat == lokDok.Objekat).FirstOrDefault();
                    if (postojecaTransakcija != null)
                        return true;



                    // Overwrites the values the sender supplied. The document arrives unbooked,
                    // with Protokol cleared and in state StatusD 0, Prenet 4 until the second save
                    // below.
                    lokDok.Broj = noviBroj;
                    lokDok.Protokol = 0;
                    lokDok.Knjizeno = false;
                    lokDok.StatusD = 0;
                    lokDok.Prenet = 4;
                    // Every line is reset as well. KKolicina and kIznos are zeroed, and Iznos is
                    // recomputed as Kolicina times Cena, with a missing value counted as 0,
                    // rounded to two decimals. For example, 4 × 2.499 = 9.996 becomes 10.00, and a
                    // line with no Cena gets 0.
                    foreach (Popis stavka in lokDok.Popis1)
                    {
                        stavka.Protokol = 0;
                        stavka.KKolicina = 0;
                        stavka.kIznos = 0;
                        stavka.Iznos = Math.Round((stavka.Kolicina ?? 0) * (stavka.Cena ?? 0), 2);
                    }



                    // Adding the header also adds the lines reachable through Popis1. The one
                    // SaveChanges therefore inserts the whole document in the transaction Entity
                    // Framework opens for that call.
                    ent.Popis0.Add(lokDok);
                    ent.SaveChanges();

                    // A second save changes the inserted row to StatusD 1, Prenet 5 as an UPDATE.
                    // If this save fails, the row stays in state 0/4 and the method returns false.
                    // A later resend then finds the row through the duplicate check and returns
                    // true.
                    lokDok.StatusD = 1;
                    lokDok.Prenet = 5;
                    ent.SaveChanges();
                }

                return true;
            }
            catch (Exception e)
            {
                // Every failure, from XML parsing to the database, ends here. The exception is
                // kept for Greska, and the caller only sees false.
                _greska = e;
                return false;
            }
        }

        /// <summary>
        /// Stores one sales document of type Izlaz0 by the same steps as PosaljiPopis: log,
        /// deserialize and number it as max+1. A duplicate by Dokument and Objekat returns true. A
        /// new one is inserted in state 0/4 and then updated to 1/5.
        /// </summary>
        public bool PosaljiProdaju(Transakcija transakcija)
        {
            try
            {
                LogujPrenos(transakcija);
                MemoryStream stream =
                    new MemoryStream(Encoding.UTF8.GetBytes(transakcija.GetSadrzajXml()));
                XmlDictionaryReader reader =
                    XmlDictionaryReader.CreateTextReader(stream, new XmlDictionaryReaderQuotas());
                DataContractSerializer ser = new DataContractSerializer(typeof(Izlaz0));
                Izlaz0 lokDok = (Izlaz0) ser.ReadObject(reader, true);
                reader.Close();
                stream.Close();
                
                using (Kasa2011Entities ent = new Kasa2011Entities())
                {
                    var maxBroj = ent.Izlaz0.OrderByDescending(p => p.Broj).Select(p => p.Broj).FirstOrDefault();
                    int noviBroj = 0;
                    if (maxBroj != 0)
                    {
                        noviBroj = maxBroj;
                    }

                    noviBroj++;
                    var postojecaTransakcija = ent.Izlaz0.Where(p => p.Dokument == lokDok.Dokument)
                        .Where(p => p.Objekat == lokDok.Objekat).FirstOrDefault();
                    if (postojecaTransakcija != null)
                        return true;


                    lokDok.Broj = noviBroj;
                    lokDok.Knjizeno = false;
                    lokDok.Protokol = 0;
                    lokDok.StatusD = 0;
                    lokDok.Prenet = 4;
                    // Lines only get Protokol cleared and Knjizeno set to false. Unlike count
                    // lines, they keep their amounts as sent.
                    foreach (Izlaz stavka in lokDok.Izlaz)
                    {
                        stavka.Protokol = 0;
                        stavka.Knjizeno = false;
                    }

                    ent.Izlaz0.Add(lokDok);
                    ent.SaveChanges();
                    // The thread waits 50 ms between the insert and the status update, and the
                    // context stays open for that time.
                    System.Threading.Thread.Sleep(50);
                    lokDok.StatusD = 1;
                    lokDok.Prenet = 5;
                    ent.SaveChanges();
                }

                return true;
            }
            catch (Exception e)
            {
                _greska = e;
                return false;
            }
        }

        /// <summary>
        /// Returns every booked KalkMP0 of the envelope's Centar dated on or after its Datum, each
        /// packed into its own Transakcija. The list is empty when nothing matches and null when
        /// the query fails, with the exception kept in Greska.
        /// </summary>
        public List<Transakcija> PrimiKalkulacije(Transakcija transakcija)
        {
            try
            {
                var lista = new List<Transakcija>();
                using (var ent = new Kasa2011Entities())
                {
                    // Include loads the KalkMp lines with each header, so Helper.ToXml serializes
                    // them together. The status filter depends on the request: StatusD 0 selects
                    // only documents in state 0 or 7, and any other value accepts every StatusD of
                    // 0 or more. SetKalkulacija moves 7 to 8 and any other state to 1, so a marked
                    // document drops out of the StatusD 0 request.
                    foreach (var kalk0 in ent.KalkMP0.Include("KalkMp")
                                 .Where(k => k.Objekat == transakcija.Centar && k.Datum >= transakcija.Datum)
                                 .Where(k => k.Knjizeno)
                                 .Where(k => transakcija.StatusD == 0 ? (k.StatusD == 0 || k.StatusD == 7) : k.StatusD >= 0)
                                 .ToList())
                    {
                        // Copies header fields into the envelope. A null Datum falls back to today
                        // and a null Promena to 105. RadnaStanica is the name of the machine
                        // running this code, not the requester's.
                        var trans = new Transakcija
                        {
                            Broj = kalk0.Broj,
                            BrojOriginal = kalk0.Broj,
                            Dokument = kalk0.Dokument,
                            Datum = kalk0.Datum ?? DateTime.Today,
                            Centar = kalk0.Objekat,
                            DatumPrenosa = DateTime.Now,
                            Promena = (short)(kalk0.Promena ?? 105),
                            RadnaStanica = Environment.MachineName,
                            Sadrzaj = "KalkMP0",
                        };
                        var xml = Helper.ToXml(kalk0);
                        // Zavrseno is set true on each envelope in the four KalkMP0 methods. The
                        // NivelMP and Popis methods leave it unset.
                        trans.SadrzajBin = Helper.ZipString(xml);
                        trans.Zavrseno = true;
                        lista.Add(trans);
                    }
                }

                return lista;
            }
            catch (Exception exc)
            {
                _greska = exc;
                return null;
            }
        }

        /// <summary>
        /// Fetches a single booked KalkMP0 by Broj and Centar, using the same status rule as
        /// PrimiKalkulacije. It returns null both when nothing matches and on error, so only Greska
        /// tells the two apart.
        /// </summary>
        public Transakcija PrimiKalkulaciju1(Transakcija transakcija)
        {
            try
            {
                using (var ent = new Kasa2011Entities())
                {
                    var kalk0 = ent.KalkMP0.Include("KalkMp")
                        .Where(k => k.Broj == transakcija.Broj && k.Objekat == transakcija.Centar)
                        .Where(k => k.Knjizeno)
                        .Where(k => transakcija.StatusD == 0 ? (k.StatusD == 0 || k.StatusD == 7) : k.StatusD >= 0)
                        .FirstOrDefault();
                    if (kalk0 == null)
                        return null;

                    var trans = new Transakcija
                    {
                        Broj = kalk0.Broj,
                        BrojOriginal = kalk0.Broj,
                        Dokument = kalk0.Dokument,
                        Datum = kalk0.Datum ?? DateTime.Today,
                        Centar = kalk0.Objekat,
                        DatumPrenosa = DateTime.Now,
                        Promena = (short)(kalk0.Promena ?? 105),
                        RadnaStanica = Environment.MachineName,
                        Sadrzaj = "KalkMP0",
                    };
                    var xml = Helper.ToXml(kalk0);
                    trans.SadrzajBin = Helper.ZipString(xml);
                    trans.Zavrseno = true;
                    return trans;
                }
            }
            catch (Exception exc)
            {
                _greska = exc;
                return null;
            }
        }

        /// <summary>
        /// Lists transfer documents addressed to the envelope's Centar. The match is on U_Objekat
        /// rather than Objekat, only Promena 107 qualifies, and the rest of the filter is as in
        /// PrimiKalkulacije.
        /// </summary>
        public List<Transakcija> PrimiKalkulacijePrenosList(Transakcija transakcija)
        {
            try
            {
                var lista = new List<Transakcija>();
                using (var ent = new Kasa2011Entities())
                {
                    foreach (var kalk0 in ent.KalkMP0.Include("KalkMp").Where(k => k.U_Objekat == transakcija.Centar && k.Datum >= transakcija.Datum)
                        .Where(k => k.Promena == 107)
                        .Where(k => k.Knjizeno)
                        .Where(k => transakcija.StatusD == 0 ? (k.StatusD == 0 || k.StatusD == 7) : k.StatusD >= 0)
                        .ToList())
                    {
                        // Centar in the envelope is the sending object, kalk0.Objekat, not the
                        // receiving Centar used in the filter. Sadrzaj is KalkMP0Prenos here,
                        // while the single-document PrimiKalkulacijuPrenos1 labels its result
                        // KalkMP0.
                        var trans = new Transakcija
                        {
                            Broj = kalk0.Broj,
                            BrojOriginal = kalk0.Broj,
                            Dokument = kalk0.Dokument,
                            Datum = kalk0.Datum ?? DateTime.Today,
                            Centar = kalk0.Objekat,
                            DatumPrenosa = DateTime.Now,
                            Promena = (short)(kalk0.Promena ?? 105),
                            RadnaStanica = Environment.MachineName,
                            Sadrzaj = "KalkMP0Prenos",
                        };
                        var xml = Helper.ToXml(kalk0);
                        trans.SadrzajBin = Helper.ZipString(xml);
                        trans.Zavrseno = true;
                        lista.Add(trans);
                    }
                }

                return lista;
            }
            catch (Exception exc)
            {
                _greska = exc;
                return null;
            }
        }

        /// <summary>
        /// Fetches one booked KalkMP0 by Broj, addressed to Centar through U_Objekat. Unlike the
        /// list method, it does not require Promena 107. Its envelope carries Sadrzaj KalkMP0 and
        /// the sending Objekat as Centar.
        /// </summary>
        public Transakcija PrimiKalkulacijuPrenos1(Transakcija transakcija)
        {
            try
            {
                using (var ent = new Kasa2011Entities())
                {
                    var kalk0 = ent.KalkMP0.Include("KalkMp")
                        .Where(k => k.Broj == transakcija.Broj && k.U_Objekat == transakcija.Centar)
                        .Where(k => k.Knjizeno)
                        .Where(k => transakcija.StatusD == 0 ? (k.StatusD == 0 || k.StatusD == 7) : k.StatusD >= 0)
                        .FirstOrDefault();
                    if (kalk0 == null)
                        return null;

                    var trans = new Transakcija
                    {
                        Broj = kalk0.Broj,
                        BrojOriginal = kalk0.Broj,
                        Dokument = kalk0.Dokument,
                        Datum = kalk0.Datum ?? DateTime.Today,
                        Centar = kalk0.Objekat,
                        DatumPrenosa = DateTime.Now,
                        Promena = (short)(kalk0.Promena ?? 105),
                        RadnaStanica = Environment.MachineName,
                        Sadrzaj = "KalkMP0",
                    };
                    var xml = Helper.ToXml(kalk0);
                    trans.SadrzajBin = Helper.ZipString(xml);
                    trans.Zavrseno = true;
                    return trans;
                }
            }
            catch (Exception exc)
            {
                _greska = exc;
                return null;
            }
        }

        /// <summary>
        /// Returns Art3x rows chosen by the request's Sadrzaj, zipped into a new envelope that
        /// echoes Sadrzaj, Datum, RadnaStanica and Centar. Any other Sadrzaj gives an envelope with
        /// no content and Broj left at its default, and that envelope is still logged.
        /// </summary>
        public Transakcija PrimiArt3x(Transakcija transakcija)
        {
            var trans = new Transakcija
            {
                Sadrzaj = transakcija.Sadrzaj,
                Datum = transakcija.Datum,
                RadnaStanica = transakcija.RadnaStanica,
                Centar = transakcija.Centar,
            };
            try
            {
                using (var ent = new Kasa2011Entities())
                {
                    // Art3xNovi and NoviArt are treated alike, and the comparison is
                    // case-sensitive. A null Sadrzaj throws into the catch block, which puts the
                    // exception message into Sadrzaj.
                    if (transakcija.Sadrzaj.Equals("Art3xNovi") || transakcija.Sadrzaj.Equals("NoviArt"))
                    {
                        // The window starts 15 days before the request's Datum, keeping its time
                        // of day: a Datum at noon gives a cutoff at noon 15 days earlier. Every
                        // Art3x whose ID appears in Art3xLog since then is sent.
                        var dan = transakcija.Datum.AddDays(-15);
                        // novi artikli od datuma
                        var qSifre = ent.Art3xLog.Where(artLog => artLog.Datum >= dan).Select(artLog => artLog.id);
                        
                        // qSifre never runs on its own. Contains turns it into a subquery, so the
                        // selection happens in a single SQL statement.
                        var lista = ent.Art3x.Where(a => qSifre.Contains(a.ID)).ToList();
                        // Broj carries the row count and BrojOriginal is 0, the same convention as
                        // in every other master-data method here.
                        trans.Broj = lista.Count;
                        trans.BrojOriginal = 0;
                        trans.SadrzajBin = Helper.ZipString(Helper.ToXml(lista));
                    }
                    else if (transakcija.Sadrzaj.Equals("Svi"))
                    {
                        var lista = ent.Art3x.ToList();
                        trans.Broj = lista.Count;
                        trans.BrojOriginal = 0;
                        trans.SadrzajBin = Helper.ZipString(Helper.ToXml(lista));
                    }
                }

                // Logged with upisSadrzaja false, so PrenosLog keeps the envelope fields but not
                // the zipped list.
                LogujPrenos(trans, false);
                return trans;
            }
            catch (Exception exc)
            {
                _greska = exc;
                // On failure the caller still gets an envelope, with the exception text in place
                // of the requested Sadrzaj.
                trans.Sadrzaj = exc.Message;
                return trans;
            }
        }

        /// <summary>
        /// Sends the whole Tarife table, whatever the Centar or Datum. Unlike PrimiArt3x,
        /// PrimiKategorije and PrimiPartnere, a failure leaves Sadrzaj as requested, so the caller
        /// sees only the missing content and Greska.
        /// </summary>
        public Transakcija PrimiTarife(Transakcija transakcija)
        {
            var trans = new Transakcija
            {
                Sadrzaj = transakcija.Sadrzaj,
                Datum = transakcija.Datum,
                DatumPrenosa = DateTime.Now,
                RadnaStanica = transakcija.RadnaStanica,
                Centar = transakcija.Centar,
            };
            try
            {
                using (var ent = new Kasa2011Entities())
                {
                    var lista = ent.Tarife.ToList();
                    trans.Broj = lista.Count;
                    trans.BrojOriginal = 0;
                    trans.Centar = transakcija.Centar;
                    trans.SadrzajBin = Helper.ZipString(Helper.ToXml(lista));
                }
                LogujPrenos(trans, false);
                return trans;
            }
            catch (Exception exc)
            {
                _greska = exc;
                return trans;
            }
        }

        /// <summary>
        /// Sends the whole Kategorije table, with the same envelope, logging and error reporting as
        /// PrimiArt3x.
        /// </summary>
        public Transakcija PrimiKategorije(Transakcija transakcija)
        {
            var trans = new Transakcija
            {
                Sadrzaj = transakcija.Sadrzaj,
                Datum = transakcija.Datum,
                DatumPrenosa = DateTime.Now,
                RadnaStanica = transakcija.RadnaStanica,
                Centar = transakcija.Centar,
            };
            try
            {
                using (var ent = new Kasa2011Entities())
                {
                    var lista = ent.Kategorije.ToList();
                    trans.Broj = lista.Count;
                    trans.BrojOriginal = 0;
                    trans.SadrzajBin = Helper.ZipString(Helper.ToXml(lista));
                }
                LogujPrenos(trans, false);
                return trans;
            }
            catch (Exception exc)
            {
                _greska = exc;
                trans.Sadrzaj = exc.Message;
                return trans;
            }
        }

        /// <summary>
        /// Sends partners that either have a nonzero Bonitet or appear as Partner on any KalkMP0 of
        /// any object. The request's Centar does not narrow the list.
        /// </summary>
        public Transakcija PrimiPartnere(Transakcija transakcija)
        {
            var trans = new Transakcija
            {
                Sadrzaj = transakcija.Sadrzaj,
                Datum = transakcija.Datum,
                RadnaStanica = transakcija.RadnaStanica,
                Centar = transakcija.Centar,
            };
            try
            {
                using (var ent = new Kasa2011Entities())
                {
                    //  na osnovu partnera u robnom prometu (kalk)
                    var qKalk = ent.KalkMP0.Select(k => k.Partner).Distinct();
                    // The subquery is used only through Contains, so a partner named on many
                    // calculations is still listed once, as its single Partneri row.
                    var lista = ent.Partneri.Where(a => a.Bonitet != 0 || qKalk.Contains(a.Partner)).ToList();
                    trans.Broj = lista.Count;
                    trans.BrojOriginal = 0;
                    trans.SadrzajBin = Helper.ZipString(Helper.ToXml(lista));
                }

                LogujPrenos(trans, false);
                return trans;
            }
            catch (Exception exc)
            {
                _greska = exc;
                trans.Sadrzaj = exc.Message;
                return trans;
            }
        }

        /// <summary>
        /// Lists booked NivelMP0 documents of Centar dated on or after Datum, like PrimiKalkulacije
        /// but with a narrower status rule. A request with StatusD 0 matches only StatusD 0, with
        /// no 7 case.
        /// </summary>
        public List<Transakcija> PrimiNivelacije(Transakcija transakcija)
        {
            try
            {
                var lista = new List<Transakcija>();
                using (var ent = new Kasa2011Entities())
                {
                    foreach (var nivelMP0 in ent.NivelMP0.Include("NivelMP")
                                 .Where(k => k.Objekat == transakcija.Centar && k.Datum >= transakcija.Datum).Where(k => k.Knjizeno)
                                 .Where(k => transakcija.StatusD == 0 ? k.StatusD == 0 : k.StatusD >= 0)
                                 .ToList())
                    {
                        // A null Promena falls back to 105 and a null Datum to today, as in the
                        // calculation methods.
                        var trans = new Transakcija
                        {
                            Broj = nivelMP0.Broj,
                            BrojOriginal = nivelMP0.Broj,
                            Dokument = nivelMP0.Dokument,
                            Datum = nivelMP0.Datum ?? DateTime.Today,
                            Centar = nivelMP0.Objekat,
                            DatumPrenosa = DateTime.Now,
                            Promena = (short)(nivelMP0.Promena ?? 105),
                            RadnaStanica = Environment.MachineName,
                            Sadrzaj = "NivelMP",
                        };
                        var xml = Helper.ToXml(nivelMP0);
                        trans.SadrzajBin = Helper.ZipString(xml);
                        lista.Add(trans);
                    }
                }

                return lista;
            }
            catch (Exception exc)
            {
                _greska = exc;
                return null;
            }
        }

        /// <summary>
        /// Fetches one booked NivelMP0 by Broj and Centar, with the same status rule as
        /// PrimiNivelacije. A null result covers both no match and a failure.
        /// </summary>
        public Transakcija PrimiNivelaciju1(Transakcija transakcija)
        {
            try
            {
                using (var ent = new Kasa2011Entities())
                {
                    var nivelMP0 = ent.NivelMP0.Include("NivelMP")
                        .Where(k => k.Broj == transakcija.Broj && k.Objekat == transakcija.Centar)
                        .Where(k => k.Knjizeno)
                        .Where(k => transakcija.StatusD == 0 ? k.StatusD == 0 : k.StatusD >= 0)
                        .FirstOrDefault();
                    if (nivelMP0 == null)
                        return null;

                    var trans = new Transakcija
                    {
                        Broj = nivelMP0.Broj,
                        BrojOriginal = nivelMP0.Broj,
                        Dokument = nivelMP0.Dokument,
                        Datum = nivelMP0.Datum ?? DateTime.Today,
                        Centar = nivelMP0.Objekat,
                        DatumPrenosa = DateTime.Now,
                        Promena = (short)(nivelMP0.Promena ?? 105),
                        RadnaStanica = Environment.MachineName,
                        Sadrzaj = "NivelMP",
                    };
                    var xml = Helper.ToXml(nivelMP0);
                    trans.SadrzajBin = Helper.ZipString(xml);
                    return trans;
                }
            }
            catch (Exception exc)
            {
                _greska = exc;
                return null;
            }
        }


        /// <summary>
        /// Lists booked counts of Centar whose stored Datum equals the request's Datum with the
        /// time cut off. Only rows stored at midnight of that day match: a row saved with a time of
        /// day is not found, and the request's own time is ignored.
        /// </summary>
        public List<Transakcija> PrimiPopis(Transakcija transakcija)
        {
            try
            {
                var lista = new List<Transakcija>();
                using (var ent = new Kasa2011Entities())
                {
                    // Include Popis1 brings the count lines into the XML of each header.
                    var popisi = ent.Popis0.Include("Popis1")
                        .Where(k => k.Objekat == transakcija.Centar)
                        .Where(k => k.Datum == transakcija.Datum.Date)
                        .Where(k => k.Knjizeno)
                        .Where(k => transakcija.StatusD == 0 ? k.StatusD == 0 : k.StatusD >= 0)
                        .ToList();
                    foreach (var popis0 in popisi)
                    {
                        // A null Promena falls back to 104 here, while PrimiPopis1 uses 105 for
                        // the same case.
                        var trans = new Transakcija
                        {
                            Broj = popis0.Broj,
                            BrojOriginal = popis0.Broj,
                            Dokument = popis0.Dokument,
                            Datum = popis0.Datum ?? DateTime.Today,
                            Centar = popis0.Objekat,
                            DatumPrenosa = DateTime.Now,
                            Promena = (short)(popis0.Promena ?? 104),
                            RadnaStanica = Environment.MachineName,
                            Sadrzaj = "PopisMP",
                        };
                        var xml = Helper.ToXml(popis0);
                        trans.SadrzajBin = Helper.ZipString(xml);
                        lista.Add(trans);
                    }
                }

                return lista;
            }
            catch (Exception exc)
            {
                _greska = exc;
                return null;
            }
        }

        /// <summary>
        /// Fetches one count by Broj and Centar under the status rule that accepts only state 0 for
        /// a StatusD 0 request. It does not filter on Knjizeno, so it can return an unbooked count
        /// that PrimiPopis would skip.
        /// </summary>
        public Transakcija PrimiPopis1(Transakcija transakcija)
        {
            try
            {
                using (var ent = new Kasa2011Entities())
                {
                    var popis0 = ent.Popis0.Include("Popis1").
                        Where(k => k.Broj == transakcija.Broj && k.Objekat == transakcija.Centar)
                        .Where(k => transakcija.StatusD == 0 ? k.StatusD == 0 : k.StatusD >= 0)
                        .FirstOrDefault();
                    if (popis0 == null)
                        return null;

                    var trans = new Transakcija
                    {
                        Broj = popis0.Broj,
                        BrojOriginal = popis0.Broj,
                        Dokument = popis0.Dokument,
                        Datum = popis0.Datum ?? DateTime.Today,
                        Centar = popis0.Objekat,
                        DatumPrenosa = DateTime.Now,
                        Promena = (short)(popis0.Promena ?? 105),
                        RadnaStanica = Environment.MachineName,
                        Sadrzaj = "PopisMP",
                    };
                    var xml = Helper.ToXml(popis0);
                    trans.SadrzajBin = Helper.ZipString(xml);
                    return trans;
                }
            }
            catch (Exception exc)
            {
                _greska = exc;
                return null;
            }
        }

        /// <summary>
        /// Stores a NivelMP0 received as XML by the same steps as PosaljiPopis. A document already
        /// present under the same Dokument and Objekat returns false, the same result as a failure,
        /// but only a failure updates Greska.
        /// </summary>
        internal bool PosaljiNivelaciju(Transakcija transakcija)
        {
            try
            {
                LogujPrenos(transakcija);
                MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(transakcija.GetSadrzajXml()));
                XmlDictionaryReader reader =
                    XmlDictionaryReader.CreateTextReader(stream, new XmlDictionaryReaderQuotas());
                DataContractSerializer ser = new DataContractSerializer(typeof(NivelMP0));
                NivelMP0 lokDok = (NivelMP0) ser.ReadObject(reader, true);
                reader.Close();
                stream.Close();
                
                using (Kasa2011Entities ent = new Kasa2011Entities())
                {
                    int maxBroj = ent.NivelMP0.OrderByDescending(p => p.Broj).Select(p => p.Broj).FirstOrDefault();
                    int noviBroj = 0;
                    if (maxBroj != 0)
                    {
                        noviBroj = maxBroj;
                    }

                    noviBroj++;
                    var postojecaTransakcija = ent.NivelMP0.Where(p => p.Dokument == lokDok.Dokument)
                        .Where(p => p.Objekat == lokDok.Objekat).FirstOrDefault();
                    if (postojecaTransakcija == null)
                    {
                        lokDok.Broj = noviBroj;
                        lokDok.StatusD = 0;
                        lokDok.Prenet = 4;
                        lokDok.Knjizeno = false;
                        lokDok.Protokol = 0;
                        // Only Protokol is reset on the lines. The document and its lines are
                        // inserted with one SaveChanges, then a second save moves the header to
                        // StatusD 1, Prenet 5.
                        foreach (NivelMP stavka in lokDok.NivelMP)
                        {
                            stavka.Protokol = 0;
                        }

                        ent.NivelMP0.Add(lokDok);
                        ent.SaveChanges();
                        lokDok.StatusD = 1;
                        lokDok.Prenet = 5;
                        ent.SaveChanges();
                        return true;
                    }
                    else
                        return false;
                }
            }
            catch (Exception e)
            {
                _greska = e;
                return false;
            }
        }

        /// <summary>
        /// Stores one KasaFP received as XML. The duplicate check uses the envelope's Broj, not the
        /// number inside the deserialized KasaFP, and reads only Broj, so FirstOrDefault yields 0
        /// when nothing matches. A new record is saved with Poslato true in a single SaveChanges,
        /// and an existing one gives false.
        /// </summary>
        internal bool PosaljiKasaFP(Transakcija transakcija)
        {
            try
            {
                // When the envelope's Sadrzaj is KasaFP, this logged copy with its content is what
                // ProcitajPrenos and VratiParagone read back. Rejected duplicates are logged too.
                LogujPrenos(transakcija);
                MemoryStream stream =
                    new MemoryStream(Encoding.UTF8.GetBytes(transakcija.GetSadrzajXml()));
                XmlDictionaryReader reader =
                    XmlDictionaryReader.CreateTextReader(stream, new XmlDictionaryReaderQuotas());
                DataContractSerializer ser = new DataContractSerializer(typeof(KasaFP));
                KasaFP lokDok = (KasaFP) ser.ReadObject(reader, true);
                reader.Close();
                stream.Close();
                
                using (Kasa2011Entities ent = new Kasa2011Entities())
                {
                    var postojecaTransakcija = ent.KasaFP.Where(p => p.Broj == transakcija.Broj).Select(p => p.Broj)
                        .FirstOrDefault();
                    if (postojecaTransakcija == 0)
                    {
                        lokDok.Poslato = true;
                        ent.KasaFP.Add(lokDok);
                        ent.SaveChanges();
                        return true;
                    }
                    else
                        return false;
                }
            }
            catch (Exception e)
            {
                _greska = e;
                return false;
            }
        }

        /// <summary>
        /// Looks up one article by Sifra and returns its transfer fields, or null when no row
        /// matches. It has no try block, so database errors reach the caller as exceptions and
        /// Greska is not touched.
        /// </summary>
        internal ArtikliPrenos ArtikliInfo(int sifra)
        {
            using (Kasa2011Entities ent = new Kasa2011Entities())
            {
                // The projection into ArtikliPrenos is translated to SQL, so only the listed
                // columns are read. A property added to ArtikliPrenos is sent only once it is set
                // here and in every other copy of this projection in the class.
                return ent.Artikli.Where(a => a.Sifra == sifra).Select(a => new ArtikliPrenos
                {
                    Sifra = a.Sifra,
                    Artikal = a.Artikal,
                    Barkod = a.Barkod,
                    NazivArtikla = a.NazivArtikla,
                    JM = a.JM,
                    Tarifa = a.Tarifa,
                    PluFP = a.PluFP,
                    Cena = a.Cena,
                    Decimale = a.Decimale,
                    SlobodnaCena = a.SlobodnaCena,
                    Dobavljac = a.Dobavljac,
                    SifraKodDobavljaca = a.SifraKodDobavljaca,
                    Tip = a.Tip,
                    Grupa = a.Grupa,
                    Kategorija = a.Kategorija,
                    Zemlja = a.Zemlja,
                    ZemljaUvoza = a.ZemljaUvoza,
                    Grama = a.Grama,
                    Velicina = a.Velicina,
                    Boja = a.Boja,
                    BrendID = a.BrendID,
                    SezonaID = a.SezonaID,
                    KolekcijaID = a.KolekcijaID,
                    MPCena = a.MPCena,
                    NabCena = a.NabCena,
                    FakCena = a.FakCena,
                    Rabat = a.Rabat,
                    Proizvodjac = a.Proizvodjac,
                    ProizvodjacIme = a.ProizvodjacIme,
                }).FirstOrDefault();
            }
        }
        /// <summary>
        /// Returns articles picked by the request's Sadrzaj. Each branch builds its set of Sifra
        /// values as a subquery and projects the matching Artikli into ArtikliPrenos. The response
        /// echoes the request fields, and an unknown Sadrzaj leaves the content empty. Errors put
        /// "Greška: " plus the message into Sadrzaj instead of throwing.
        /// </summary>
        internal Transakcija PrimiArtikle(Transakcija transakcija)
        {
            var trans = new Transakcija
            {
                Sadrzaj = transakcija.Sadrzaj,
                Datum = transakcija.Datum,
                RadnaStanica = transakcija.RadnaStanica,
                Centar = transakcija.Centar,
            };
            try
            {
                using (var ent = new Kasa2011Entities())
                {
                    if (transakcija.Sadrzaj.Equals("KalkMP0Art"))
                    {
                        // Selects articles named on lines of calculations for Centar dated on or
                        // after Datum. Lines are linked to headers by Broj alone.
                        var qBrojevi = ent.KalkMP0.Where(k => k.Datum >= transakcija.Datum && k.Objekat == transakcija.Centar).Select(k => k.Broj);
                        var qSifre = ent.KalkMp.Where(stavka => qBrojevi.Contains(stavka.Broj)).Select(stavka => stavka.Sifra);
                        var lista = ent.Artikli.Where(a => qSifre.Contains(a.Sifra)).Select(a => new ArtikliPrenos
                        {
                            Sifra = a.Sifra,
                            Artikal = a.Artikal,
                            Barkod = a.Barkod,
                            NazivArtikla = a.NazivArtikla,
                            JM = a.JM,
                            Tarifa = a.Tarifa,
                            PluFP = a.PluFP,
                            Cena = a.Cena,
                            Decimale = a.Decimale,
                            SlobodnaCena = a.SlobodnaCena,
                            Dobavljac = a.Dobavljac,
                            SifraKodDobavljaca = a.SifraKodDobavljaca,
                            Tip = a.Tip,
                            Grupa = a.Grupa,
                            Kategorija = a.Kategorija,
                            Zemlja = a.Zemlja,
                            ZemljaUvoza = a.ZemljaUvoza,
                            Grama = a.Grama,
                            Velicina = a.Velicina,
                            Boja = a.Boja,
                            BrendID = a.BrendID,
                            KolekcijaID = a.KolekcijaID,
                            SezonaID = a.SezonaID,
                            MPCena = a.MPCena,
                            NabCena = a.NabCena,
                            FakCena = a.FakCena,
                            Rabat = a.Rabat,
                            Proizvodjac = a.Proizvodjac,
                            ProizvodjacIme = a.ProizvodjacIme,
                        }).ToList();
                        trans.Broj = lista.Count;
                        trans.BrojOriginal = 0;
                        trans.SadrzajBin = Helper.ZipString(Helper.ToXml(lista));
                    }
                    else if (transakcija.Sadrzaj.Equals("PopisArt"))
                    {
                        // Counts match on exact Datum equality, time included, unlike the
                        // on-or-after rule of the calculation branch. PrimiPopis instead compares
                        // with the date part of the request.
                        var qBrojevi = ent.Popis0.Where(k => k.Datum == transakcija.Datum && k.Objekat == transakcija.Centar).Select(k => k.Broj);
                        var qSifre = ent.Popis.Where(stavka => qBrojevi.Contains(stavka.Broj)).Select(stavka => stavka.Sifra);
                        var lista = ent.Artikli.Where(a => qSifre.Contains(a.Sifra)).Select(a => new ArtikliPrenos
                        {
                            Sifra = a.Sifra,
                            Artikal = a.Artikal,
                            Barkod = a.Barkod,
                            NazivArtikla = a.NazivArtikla,
                            JM = a.JM,
                            Tarifa = a.Tarifa,
                            PluFP = a.PluFP,
                            Cena = a.Cena,
                            Decimale = a.Decimale,
                            SlobodnaCena = a.SlobodnaCena,
                            Dobavljac = a.Dobavljac,
                            SifraKodDobavljaca = a.SifraKodDobavljaca,
                            Tip = a.Tip,
                            Grupa = a.Grupa,
                            Kategorija = a.Kategorija,
                            Zemlja = a.Zemlja,
                            ZemljaUvoza = a.ZemljaUvoza,
                            Grama = a.Grama,
                            Velicina = a.Velicina,
                            Boja = a.Boja,
                            BrendID = a.BrendID,
                            SezonaID = a.SezonaID,
                            KolekcijaID = a.KolekcijaID,
                            MPCena = a.MPCena,
                            NabCena = a.NabCena,
                            FakCena = a.FakCena,
                            Rabat = a.Rabat,
                            Proizvodjac = a.Proizvodjac,
                            ProizvodjacIme = a.ProizvodjacIme,
                        }).ToList();
                        trans.Broj = lista.Count;
                        trans.BrojOriginal = 0;
                        trans.SadrzajBin = Helper.ZipString(Helper.ToXml(lista));
                    }
                    else if (transakcija.Sadrzaj.Equals("NivelMP0Art"))
                    {
                        // Levelings use the same exact Datum equality as counts.
                        var qBrojevi = ent.NivelMP0.Where(k => k.Datum == transakcija.Datum && k.Objekat == transakcija.Centar).Select(k => k.Broj);
                        var qSifre = ent.NivelMP.Where(stavka => qBrojevi.Contains(stavka.Broj)).Select(stavka => stavka.Sifra);
                        var lista = ent.Artikli.Where(a => qSifre.Contains(a.Sifra)).Select(a => new ArtikliPrenos
                        {
                            Sifra = a.Sifra,
                            Artikal = a.Artikal,
                            Barkod = a.Barkod,
                            NazivArtikla = a.NazivArtikla,
                            JM = a.JM,
                            Tarifa = a.Tarifa,
                            PluFP = a.PluFP,
                            Cena = a.Cena,
                            Decimale = a.Decimale,
                            SlobodnaCena = a.SlobodnaCena,
                            Dobavljac = a.Dobavljac,
                            SifraKodDobavljaca = a.SifraKodDobavljaca,
                            Tip = a.Tip,
                            Grupa = a.Grupa,
                            Kategorija = a.Kategorija,
                            Zemlja = a.Zemlja,
                            ZemljaUvoza = a.ZemljaUvoza,
                            Grama = a.Grama,
                            Velicina = a.Velicina,
                            Boja = a.Boja,
                            BrendID = a.BrendID,
                            SezonaID = a.SezonaID,
                            KolekcijaID = a.KolekcijaID,
                            MPCena = a.MPCena,
                            NabCena = a.NabCena,
                            FakCena = a.FakCena,
                            Rabat = a.Rabat,
                            Proizvodjac = a.Proizvodjac,
                            ProizvodjacIme = a.ProizvodjacIme,
                        }).ToList();
                        trans.Broj = lista.Count;
                        trans.BrojOriginal = 0;
                        trans.SadrzajBin = Helper.ZipString(Helper.ToXml(lista));
                    }
                    else if (transakcija.Sadrzaj.Equals("NoviArt"))
                    {
                        // novi + nivelacije od datuma
                        var dan = transakcija.Datum.AddDays(-15);
                        // artikli definisani
                        var qSifreSt = ent.Stanje.Where(stanje => stanje.Objekat == transakcija.Centar).Select(stanje => stanje.Sifra);
                        // artikli iz log tabele u poslednjih 15 dana
                        var qSifre = ent.ArtikliLog.Where(artLog => artLog.Datum >= dan).Where(artLog => qSifreSt.Contains(artLog.Sifra)).Select(artLog => artLog.Sifra);
                        
                        var lista = ent.Artikli.Where(a => qSifre.Contains(a.Sifra)).Select(a => new ArtikliPrenos
                        {
                            Sifra = a.Sifra,
                            Artikal = a.Artikal,
                            Barkod = a.Barkod,
                            NazivArtikla = a.NazivArtikla,
                            JM = a.JM,
                            Tarifa = a.Tarifa,
                            PluFP = a.PluFP,
                            Cena = a.Cena,
                            Decimale = a.Decimale,
                            SlobodnaCena = a.SlobodnaCena,
                            Dobavljac = a.Dobavljac,
                            SifraKodDobavljaca = a.SifraKodDobavljaca,
                            Tip = a.Tip,
                            Grupa = a.Grupa,
                            Kategorija = a.Kategorija,
                            Zemlja = a.Zemlja,
                            ZemljaUvoza = a.ZemljaUvoza,
                            Grama = a.Grama,
                            Velicina = a.Velicina,
                            Boja = a.Boja,
                            BrendID = a.BrendID,
                            SezonaID = a.SezonaID,
                            KolekcijaID = a.KolekcijaID,
                            MPCena = a.MPCena,
                            NabCena = a.NabCena,
                            FakCena = a.FakCena,
                            Rabat = a.Rabat,
                            Proizvodjac = a.Proizvodjac,
                            ProizvodjacIme = a.ProizvodjacIme,
                        }).ToList();
                        trans.Broj = lista.Count;
                        trans.BrojOriginal = 0;
                        trans.SadrzajBin = Helper.ZipString(Helper.ToXml(lista));
                    }
                    else if (transakcija.Sadrzaj.Equals("Svi"))
                    {
                        // Selects every article in this object's Stanje whose Status is not 0.
                        var qSifreSt = ent.Stanje.Where(stanje => stanje.Objekat == transakcija.Centar).Select(stanje => stanje.Sifra);
                        var lista = ent.Artikli.Where(a => qSifreSt.Contains(a.Sifra))
                            .Where(a => a.Status != 0)
                            .Select(a => new ArtikliPrenos
                            {
                                Sifra = a.Sifra,
                                Artikal = a.Artikal,
                                Barkod = a.Barkod,
                                NazivArtikla = a.NazivArtikla,
                                JM = a.JM,
                                Tarifa = a.Tarifa,
                                PluFP = a.PluFP,
                                Cena = a.Cena,
                                Decimale = a.Decimale,
                                SlobodnaCena = a.SlobodnaCena,
                                Dobavljac = a.Dobavljac,
                                SifraKodDobavljaca = a.SifraKodDobavljaca,
                                Tip = a.Tip,
                                Grupa = a.Grupa,
                                Kategorija = a.Kategorija,
                                Zemlja = a.Zemlja,
                                ZemljaUvoza = a.ZemljaUvoza,
                                Grama = a.Grama,
                                Velicina = a.Velicina,
                                Boja = a.Boja,
                                BrendID = a.BrendID,
                                SezonaID = a.SezonaID,
                                KolekcijaID = a.KolekcijaID,
                                MPCena = a.MPCena,
                                NabCena = a.NabCena,
                                FakCena = a.FakCena,
                                Rabat = a.Rabat,
                                Proizvodjac = a.Proizvodjac,
                                ProizvodjacIme = a.ProizvodjacIme,
                            }).ToList();
                        trans.Broj = lista.Count;
                        trans.BrojOriginal = 0;
                        trans.SadrzajBin = Helper.ZipString(Helper.ToXml(lista));
                    }
                }

                // Logged without content, and only when no exception occurred: after a failure
                // nothing is written to PrenosLog.
                LogujPrenos(trans, false);
            }
            catch (Exception exc)
            {
                _greska = exc;
                trans.Sadrzaj = "Greška: " + exc.Message;
            }

            // One return serves both paths, so callers must check Sadrzaj or Greska rather than
            // expect null.
            return trans;
        }


        /// <summary>
        /// Returns prices from the price list whose CenovnikId equals the request's Dokument,
        /// limited by the same article sets as PrimiArtikle except where a branch notes otherwise.
        /// Each price is sent as Sifra, Cena and CenovnikId, with the same envelope, logging and
        /// error text as PrimiArtikle.
        /// </summary>
        internal Transakcija PrimiCenovnik(Transakcija transakcija)
        {
            var trans = new Transakcija
            {
                Sadrzaj = transakcija.Sadrzaj,
                Datum = transakcija.Datum,
                RadnaStanica = transakcija.RadnaStanica,
                Centar = transakcija.Centar,
            };
            try
            {
                using (var ent = new Kasa2011Entities())
                {
                    if (transakcija.Sadrzaj.Equals("KalkMP0Art"))
                    {
                        var qBrojevi = ent.KalkMP0.Where(k => k.Datum >= transakcija.Datum && k.Objekat == transakcija.Centar).Select(k => k.Broj);
                        var qSifre = ent.KalkMp.Where(stavka => qBrojevi.Contains(stavka.Broj)).Select(stavka => stavka.Sifra);
                        // Cena is sent as 0 when it is null or not positive: a stored −5 or null
                        // becomes 0, and a stored 12.50 stays 12.50.
                        var lista = ent.Cenovnik.Where(a => a.CenovnikId == transakcija.Dokument).Where(a => qSifre.Contains(a.Sifra))
                            .Select(a => new CenovnikPrenos
                            {
                                Sifra = a.Sifra,
                                Cena = a.Cena != null && a.Cena > 0 ? (decimal)a.Cena : 0,
                                CenovnikId = a.CenovnikId,
                            }).ToList();
                        trans.Broj = lista.Count;
                        trans.BrojOriginal = 0;
                        trans.SadrzajBin = Helper.ZipString(Helper.ToXml(lista));
                    }
                    else if (transakcija.Sadrzaj.Equals("PopisArt"))
                    {
                        var qBrojevi = ent.Popis0.Where(k => k.Datum == transakcija.Datum && k.Objekat == transakcija.Centar).Select(k => k.Broj);
                        var qSifre = ent.Popis.Where(stavka => qBrojevi.Contains(stavka.Broj)).Select(stavka => stavka.Sifra);
                        var lista = ent.Cenovnik.Where(a => a.CenovnikId == transakcija.Dokument).Where(a => qSifre.Contains(a.Sifra))
                            .Select(a => new CenovnikPrenos
                            {
                                Sifra = a.Sifra,
                                Cena = a.Cena != null && a.Cena > 0 ? (decimal)a.Cena : 0,
                                CenovnikId = a.CenovnikId,
                            }).ToList();
                        trans.Broj = lista.Count;
                        trans.BrojOriginal = 0;
                        trans.SadrzajBin = Helper.ZipString(Helper.ToXml(lista));
                    }
                    else if (transakcija.Sadrzaj.Equals("NivelMP0Art"))
                    {
                        var qBrojevi = ent.NivelMP0.Where(k => k.Datum == transakcija.Datum && k.Objekat == transakcija.Centar).Select(k => k.Broj);
                        var qSifre = ent.NivelMP.Where(stavka => qBrojevi.Contains(stavka.Broj)).Select(stavka => stavka.Sifra);
                        var lista = ent.Cenovnik.Where(a => a.CenovnikId == transakcija.Dokument).Where(a => qSifre.Contains(a.Sifra))
                            .Select(a => new CenovnikPrenos
                            {
                                Sifra = a.Sifra,
                                Cena = a.Cena != null && a.Cena > 0 ? (decimal)a.Cena : 0,
                                CenovnikId = a.CenovnikId,
                            }).ToList();
                        trans.Broj = lista.Count;
                        trans.BrojOriginal = 0;
                        trans.SadrzajBin = Helper.ZipString(Helper.ToXml(lista));
                    }
                    else if (transakcija.Sadrzaj.Equals("NoviArt"))
                    {
                        // novi + nivelacije od datuma
                        var dan = transakcija.Datum.AddDays(-30);
                        // artikli definisani
                        var qSifreSt = ent.Stanje.Where(stanje => stanje.Objekat == transakcija.Centar).Select(stanje => stanje.Sifra);
                        // artikli iz log tabele u poslednjih 30 dana
                        var qSifre = ent.CenovnikLog.Where(cenLog => cenLog.Datum >= dan).Select(cenLog => cenLog.Sifra);
                        
                        var lista = ent.Cenovnik.Where(a => a.CenovnikId == transakcija.Dokument).Where(a => qSifre.Contains(a.Sifra) && qSifreSt.Contains(a.Sifra))
                            .Select(a => new CenovnikPrenos
                            {
                                Sifra = a.Sifra,
                                Cena = a.Cena != null && a.Cena > 0 ? (decimal)a.Cena : 0,
                                CenovnikId = a.CenovnikId,
                            }).ToList();
                        trans.Broj = lista.Count;
                        trans.BrojOriginal = 0;
                        trans.SadrzajBin = Helper.ZipString(Helper.ToXml(lista));
                    }
                    else if (transakcija.Sadrzaj.Equals("Svi"))
                    {
                        // Sends the whole price list, without the Stanje filter that PrimiArtikle
                        // applies in its Svi branch.
                        var lista = ent.Cenovnik.Where(a => a.CenovnikId == transakcija.Dokument)
                            .Select(a => new CenovnikPrenos
                            {
                                Sifra = a.Sifra,
                                Cena = a.Cena != null && a.Cena > 0 ? (decimal)a.Cena : 0,
                                CenovnikId = a.CenovnikId,
                            }).ToList();
                        trans.Broj = lista.Count;
                        trans.BrojOriginal = 0;
                        trans.SadrzajBin = Helper.ZipString(Helper.ToXml(lista));
                    }
                }

                LogujPrenos(trans, false);
            }
            catch (Exception exc)
            {
                _greska = exc;
                trans.Sadrzaj = "Greška: " + exc.Message;
            }

            return trans;
        }

        /// <summary>
        /// Returns the price of one article on one price list, a null or non-positive price as 0,
        /// or null when the list has no such article.
        /// </summary>
        internal CenovnikPrenos VidiCenu(CenovnikPrenos cenovnik)
        {
            // A failure also returns null, the same as a missing price; only Greska shows which
            // one happened.
            try
            {
                using (var ent = new Kasa2011Entities())
                {
                    return ent.Cenovnik.Where(a => a.CenovnikId == cenovnik.CenovnikId && a.Sifra == cenovnik.Sifra)
                        .Select(a => new CenovnikPrenos
                        {
                            Sifra = a.Sifra,
                            Cena = a.Cena != null && a.Cena > 0 ? (decimal)a.Cena : 0,
                            CenovnikId = a.CenovnikId,
                        }).FirstOrDefault();
                }
            }
            catch (Exception e)
            {
                _greska = e;
                return null;
            }
        }

        /// <summary>
        /// Writes one PrenosLog row that copies the envelope's fields. It uses its own context, so
        /// the row is committed even when the caller's later work fails. upisSadrzaja false drops
        /// SadrzajBin, as the Primi methods do for their outgoing lists.
        /// </summary>
        private void LogujPrenos(Transakcija transakcija, bool upisSadrzaja = true)
        {
            try
            {
                PrenosLog log = new PrenosLog
                {
                    Broj = transakcija.Broj,
                    BrojOriginal = transakcija.BrojOriginal,
                    Centar = transakcija.Centar,
                    Datum = transakcija.Datum,
                    DatumPrenosa = transakcija.DatumPrenosa,
                    Dokument = transakcija.Dokument,
                    Promena = transakcija.Promena,
                    RadnaStanica = transakcija.RadnaStanica,
                    Sadrzaj = transakcija.Sadrzaj,
                    SadrzajBin = upisSadrzaja ? transakcija.SadrzajBin : null,
                    StatusD = transakcija.StatusD,
                };
                using (Kasa2011Entities ent = new Kasa2011Entities())
                {
                    ent.PrenosLog.Add(log);
                    ent.SaveChanges();
                }
            }
            catch (Exception e)
            {
                // Errors are stored in _greska and not rethrown, so a logging failure never
                // changes a caller's result. It can, however, leave Greska set after a call that
                // otherwise succeeded.
                _greska = e;
            }
        }

        /// <summary>
        /// Prints the unzipped content of one PrenosLog row with Sadrzaj KasaFP to the console. The
        /// query has no ordering, so the database picks which row comes first, and nothing is
        /// printed when there is none.
        /// </summary>
        public void ProcitajPrenos()
        {
            using (Kasa2011Entities ent = new Kasa2011Entities())
            {
                var pl = ent.PrenosLog.Where(o => o.Sadrzaj == "KasaFP").FirstOrDefault();
                if (pl != null)
                {
                    var s = Helper.UnZipString(pl.SadrzajBin);
                    System.Console.WriteLine(s);
                }
            }
        }

        /// <summary>
        /// Rebuilds a KasaFP from each PrenosLog row labelled KasaFP and prints each XML to the
        /// console along the way. The result is an empty list when there are none. A row that fails
        /// to unzip or parse throws to the caller, since nothing here catches it.
        /// </summary>
        public List<KasaFP> VratiParagone()
        {
            var lista = new List<KasaFP>();
            using (Kasa2011Entities ent = new Kasa2011Entities())
            {
                var logList = ent.PrenosLog.Where(o => o.Sadrzaj == "KasaFP");
                
                // Any() runs one query and the foreach runs a second one. Rows are read while the
                // loop deserializes them.
                if (logList.Any())
                {
                    foreach (var pl in logList)
                    {
                        var xml = Helper.UnZipString(pl.SadrzajBin);
                        Console.WriteLine(xml);
                        using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
                        using (XmlDictionaryReader reader =
                               XmlDictionaryReader.CreateTextReader(stream, new XmlDictionaryReaderQuotas()))
                        {
                            DataContractSerializer ser = new DataContractSerializer(typeof(KasaFP));
                            KasaFP kasaFp = (KasaFP)ser.ReadObject(reader, true);
                            lista.Add(kasaFp);
                            reader.Close();
                            stream.Close();
                        }
                    }

                    return lista;
                }
            }

            return lista;
        }

        /// <summary>
        /// Sets StatusD 1 and Prenet 5 on the NivelMP0 matched by Dokument and Centar, the same
        /// values PosaljiNivelaciju writes in its second save. Returns false when there is no such
        /// document or on error.
        /// </summary>
        public bool SetNivelacija(Transakcija transakcija)
        {
            try
            {
                using (Kasa2011Entities ent = new Kasa2011Entities())
                {
                    var obj = ent.NivelMP0.Where(n => n.Dokument == transakcija.Dokument)
                        .Where(n => n.Objekat == transakcija.Centar).FirstOrDefault();
                    if (obj != null)
                    {
                        obj.StatusD = 1;
                        obj.Prenet = 5;
                        ent.SaveChanges();
                        return true;
                    }
                    return false;
                }
            }
            catch (Exception exc)
            {
                _greska = exc;
                return false;
            }
        }

        /// <summary>
        /// Marks a KalkMP0 matched by Dokument and Centar. A document in state 7 moves to 8 and any
        /// other state moves to 1, so a StatusD 0 request in the Primi calculation methods no
        /// longer selects it. Prenet becomes 5 in both cases.
        /// </summary>
        public bool SetKalkulacija(Transakcija transakcija)
        {
            try
            {
                using (Kasa2011Entities ent = new Kasa2011Entities())
                {
                    var obj = ent.KalkMP0.Where(n => n.Dokument == transakcija.Dokument)
                        .Where(n => n.Objekat == transakcija.Centar).FirstOrDefault();
                    if (obj != null)
                    {
                        if (obj.StatusD == 7)
                            obj.StatusD = 8;
                        else
                            obj.StatusD = 1;
                        obj.Prenet = 5;
                        ent.SaveChanges();
                        return true;
                    }
                    return false;
                }
            }
            catch (Exception exc)
            {
                _greska = exc;
                return false;
            }
        }

        /// <summary>
        /// Sets StatusD 1 and Prenet 5 on the Popis0 matched by Dokument and Centar. Returns false
        /// when it is missing or on error.
        /// </summary>
        public bool SetPopis(Transakcija transakcija)
        {
            try
            {
                using (Kasa2011Entities ent = new Kasa2011Entities())
                {
                    var obj = ent.Popis0.Where(n => n.Dokument == transakcija.Dokument)
                        .Where(n => n.Objekat == transakcija.Centar).FirstOrDefault();
                    if (obj != null)
                    {
                        obj.StatusD = 1;
                        obj.Prenet = 5;
                        ent.SaveChanges();
                        return true;
                    }
                    return false;
                }
            }
            catch (Exception exc)
            {
                _greska = exc;
                return false;
            }
        }

        /// <summary>
        /// Sets StatusD 1 and Prenet 5 on the Izlaz0 matched by Dokument and Centar, the state
        /// PosaljiProdaju leaves a new sale in. Returns false when it is missing or on error.
        /// </summary>
        public bool SetIzlaz(Transakcija transakcija)
        {
            try
            {
                using (Kasa2011Entities ent = new Kasa2011Entities())
                {
                    var obj = ent.Izlaz0.Where(n => n.Dokument == transakcija.Dokument)
                        .Where(n => n.Objekat == transakcija.Centar).FirstOrDefault();
                    if (obj != null)
                    {
                        obj.StatusD = 1;
                        obj.Prenet = 5;
                        ent.SaveChanges();
                        return true;
                    }
                    return false;
                }
            }
            catch (Exception exc)
            {
                _greska = exc;
                return false;
            }
        }

        /// <summary>
        /// Imports a list of Zakljucenja, skipping any whose Objekat, Kasa, Zakljucenje and
        /// calendar day already exist. Each new item is saved on its own, so an error partway
        /// through leaves the earlier items stored while the method returns false.
        /// </summary>
        public bool PosaljiZakljucenja(Transakcija transakcija)
        {
            try
            {
                LogujPrenos(transakcija);
                MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(transakcija.GetSadrzajXml()));
                XmlDictionaryReader reader =
                    XmlDictionaryReader.CreateTextReader(stream, new XmlDictionaryReaderQuotas());
                DataContractSerializer ser = new DataContractSerializer(typeof(List<Zakljucenja>));
                List<Zakljucenja> lista = (List<Zakljucenja>) ser.ReadObject(reader, true);
                reader.Close();
                stream.Close();
                
                using (var ent = new Kasa2011Entities())
                {
                    foreach (var z in lista)
                    {
                        // Builds a range for the item's calendar day: an item at 14:30 is compared
                        // with rows from midnight of that day, inclusive, to midnight of the next
                        // day, exclusive. Computing both bounds first lets the query compare the
                        // stored Datum with two plain parameters.
                        var dat = z.Datum.Date;
                        var dat1 = dat.AddDays(1);
                        var postojeceZakljucenje = ent.Zakljucenja.Where(p => p.Objekat == z.Objekat)
                            .Where(p => p.Kasa == z.Kasa)
                            .Where(p => p.Datum >= dat)
                            .Where(p => p.Datum < dat1)
                            .Where(p => p.Zakljucenje == z.Zakljucenje).FirstOrDefault();
                        if (postojeceZakljucenje == null)
                        {
                            // Because each item is saved inside the loop, a later item in the same
                            // list with the same key finds the earlier one and is skipped.
                            ent.Zakljucenja.Add(z);
                            ent.SaveChanges();
                        }
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                _greska = e;
                return false;
            }
        }

        /// <summary>
        /// Looks up an article by barcode. When several articles share the barcode, one of them is
        /// returned with no set order. Null means no match or an error.
        /// </summary>
        internal ArtikliPrenos ArtikliInfoBarkod(string barkod)
        {
            try
            {
                using (Kasa2011Entities ent = new Kasa2011Entities())
                {
                    return ent.Artikli.Where(a => a.Barkod == barkod).Select(a => new ArtikliPrenos
                    {
                        Sifra = a.Sifra,
                        Artikal = a.Artikal,
                        Barkod = a.Barkod,
                        NazivArtikla = a.NazivArtikla,
                        JM = a.JM,
                        Tarifa = a.Tarifa,
                        PluFP = a.PluFP,
                        Cena = a.Cena,
                        Decimale = a.Decimale,
                        SlobodnaCena = a.SlobodnaCena,
                        Dobavljac = a.Dobavljac,
                        SifraKodDobavljaca = a.SifraKodDobavljaca,
                        Tip = a.Tip,
                        Grupa = a.Grupa,
                        Kategorija = a.Kategorija,
                        Zemlja = a.Zemlja,
                        ZemljaUvoza = a.ZemljaUvoza,
                        Grama = a.Grama,
                        Velicina = a.Velicina,
                        Boja = a.Boja,
                        BrendID = a.BrendID,
                        SezonaID = a.SezonaID,
                        KolekcijaID = a.KolekcijaID,
                        MPCena = a.MPCena,
                        NabCena = a.NabCena,
                        FakCena = a.FakCena,
                        Rabat = a.Rabat,
                        Proizvodjac = a.Proizvodjac,
                        ProizvodjacIme = a.ProizvodjacIme,
                    }).FirstOrDefault();
                }
            }
            catch (Exception e)
            {
                _greska = e;
                return null;
            }
        }

        /// <summary>
        /// Fills the caller's own Transakcija with every Sifra and Barkod pair whose Barkod is not
        /// null and returns that same object. Nothing is logged, and an error returns null.
        /// </summary>
        internal Transakcija Barkodovi(Transakcija transakcija)
        {
            try
            {
                using (Kasa2011Entities ent = new Kasa2011Entities())
                {
                    var lista = ent.Artikli.Where(a => a.Barkod != null).Select(a => new ArtikalBarkod
                    {
                        Sifra = a.Sifra,
                        Barkod = a.Barkod,
                    }).ToList();
                    transakcija.Broj = lista.Count;
                    transakcija.BrojOriginal = 0;
                    transakcija.SadrzajBin = Helper.ZipString(Helper.ToXml(lista));
                    return transakcija;
                }
            }
            catch (Exception e)
            {
                _greska = e;
                return null;
            }
        }

        /// <summary>
        /// Stores one KalkMP0 received as XML. A new document is inserted unbooked with Broj max+1
        /// and stays in state StatusD 0, Prenet 4, with no second status update. A duplicate by
        /// Dokument and Objekat writes nothing and still returns true.
        /// </summary>
        internal bool PosaljiKalkulaciju(Transakcija transakcija)
        {
            try
            {
                LogujPrenos(transakcija);
                MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(transakcija.GetSadrzajXml()));
                XmlDictionaryReader reader =
                    XmlDictionaryReader.CreateTextReader(stream, new XmlDictionaryReaderQuotas());
                DataContractSerializer ser = new DataContractSerializer(typeof(KalkMP0));
                KalkMP0 lokDok = (KalkMP0) ser.ReadObject(reader, true);
                reader.Close();
                stream.Close();
                using (Kasa2011Entities ent = new Kasa2011Entities())
                {
                    var maxBroj = ent.KalkMP0.OrderByDescending(p => p.Broj).Select(p => p.Broj).FirstOrDefault();
                    int noviBroj = 0;
                    if (maxBroj != 0)
                    {
                        noviBroj = maxBroj;
                    }

                    noviBroj++;
                    var postojecaTransakcija = ent.KalkMP0.Where(p => p.Dokument == lokDok.Dokument)
                        .Where(p => p.Objekat == lokDok.Objekat).FirstOrDefault();
                    if (postojecaTransakcija == null)
                    {
                        lokDok.Broj = noviBroj;
                        lokDok.StatusD = 0;
                        lokDok.Prenet = 4;
                        lokDok.Knjizeno = false;
                        lokDok.Protokol = 0;
                        foreach (KalkMp stavka in lokDok.KalkMp)
                        {
                            stavka.Protokol = 0;
                        }

                        ent.KalkMP0.Add(lokDok);
                        ent.SaveChanges();
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                _greska = e;
                // Besides Greska, failures are passed to Kesiranje.LogujGresku with the inner
                // exception's message appended. The ?. operator keeps a missing inner exception
                // from throwing and leaves only a trailing space.
                Kesiranje.LogujGresku("Greška pri prijemu kalkulacije: " + e.Message + " " + e.InnerException?.Message);
                return false;
            }
        }

        /// <summary>
        /// Imports a count from a DTO. An existing document is matched by Dokument and Objekat. If
        /// it is already booked, the method returns false. Otherwise its lines are
        /// replaced when Sadrzaj is "Popis0Novi" and appended when it is anything else.
        /// </summary>
        internal bool PosaljiPopis0(Transakcija transakcija, Dto.Popis0Dto popis0)
        {
            // Logging runs before the try block, but LogujPrenos catches its own errors, so it
            // cannot throw out of here.
            LogujPrenos(transakcija);
            try
            {
                using (var ent = new Kasa2011Entities())
                {
                    // Matches on the DTO's Dokument and Objekat, not on the envelope's fields.
                    var popisEntity = ent.Popis0.FirstOrDefault(x => x.Dokument == popis0.Dokument && x.Objekat == popis0.Objekat);
                    // An existing count keeps its number. A new one gets max+1, 1 on an empty table.
                    int noviBroj = popisEntity?.Broj ?? (ent.Popis0.Max(e => (int?)e.Broj) ?? 0) + 1;

                    if (popisEntity != null)
                    {
                        // A booked count is left untouched.
                        if (popisEntity.Knjizeno) return false;

                        if (transakcija.Sadrzaj == "Popis0Novi")
                        {
                            // The raw DELETE runs at once, outside SaveChanges, and removes every
                            // Popis line with this Broj. Lines are keyed by Broj alone here, not
                            // by Objekat. A later failure in SaveChanges does not bring them back.
                            // Any rows the LINQ query below still returns are removed through the
                            // context as well.
                            ent.Database.ExecuteSqlCommand("delete from Popis where Broj = @p0", popisEntity.Broj);
                            var popisInEnts = (from s in ent.Popis where s.Broj == popisEntity.Broj select s).ToList();
                            foreach (var s in popisInEnts)
                            {
                                ent.Popis.Remove(s);
                            }
                        }

                        // Adds the DTO's lines under the existing Broj, with RedBroj as sent. In
                        // append mode nothing checks for RedBroj values already present. The
                        // header fields of the existing count are not updated.
                        foreach (var p in popis0.Stavke)
                        {
                            var stavka = new ZaltaRio.Prenos.Data.Popis
                            {
                                Broj = noviBroj,
                                RedBroj = p.RedBroj,
                                Sifra = p.Sifra,
                                Kolicina = p.Kolicina,
                                Cena = p.Cena,
                                Iznos = p.Iznos,
                                Protokol = 0,
                                Artikal = p.Artikal,
                                Barkod = p.Barkod,
                                Jm = p.Jm,
                                KKolicina = p.KKolicina,
                                KCena = p.KCena,
                                kIznos = p.kIznos,
                                Stopa = p.Stopa,
                                Tarifa = p.Tarifa,
                                Naziv = p.Naziv,
                                IznosPoreza = p.IznosPoreza,
                            };
                            ent.Popis.Add(stavka);
                        }

                        // One SaveChanges writes the removals and the new lines together.
                        ent.SaveChanges();
                        return true;
                    }

                    // Builds the header of a new count from the DTO, with defaults for missing
                    // values: today for Datum, 0 for Iznos, Promena and Operater, 4 for Prenet and
                    // 0 for StatusD. Knjizeno and Protokol are cleared whatever the DTO says.
                    var novPopis = new ZaltaRio.Prenos.Data.Popis0
                    {
                        Broj = noviBroj,
                        Dokument = popis0.Dokument,
                        Objekat = popis0.Objekat,
                    };
                    novPopis.Datum = popis0.Datum ?? DateTime.Today;
                    novPopis.Iznos = popis0.Iznos ?? 0;
                    novPopis.Knjizeno = false;
                    novPopis.Protokol = 0;
                    novPopis.Popis = popis0.Popis;
                    novPopis.Promena = popis0.Promena ?? 0;
                    novPopis.Operater = popis0.Operater ?? 0;
                    novPopis.Prenet = popis0.Prenet ?? 4;
                    novPopis.StatusD = popis0.StatusD ?? 0;
                    foreach (var p in popis0.Stavke)
                    {
                        var stavka = new ZaltaRio.Prenos.Data.Popis
                        {
                            Broj = noviBroj,
                            RedBroj = p.RedBroj,
                            Sifra = p.Sifra,
                            Kolicina = p.Kolicina,
                            Cena = p.Cena,
                            Iznos = p.Iznos,
                            Protokol = 0,
                            Artikal = p.Artikal,
                            Barkod = p.Barkod,
                            Jm = p.Jm,
                            KKolicina = p.KKolicina,
                            KCena = p.KCena,
                            kIznos = p.kIznos,
                            Stopa = p.Stopa,
                            Tarifa = p.Tarifa,
                            Naziv = p.Naziv,
                            IznosPoreza = p.IznosPoreza,
                        };
                        // Lines are attached through Popis1 and also carry noviBroj explicitly, so
                        // the single SaveChanges below inserts the header and its lines together.
                        novPopis.Popis1.Add(stavka);
                    }

                    ent.Popis0.Add(novPopis);
                    ent.SaveChanges();
                }

                return true;
            }
            catch (Exception e)
            {
                _greska = e;
                return false;
            }
        }
    }
}

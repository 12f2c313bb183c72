/*
 * Packs text into C1 zip byte arrays and unpacks it, serializes objects to XML, builds a one-line
 * error message from an exception chain, and splits a transaction's binary content into chunks of
 * at most BaferSize bytes. Each chunk becomes its own Transakcija that keeps the original's
 * metadata and the total length. The chunks are meant to be sent one at a time and joined again
 * elsewhere. The methods share no state besides the constant chunk size.
 */
using C1.C1Zip;
using System;
using System.Collections.Generic;
using System.Data.Entity.Validation;
using System.IO;

namespace ZaltaRio.Servis
{
    public static class Helper
    {
        //Dimenzije bafera
        private const int BaferSize = 1024*30;//dimenzije bafera;
        /// <summary>
        /// Gives callers the chunk size of 30720 bytes (1024*30) that PretvoriUListu uses, so they
        /// can size their reads or buffers to match.
        /// </summary>
        public static int OutBaferSize => BaferSize;

        /// <summary>
        /// Raspakuje bajt niz kao string
        /// </summary>
        public static String UnZipString(byte[] buffer)
        {
            // Buffer is the zipped string

            using (MemoryStream zipStream = new MemoryStream(buffer))
            {
                //Use C1ZStreamReader
                using (StreamReader sr = new StreamReader(new C1ZStreamReader(zipStream)))
                {
                    // The text is read with StreamReader's default encoding, which matches the
                    // UTF-8 that the StreamWriter in ZipString writes.
                    string resultStr = sr.ReadToEnd();
                    return resultStr;
                }
            }
        }

        public static string ToXml(object dokLok)
        {
            // Serializes with DataContractSerializer using the runtime type of dokLok, not the
            // declared object type, and returns the XML as a string.
            string xml;
            using (var stream = new MemoryStream())
            {
                using (var writer = System.Xml.XmlWriter.Create(stream))
                {
                    new System.Runtime.Serialization.DataContractSerializer(dokLok.GetType()).WriteObject(writer, dokLok);
                    writer.Close();
                }

                // The writer must be closed first so its buffered XML reaches the stream, and the
                // stream must be rewound. Without these two steps the reader starts at the end and
                // returns an empty string.
                stream.Position = 0;
                using(var reader = new StreamReader(stream, System.Text.Encoding.UTF8))
                {
                    xml = reader.ReadToEnd();
                    reader.Close();
                }
            }
            return xml;

        }

        /// <summary>
        /// Pakuje string u bajt niz
        /// </summary>
        public static byte[] ZipString(string str)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // Closing the writers finishes the zipped stream; ToArray still reads the buffer
                // of the closed stream.
                StreamWriter sw = new StreamWriter(new C1ZStreamWriter(ms));
                sw.Write(str);
                sw.Close();
                return ms.ToArray();
            }
        }


        /// <summary>
        /// Vraca currentexception string
        /// </summary>
        public static string GetError(Exception ex)
        {
            // Joins the messages of the exception and of at most two inner levels with tabs, so
            // "A" wrapping "B" wrapping "C" gives "A\tB\tC". Any deeper inner exceptions are left
            // out, and a null exception gives "".
            if (ex == null)
                return "";

            string poruka = ex.Message;
            if (ex.InnerException != null)
            {
                Exception ie = ex.InnerException;
                poruka += "\t";
                poruka += ie.Message;

                if (ie.InnerException != null)
                {
                    Exception ii = ie.InnerException;
                    poruka += "\t";
                    poruka += ii.Message;
                }

            }

            if (ex is DbEntityValidationException) {
                poruka += "\t";

                // For entity validation failures, each failing property is appended as name, tab
                // and message. Consecutive entries are not separated from each other.
                foreach (DbEntityValidationResult item in ((DbEntityValidationException)ex).EntityValidationErrors)
                    foreach (DbValidationError subItem in item.ValidationErrors)
                        poruka += subItem.PropertyName + "\t" + subItem.ErrorMessage;
            }

            return poruka;
        }



        /// <summary>
        /// Cuts SadrzajBin into consecutive chunks and numbers them from 1. For 70000 bytes this
        /// gives three packets of 30720, 30720 and 8560 bytes. Every packet carries
        /// SadrzajBinPaketSize = 70000 and only the last one is flagged. An empty array yields an
        /// empty list.
        /// </summary>
        public static List<Transakcija> PretvoriUListu(Transakcija transakcija)
        {
            try
            {
                int i = 0;
                List<Transakcija> sadrzaj = new List<Transakcija>();

                //puni se lista slogovima za svaki bafer           
                var ba = transakcija.SadrzajBin;
                var size = ba.Length;
                using (var stream = new MemoryStream(ba))
                {
                    while (stream.Position < size)
                    {
                        i++;
                        byte[] bafer = new byte[BaferSize];
                        var brojBajtova = stream.Read(bafer, 0, BaferSize);
                        byte[] deo = new byte[brojBajtova];
                        Array.Copy(bafer, deo, brojBajtova);

                        Transakcija paket = new Transakcija()
                        {
                            Id = i,
                            Sadrzaj = transakcija.Sadrzaj,
                            Broj = transakcija.Broj,
                            BrojOriginal = transakcija.BrojOriginal,
                            Centar = transakcija.Centar,
                            Datum = transakcija.Datum,
                            DatumPrenosa = transakcija.DatumPrenosa,
                            StatusD = transakcija.StatusD,
                            RadnaStanica = transakcija.RadnaStanica,
                            Promena = transakcija.Promena,
                            SadrzajBinPaketSize = size,
                            SadrzajBin = deo,
                            SadrzajBinPaketPoslat = false,
                            Dokument = transakcija.Dokument
                        };
                        // A short read or reaching the end marks the last chunk. When the length
                        // is an exact multiple, say 61440, the second full read ends at position
                        // 61440 and is flagged by the position test alone.
                        if (brojBajtova < BaferSize || stream.Position >= size)
                        {
                            paket.SadrzajBinPaketPoslat = true;
                        }
                        sadrzaj.Add(paket);
                    }
                }

                return sadrzaj;
            }
            catch (Exception)
            {
                // Any failure, including a null SadrzajBin, returns null rather than a partial
                // list.
                return null;
            }

        }
    }

}

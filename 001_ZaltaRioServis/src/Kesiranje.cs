/*
 * Keeps everything under the application's App_Data folder and creates that folder on first use.
 * Packet chunks are appended to a per-transaction file by KesirajPaket. ProcitajPaket later reads
 * that file back and deletes it once it holds the full expected length. Messages go to a daily log
 * and errors to Greske.txt. The two packet methods must build the same file name from the same
 * transaction fields, or the reader will not find what the writer stored.
 */
using System;
using System.IO;
using System.Security.AccessControl;
using System.Web.Hosting;

namespace ZaltaRio.Servis
{
    public class Kesiranje
    {
        /// <summary>
        /// Resolves both paths to absolute form and compares the file's parent folder with
        /// App_Data, ignoring case and trailing separators. A name whose parts contain separators
        /// or ".." resolves elsewhere and fails the check.
        /// </summary>
        private static bool UnutarFoldera(DirectoryInfo di, string filename)
        {
            string folder = Path.GetFullPath(di.FullName).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            string folderDatoteke = Path.GetDirectoryName(Path.GetFullPath(filename));
            return folderDatoteke != null && String.Equals(folderDatoteke.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar), folder, StringComparison.OrdinalIgnoreCase);
        }

        public static bool KesirajPaket(Transakcija transakcija)
        {
            try
            {
                DirectoryInfo di = new DirectoryInfo(Path.Combine(HostingEnvironment.ApplicationPhysicalPath, "App_Data"));
                if (!di.Exists)
                {
                    // A newly created App_Data gets the access rules read from the application's
                    // own folder.
                    DirectorySecurity ds = new DirectorySecurity(HostingEnvironment.ApplicationPhysicalPath, AccessControlSections.Access);
                    di.Create(ds);
                }

                // The name combines Centar, DatumPrenosa formatted as day, month, year, minute and
                // second, then Promena, Broj and Dokument. Chunks of one transaction therefore
                // land in one file.
                string filename = di.FullName + "\\" + String.Format("tran{0}_{1:ddMMyyyymmss}_{2}_{3}_{4}.log", transakcija.Centar, transakcija.DatumPrenosa, transakcija.Promena, transakcija.Broj, transakcija.Dokument);

                if (!UnutarFoldera(di, filename))
                    throw new IOException("Neispravan naziv datoteke paketa: " + filename);

                FileInfo fi = new FileInfo(filename);

                // Append mode adds each later chunk after the earlier ones. The order of the bytes
                // in the file follows the order of the calls.
                using (FileStream fs = new FileStream(filename, fi.Exists ? FileMode.Append : FileMode.Create, FileAccess.Write))
                {
                    using (BinaryWriter bw = new BinaryWriter(fs))
                    {
                        bw.Write(transakcija.SadrzajBin);
                        bw.Flush();
                        bw.Close();
                    }
                    fs.Close();
                }


                return true;
            }
            catch (Exception ex)
            {
                // Failures are logged and reported as false instead of being thrown to the caller.
                LogujGresku("Greška kod keširanja paketa: " + Helper.GetError(ex));
                return false;
            }
        }

        public static void LogujPoruku(string poruka)
        {
            try
            {
                DirectoryInfo di = new DirectoryInfo(Path.Combine(HostingEnvironment.ApplicationPhysicalPath, "App_Data"));
                if (!di.Exists)
                {
                    DirectorySecurity ds = new DirectorySecurity(HostingEnvironment.ApplicationPhysicalPath, AccessControlSections.Access);
                    di.Create(ds);
                }

                // One message log per day.
                string filename = di.FullName + "\\" + String.Format("Log_{0:ddMMyyyy}.txt", System.DateTime.Today);

                using (StreamWriter sw = new StreamWriter(filename, true))
                {
                    // Each line starts with a bracketed timestamp such as [05.03.24 14:07:09],
                    // followed by a tab and the message.
                    sw.Write(String.Format("[{0:dd.MM.yy HH:mm:ss}]", DateTime.Now) + "\t" + poruka + System.Environment.NewLine);
                    sw.Flush();
                    sw.Close();
                }
            }
            catch (Exception)
            {
                // Logging errors are swallowed so that a logging failure never reaches the caller.
                return;
            }
        }

        public static void LogujGresku(string poruka)
        {
            try
            {
                DirectoryInfo di = new DirectoryInfo(Path.Combine(HostingEnvironment.ApplicationPhysicalPath, "App_Data"));
                if (!di.Exists)
                {
                    DirectorySecurity ds = new DirectorySecurity(HostingEnvironment.ApplicationPhysicalPath, AccessControlSections.Access);
                    di.Create(ds);
                }

                string filename = di.FullName + "\\" + "Greske.txt";

                using (StreamWriter sw = new StreamWriter(filename, true))
                {
                    sw.Write(System.DateTime.Now + "\t" + poruka + System.Environment.NewLine);
                    sw.Flush();
                    sw.Close();
                }
            }
            catch (Exception)
            {
                // Errors here are also swallowed, because there is no other place left to log
                // them.
                return;
            }
        }
        public static byte[] ProcitajPaket(Transakcija transakcija)
        {
            try
            {
                DirectoryInfo di = new DirectoryInfo(Path.Combine(HostingEnvironment.ApplicationPhysicalPath, "App_Data"));
                if (!di.Exists)
                {
                    DirectorySecurity ds = new DirectorySecurity(HostingEnvironment.ApplicationPhysicalPath, AccessControlSections.Access);
                    di.Create(ds);
                }

                string filename = di.FullName + "\\" + String.Format("tran{0}_{1:ddMMyyyymmss}_{2}_{3}_{4}.log", transakcija.Centar, transakcija.DatumPrenosa, transakcija.Promena, transakcija.Broj, transakcija.Dokument);

                if (!UnutarFoldera(di, filename))
                    throw new IOException("Neispravan naziv datoteke paketa: " + filename);

                FileInfo fi = new FileInfo(filename);

                BinaryReader br = new BinaryReader(fi.OpenRead());
                // Reads the whole file. The file is deleted only when its length equals
                // SadrzajBinPaketSize, the total length of all chunks, so a partial file stays for
                // further appends. A missing file is logged and returns null.
                byte[] data = br.ReadBytes((int)fi.Length);

                br.Close();
                br.Dispose();

                //ako su iste duzine brisi datoteku
                if (data.Length == transakcija.SadrzajBinPaketSize)
                    fi.Delete();

                return data;
            }
            catch (Exception ex)
            {
                LogujGresku("Greška kod keširanja paketa: " + Helper.GetError(ex));
                return null;
            }
        }


    }
}

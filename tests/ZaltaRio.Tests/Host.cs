/*
 * Stands up the service for the tests: copies Web.config, Prenos.svc and the bin folder into a
 * fresh temp web root, picks two free loopback ports, and runs start.sh with them in the
 * environment. It then points this process's DataDirectory at the copy's App_Data and opens a SOAP
 * channel to Prenos.svc. xUnit shares one Host across the "host" collection, so every test in it
 * uses the same server and database and must clear the tables it touches. Dispose runs start.sh
 * stop with the same environment and deletes the web root. Payload and Content are the two halves
 * of the zipped XML that transactions carry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Xml;
using Xunit;
using ZaltaRio.Prenos.Data;
using ZaltaRio.Servis;

namespace ZaltaRio.Tests
{
    /// <summary>
    /// Starts the service the way the README does (start.sh), on a copy of the web root with its own
    /// database and a free loopback port, and stops it at the end. The test process reaches the
    /// same database file through its App.config.
    /// </summary>
    public sealed class Host : IDisposable
    {
        /// <summary>
        /// Kept so the stop call in Dispose passes the same variables that the start call did.
        /// </summary>
        private readonly Dictionary<string, string> _env;
        private readonly string _root;
        public readonly string WebRoot;
        public readonly string Url;
        public readonly IPrenos Prenos;

        public Host()
        {
            _root = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the output folder to the first directory holding start.sh. If there is
            // none, GetDirectoryName ends at null and Path.Combine throws.
            while (!File.Exists(Path.Combine(_root, "start.sh")))
                _root = Path.GetDirectoryName(_root);
            var source = Path.Combine(_root, "001_ZaltaRioServis", "src");
            WebRoot = Path.Combine(Path.GetTempPath(), "zaltario-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(WebRoot, "bin"));
            foreach (var f in new[] { "Web.config", "Prenos.svc" })
                File.Copy(Path.Combine(source, f), Path.Combine(WebRoot, f));
            foreach (var f in Directory.GetFiles(Path.Combine(source, "bin")))
                File.Copy(f, Path.Combine(WebRoot, "bin", Path.GetFileName(f)));
            // PORT is the one the URL uses; FCGI_PORT only goes to the script.
            int port = FreePort(), fcgi = FreePort();
            _env = new Dictionary<string, string>
            {
                ["PORT"] = port.ToString(), ["FCGI_PORT"] = fcgi.ToString(), ["WEB_ROOT"] = WebRoot, ["RUN_DIR"] = Path.Combine(WebRoot, "run"),
            };
            // A non-zero exit from start.sh fails the fixture, so every test in the collection
            // fails instead of running with no server.
            Assert.Equal(0, Run());
            // This has to follow a successful start. The |DataDirectory| token in a connection
            // string resolves through this value, so Clear, Add and the tests' own contexts open
            // the copy's database.
            AppDomain.CurrentDomain.SetData("DataDirectory", Path.Combine(WebRoot, "App_Data"));
            Url = $"http://127.0.0.1:{port}/";
            // Maximum quotas keep the client's default limits from rejecting large messages, such
            // as the multi-packet level-change documents.
            var binding = new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue, ReaderQuotas = XmlDictionaryReaderQuotas.Max };
            Prenos = new ChannelFactory<IPrenos>(binding, new EndpointAddress(Url + "Prenos.svc")).CreateChannel();
        }

        private static int FreePort()
        {
            // Port 0 lets the OS pick a free port. Reading it back and stopping the listener
            // leaves it free for the script to bind.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        private int Run(string arg = "")
        {
            // The path is quoted so a checkout path with spaces still reaches bash as one
            // argument.
            var psi = new ProcessStartInfo("bash", $"\"{Path.Combine(_root, "start.sh")}\" {arg}") { UseShellExecute = false };
            foreach (var e in _env)
                psi.EnvironmentVariables[e.Key] = e.Value;
            using (var p = Process.Start(psi))
            {
                p.WaitForExit();
                return p.ExitCode;
            }
        }

        public void Dispose()
        {
            Run("stop");
            // The recursive delete also removes the run directory and App_Data created under the
            // web root.
            Directory.Delete(WebRoot, true);
        }

        /// <summary>
        /// Empties the tables a test uses, so its rows are the only ones.
        /// </summary>
        public void Clear(params string[] tables)
        {
            // Table names are concatenated into the SQL text, so only literal names from the tests
            // belong here.
            using (var db = new Kasa2011Entities())
                foreach (var t in tables)
                    db.Database.ExecuteSqlCommand("DELETE FROM " + t);
        }

        public void Add(params object[] rows)
        {
            using (var db = new Kasa2011Entities())
            {
                foreach (var r in rows)
                    db.Set(r.GetType()).Add(r);
                db.SaveChanges();
            }
        }

        public string AppData(string file)
        {
            var path = Path.Combine(WebRoot, "App_Data", file);
            // A missing file reads as an empty string, which is what the tests compare against.
            return File.Exists(path) ? File.ReadAllText(path) : "";
        }

        /// <summary>
        /// The name comes from today's date; for 1 April 2026 it is Log_01042026.txt.
        /// </summary>
        public string DailyLog => AppData($"Log_{DateTime.Today:ddMMyyyy}.txt");

        /// <summary>
        /// What a store terminal sends: the object serialized by DataContractSerializer and zipped.
        /// </summary>
        public static Transakcija Payload(object content, string dokument = null, string centar = "01") =>
            new Transakcija { Dokument = dokument, Centar = centar, RadnaStanica = "T1", SadrzajBin = Helper.ZipString(Helper.ToXml(content)) };

        /// <summary>
        /// Reverses Payload: unzips SadrzajBin and reads it back as T with DataContractSerializer.
        /// </summary>
        public static T Content<T>(Transakcija t)
        {
            using (var reader = XmlReader.Create(new StringReader(Helper.UnZipString(t.SadrzajBin))))
                return (T)new DataContractSerializer(typeof(T)).ReadObject(reader);
        }
    }

    [CollectionDefinition("host")]
    public class HostCollection : ICollectionFixture<Host> { }
}

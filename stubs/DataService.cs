// Stand-in for WCF Data Services (System.Data.Services and DataServiceProtocolVersion of
// System.Data.Services.Client): Mono's assembly is an empty shell and no registry here serves the
// library. Only the types and members the service names. DataService<T> is a plain ASP.NET handler
// (registered in Web.config): it calls the service's own InitializeService once, then, for an entity
// set that InitializeService granted, answers GET of the set, GET of one entry by key and POST of a
// new entry in OData V2's Atom XML, reading and writing through the Entity Framework context T.
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using System.Data.Services.Common;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;
using System.Xml.Linq;

namespace System.Data.Services.Common
{
    public enum DataServiceProtocolVersion { V1, V2, V3 }
}

namespace System.Data.Services
{
    [Flags]
    public enum EntitySetRights
    {
        None = 0, ReadSingle = 1, ReadMultiple = 2, WriteAppend = 4, WriteReplace = 8, WriteDelete = 16, WriteMerge = 32,
        AllRead = ReadSingle | ReadMultiple, AllWrite = WriteAppend | WriteReplace | WriteDelete | WriteMerge, All = AllRead | AllWrite
    }

    public class DataServiceBehavior
    {
        /// <summary>
        /// This stub never reads this value and always answers in the V2 Atom form, whereas WCF
        /// Data Services limits its responses to the version set here.
        /// </summary>
        public DataServiceProtocolVersion MaxProtocolVersion { get; set; } = DataServiceProtocolVersion.V1;
    }

    public class DataServiceConfiguration
    {
        internal readonly Dictionary<string, EntitySetRights> Rights = new Dictionary<string, EntitySetRights>();

        public DataServiceBehavior DataServiceBehavior { get; } = new DataServiceBehavior();

        /// <summary>
        /// WCF Data Services takes "*" as a name for every entity set; this stub stores it as a
        /// plain key that no request path can match, so only sets granted by name are served.
        /// </summary>
        public void SetEntitySetAccessRule(string name, EntitySetRights rights) => Rights[name] = rights;
    }

    public class DataService<T> : IHttpHandler
    {
        private const string D = "http://schemas.microsoft.com/ado/2007/08/dataservices";
        private const string M = D + "/metadata";
        private const string Atom = "http://www.w3.org/2005/Atom";
        private static readonly Dictionary<Type, DataServiceConfiguration> Configurations = new Dictionary<Type, DataServiceConfiguration>();

        public bool IsReusable => false;

        private DataServiceConfiguration Configuration()
        {
            lock (Configurations)
            {
                if (!Configurations.TryGetValue(GetType(), out var config))
                {
                    config = new DataServiceConfiguration();
                    GetType().GetMethod("InitializeService", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)
                        ?.Invoke(null, new object[] { config });
                    Configurations[GetType()] = config;
                }
                return config;
            }
        }

        public void ProcessRequest(HttpContext context)
        {
            var request = context.Request;
            var response = context.Response;
            var path = request.Path;
            int svc = path.IndexOf(".svc", StringComparison.OrdinalIgnoreCase);
            var baseUri = request.Url.GetLeftPart(UriPartial.Authority) + path.Substring(0, svc + 4) + "/";
            // Only a set or one keyed entry is matched, and request.Path holds no query string, so
            // $metadata, the service document, navigation segments and query options such as
            // $filter or $top, which WCF Data Services serves, give 404 here or are ignored.
            var m = Regex.Match(path.Substring(svc + 4), @"^/(\w+)(?:\((.+)\))?/?$");
            var config = Configuration();
            if (!m.Success || !config.Rights.TryGetValue(m.Groups[1].Value, out var rights) || rights == EntitySetRights.None)
            {
                response.StatusCode = 404;
                response.Write("Resource not found.");
                return;
            }
            string setName = m.Groups[1].Value;
            bool byKey = m.Groups[2].Success;
            // PUT, MERGE and DELETE, which WCF Data Services carries out under WriteReplace,
            // WriteMerge and WriteDelete, get 405 here whatever rights the set has.
            EntitySetRights needed = request.HttpMethod == "GET" ? (byKey ? EntitySetRights.ReadSingle : EntitySetRights.ReadMultiple)
                : request.HttpMethod == "POST" && !byKey ? EntitySetRights.WriteAppend : EntitySetRights.None;
            if (needed == EntitySetRights.None)
            {
                response.StatusCode = 405;
                return;
            }
            if ((rights & needed) != needed)
            {
                response.StatusCode = 403;
                response.Write("Forbidden.");
                return;
            }

            using (var db = (DbContext)Activator.CreateInstance(typeof(T)))
            {
                var workspace = ((IObjectContextAdapter)db).ObjectContext.MetadataWorkspace;
                var entitySet = workspace.GetItems<EntityContainer>(DataSpace.CSpace).Single().GetEntitySetByName(setName, false);
                var clrType = typeof(T).GetProperty(setName).PropertyType.GetGenericArguments()[0];
                var set = db.Set(clrType);
                response.ContentType = "application/atom+xml;charset=utf-8";
                // Replies are always Atom XML and the Accept header is not read, so the JSON that
                // WCF Data Services can send is never produced.
                using (var writer = XmlWriter.Create(response.Output, new XmlWriterSettings { Encoding = new Text.UTF8Encoding(false) }))
                {
                    if (request.HttpMethod == "POST")
                    {
                        var entity = Activator.CreateInstance(clrType);
                        var properties = XDocument.Load(request.InputStream).Descendants(XName.Get("properties", M)).Single();
                        foreach (var element in properties.Elements())
                        {
                            var property = clrType.GetProperty(element.Name.LocalName);
                            bool isNull = (string)element.Attribute(XName.Get("null", M)) == "true";
                            property.SetValue(entity, isNull ? null : FromText(element.Value, property.PropertyType));
                        }
                        set.Add(entity);
                        db.SaveChanges();
                        response.StatusCode = 201;
                        response.AddHeader("Location", baseUri + EntryPath(entitySet, entity));
                        WriteEntry(writer, entitySet, entity, baseUri, true);
                    }
                    else if (byKey)
                    {
                        var literals = m.Groups[2].Value.Split(',');
                        var keys = entitySet.ElementType.KeyMembers.Select((k, i) =>
                            FromLiteral(Regex.Replace(literals[i], @"^\s*\w+\s*=", ""), clrType.GetProperty(k.Name).PropertyType)).ToArray();
                        var entity = set.Find(keys);
                        if (entity == null)
                        {
                            response.StatusCode = 404;
                            return;
                        }
                        WriteEntry(writer, entitySet, entity, baseUri, true);
                    }
                    else
                    {
                        writer.WriteStartElement("feed", Atom);
                        writer.WriteAttributeString("xml", "base", null, baseUri);
                        writer.WriteAttributeString("xmlns", "d", null, D);
                        writer.WriteAttributeString("xmlns", "m", null, M);
                        writer.WriteElementString("id", Atom, baseUri + setName);
                        writer.WriteElementString("title", Atom, setName);
                        writer.WriteElementString("updated", Atom, XmlConvert.ToString(DateTime.UtcNow, XmlDateTimeSerializationMode.Utc));
                        foreach (var entity in set.AsNoTracking())
                            WriteEntry(writer, entitySet, entity, baseUri, false);
                        writer.WriteEndElement();
                    }
                }
            }
        }

        private static string EntryPath(EntitySet entitySet, object entity) =>
            entitySet.Name + "(" + string.Join(",", entitySet.ElementType.KeyMembers.Select(k =>
            {
                var value = entity.GetType().GetProperty(k.Name).GetValue(entity);
                var literal = value is string s ? "'" + s.Replace("'", "''") + "'" : ToText(value);
                return entitySet.ElementType.KeyMembers.Count == 1 ? literal : k.Name + "=" + literal;
            })) + ")";

        private static void WriteEntry(XmlWriter writer, EntitySet entitySet, object entity, string baseUri, bool root)
        {
            writer.WriteStartElement("entry", Atom);
            if (root)
            {
                writer.WriteAttributeString("xml", "base", null, baseUri);
                writer.WriteAttributeString("xmlns", "d", null, D);
                writer.WriteAttributeString("xmlns", "m", null, M);
            }
            var entryPath = EntryPath(entitySet, entity);
            writer.WriteElementString("id", Atom, baseUri + entryPath);
            writer.WriteElementString("title", Atom, "");
            writer.WriteElementString("updated", Atom, XmlConvert.ToString(DateTime.UtcNow, XmlDateTimeSerializationMode.Utc));
            writer.WriteStartElement("author", Atom);
            writer.WriteElementString("name", Atom, "");
            writer.WriteEndElement();
            writer.WriteStartElement("link", Atom);
            writer.WriteAttributeString("rel", "edit");
            writer.WriteAttributeString("title", entitySet.ElementType.Name);
            writer.WriteAttributeString("href", entryPath);
            writer.WriteEndElement();
            writer.WriteStartElement("category", Atom);
            writer.WriteAttributeString("term", entitySet.ElementType.FullName);
            writer.WriteAttributeString("scheme", D + "/scheme");
            writer.WriteEndElement();
            writer.WriteStartElement("content", Atom);
            writer.WriteAttributeString("type", "application/xml");
            writer.WriteStartElement("properties", M);
            foreach (var property in entitySet.ElementType.Properties)
            {
                var value = entity.GetType().GetProperty(property.Name).GetValue(entity);
                writer.WriteStartElement(property.Name, D);
                if (property.TypeName != "String")
                    writer.WriteAttributeString("type", M, "Edm." + property.TypeName);
                if (value == null)
                    writer.WriteAttributeString("null", M, "true");
                else
                    writer.WriteString(ToText(value));
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        private static string ToText(object value)
        {
            switch (value)
            {
                case byte[] bytes: return Convert.ToBase64String(bytes);
                case bool b: return XmlConvert.ToString(b);
                case DateTime d: return XmlConvert.ToString(d, XmlDateTimeSerializationMode.RoundtripKind);
                default: return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        private static object FromText(string text, Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == typeof(byte[])) return Convert.FromBase64String(text);
            if (type == typeof(bool)) return XmlConvert.ToBoolean(text);
            if (type == typeof(DateTime)) return XmlConvert.ToDateTime(text, XmlDateTimeSerializationMode.RoundtripKind);
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        private static object FromLiteral(string literal, Type type)
        {
            var m = Regex.Match(literal.Trim(), @"^(?:\w*'(.*)'|(.*?)[LMDFlmdf]?)$");
            return FromText(m.Groups[1].Success ? m.Groups[1].Value.Replace("''", "'") : m.Groups[2].Value, type);
        }
    }
}

// Replacement written for this project for NHibernate.Mapping.Attributes, a library that no
// registry here serves: the mapping attributes the entities carry and HbmSerializer, which
// turns them into hbm XML for NHibernate.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;

namespace NHibernate.Mapping.Attributes
{
    /// <summary>
    /// Writes the hbm XML mapping (urn:nhibernate-mapping-2.2) of the classes that carry
    /// ClassAttribute, from their mapping attributes, for Configuration.AddInputStream.
    /// </summary>
    public class HbmSerializer
    {
        private const string MappingNamespace = "urn:nhibernate-mapping-2.2";
        private const BindingFlags MemberFlags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        private static readonly HbmSerializer defaultSerializer = new HbmSerializer();

        /// <summary>A shared serializer.</summary>
        public static HbmSerializer Default
        {
            get { return defaultSerializer; }
        }

        /// <summary>The mapping of every mapped class of the assembly, as one hbm document.</summary>
        public MemoryStream Serialize(Assembly assembly)
        {
            System.Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                types = ex.Types.Where(t => t != null).ToArray();
            }
            return Serialize(types.Where(t => t.IsDefined(typeof(ClassAttribute), false)).OrderBy(t => t.FullName));
        }

        /// <summary>The mapping of the given classes, as one hbm document.</summary>
        public MemoryStream Serialize(IEnumerable<System.Type> types)
        {
            var stream = new MemoryStream();
            var settings = new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true, CloseOutput = false };
            using (XmlWriter writer = XmlWriter.Create(stream, settings))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement("hibernate-mapping", MappingNamespace);
                foreach (System.Type type in types)
                {
                    WriteClass(writer, type);
                }
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
            stream.Position = 0;
            return stream;
        }

        private static void WriteClass(XmlWriter writer, System.Type type)
        {
            var classAttribute = (ClassAttribute)Attribute.GetCustomAttribute(type, typeof(ClassAttribute), false);
            writer.WriteStartElement("class", MappingNamespace);
            writer.WriteAttributeString("name", TypeName(type));
            writer.WriteAttributeString("table", string.IsNullOrEmpty(classAttribute.Table) ? type.Name : classAttribute.Table);

            var cache = (CacheAttribute)Attribute.GetCustomAttribute(type, typeof(CacheAttribute), false);
            if (cache != null)
            {
                WriteCache(writer, cache);
            }

            // Only properties are read here, so mapping attributes placed on fields are ignored,
            // even though the attributes' AttributeUsage allows fields. The library maps fields as
            // well.
            PropertyInfo[] properties = type.GetProperties(MemberFlags);
            foreach (PropertyInfo property in properties.Where(p => p.IsDefined(typeof(IdAttribute), true)))
            {
                var id = (IdAttribute)Attribute.GetCustomAttribute(property, typeof(IdAttribute), true);
                writer.WriteStartElement("id", MappingNamespace);
                writer.WriteAttributeString("name", string.IsNullOrEmpty(id.Name) ? property.Name : id.Name);
                if (!string.IsNullOrEmpty(id.UnsavedValue))
                {
                    writer.WriteAttributeString("unsaved-value", id.UnsavedValue);
                }
                var generator = (GeneratorAttribute)Attribute.GetCustomAttribute(property, typeof(GeneratorAttribute), true);
                if (generator != null)
                {
                    writer.WriteStartElement("generator", MappingNamespace);
                    writer.WriteAttributeString("class", generator.Class);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }

            foreach (PropertyInfo property in properties)
            {
                var propertyAttribute = (PropertyAttribute)Attribute.GetCustomAttribute(property, typeof(PropertyAttribute), true);
                if (propertyAttribute != null)
                {
                    writer.WriteStartElement("property", MappingNamespace);
                    writer.WriteAttributeString("name", property.Name);
                    writer.WriteAttributeString("column", string.IsNullOrEmpty(propertyAttribute.Column) ? property.Name : propertyAttribute.Column);
                    writer.WriteEndElement();
                }

                var manyToOne = (ManyToOneAttribute)Attribute.GetCustomAttribute(property, typeof(ManyToOneAttribute), true);
                if (manyToOne != null)
                {
                    writer.WriteStartElement("many-to-one", MappingNamespace);
                    writer.WriteAttributeString("name", property.Name);
                    writer.WriteAttributeString("class", TypeName(manyToOne.ClassType ?? property.PropertyType));
                    writer.WriteAttributeString("column", string.IsNullOrEmpty(manyToOne.Column) ? property.Name : manyToOne.Column);
                    if (!manyToOne.Insert)
                    {
                        writer.WriteAttributeString("insert", "false");
                    }
                    if (!manyToOne.Update)
                    {
                        writer.WriteAttributeString("update", "false");
                    }
                    writer.WriteEndElement();
                }

                var bag = (BagAttribute)Attribute.GetCustomAttribute(property, typeof(BagAttribute), true);
                if (bag != null)
                {
                    WriteBag(writer, property, bag);
                }
            }
            writer.WriteEndElement();
        }

        private static void WriteBag(XmlWriter writer, PropertyInfo property, BagAttribute bag)
        {
            writer.WriteStartElement("bag", MappingNamespace);
            writer.WriteAttributeString("name", property.Name);
            if (bag.Inverse)
            {
                writer.WriteAttributeString("inverse", "true");
            }
            if (!string.IsNullOrEmpty(bag.Cascade))
            {
                writer.WriteAttributeString("cascade", bag.Cascade);
            }
            writer.WriteAttributeString("lazy", bag.Lazy == CollectionLazy.False ? "false" : bag.Lazy == CollectionLazy.Extra ? "extra" : "true");

            // Children in position order: key (and cache) before the element.
            var children = Attribute.GetCustomAttributes(property, typeof(BaseAttribute), true).Cast<BaseAttribute>()
                .Where(a => a is CacheAttribute || a is KeyAttribute || a is OneToManyAttribute)
                .OrderBy(a => a is CacheAttribute ? 0 : a is KeyAttribute ? 1 : 2);
            // Cache, key and one-to-many are written in that fixed order, whatever Position their
            // attributes hold. The library orders the elements it writes by Position.
            foreach (BaseAttribute child in children)
            {
                if (child is CacheAttribute)
                {
                    WriteCache(writer, (CacheAttribute)child);
                }
                else if (child is KeyAttribute)
                {
                    writer.WriteStartElement("key", MappingNamespace);
                    writer.WriteAttributeString("column", ((KeyAttribute)child).Column);
                    writer.WriteEndElement();
                }
                else
                {
                    System.Type elementType = ((OneToManyAttribute)child).ClassType ?? ElementType(property.PropertyType);
                    writer.WriteStartElement("one-to-many", MappingNamespace);
                    writer.WriteAttributeString("class", TypeName(elementType));
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }

        private static void WriteCache(XmlWriter writer, CacheAttribute cache)
        {
            writer.WriteStartElement("cache", MappingNamespace);
            string usage = cache.Usage == CacheUsage.ReadOnly ? "read-only"
                : cache.Usage == CacheUsage.NonstrictReadWrite ? "nonstrict-read-write"
                : cache.Usage == CacheUsage.Transactional ? "transactional" : "read-write";
            writer.WriteAttributeString("usage", usage);
            writer.WriteAttributeString("include", cache.Include == CacheInclude.NonLazy ? "non-lazy" : "all");
            writer.WriteEndElement();
        }

        private static System.Type ElementType(System.Type collectionType)
        {
            System.Type enumerable = collectionType.IsGenericType && collectionType.GetGenericTypeDefinition() == typeof(IEnumerable<>)
                ? collectionType
                : collectionType.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            return enumerable != null ? enumerable.GetGenericArguments()[0] : typeof(object);
        }

        private static string TypeName(System.Type type)
        {
            return type.FullName + ", " + type.Assembly.GetName().Name;
        }
    }
}

/*
 * Plain classes that XmlSerializer fills from a LINQ to SQL external mapping document and writes
 * back out. A Database root holds Table and Function elements, each Table holds one Type, and a
 * Type holds Column and Association elements plus nested Type elements. Nothing here validates or
 * interprets the mapping. Values such as IsPrimaryKey or CanBeNull stay strings, so whoever reads
 * the object graph does any parsing or comparing.
 */
using System.Xml;
using System.Xml.Serialization;

namespace NeoLinq.Backends.Mapping
{
	// Classes of the LINQ to SQL external mapping file (namespace
	// http://schemas.microsoft.com/linqtosql/mapping/2007), read and written with XmlSerializer.
	// Attributes are kept as text so that a mapping is written back exactly as it was read.

	[XmlRoot("Database", Namespace = Database.MappingNamespace)]
	[XmlType(Namespace = Database.MappingNamespace)]
	public class Database
	{
		/// <summary>
		/// Every XmlRoot and XmlType in this file uses this one namespace, nested elements
		/// included. XmlSerializer does not bind an element in any other namespace to these
		/// properties.
		/// </summary>
		public const string MappingNamespace = "http://schemas.microsoft.com/linqtosql/mapping/2007";

		[XmlElement("Table")]
		public Table[] Table { get; set; }

		[XmlElement("Function")]
		public Function[] Function { get; set; }

		[XmlAttribute]
		public string Name { get; set; }

		[XmlAttribute]
		public string Provider { get; set; }
	}

	[XmlType(Namespace = Database.MappingNamespace)]
	public class Table
	{
		public TypeMapping Type { get; set; }

		[XmlAttribute]
		public string Name { get; set; }

		[XmlAttribute]
		public string Member { get; set; }
	}

	[XmlType("Type", Namespace = Database.MappingNamespace)]
	public class TypeMapping
	{
		/// <summary>
		/// Column and Association elements share one array and keep their document order. Each item
		/// is a Column or an Association, so a reader has to test the runtime type of every item.
		/// </summary>
		[XmlElement("Column", typeof(Column))]
		[XmlElement("Association", typeof(Association))]
		public object[] Items { get; set; }

		/// <summary>
		/// Nested Type elements reuse this same class, so the hierarchy can go to any depth. Each
		/// level carries its own InheritanceCode and IsInheritanceDefault text.
		/// </summary>
		[XmlElement("Type")]
		public TypeMapping[] SubType { get; set; }

		[XmlAttribute]
		public string Name { get; set; }

		[XmlAttribute]
		public string InheritanceCode { get; set; }

		[XmlAttribute]
		public string IsInheritanceDefault { get; set; }
	}

	[XmlType(Namespace = Database.MappingNamespace)]
	public class Column
	{
		[XmlAttribute] public string Name { get; set; }
		[XmlAttribute] public string Member { get; set; }
		[XmlAttribute] public string Storage { get; set; }
		[XmlAttribute] public string DbType { get; set; }
		[XmlAttribute] public string IsPrimaryKey { get; set; }
		[XmlAttribute] public string IsDbGenerated { get; set; }
		[XmlAttribute] public string CanBeNull { get; set; }
		[XmlAttribute] public string UpdateCheck { get; set; }
		[XmlAttribute] public string IsDiscriminator { get; set; }
		[XmlAttribute] public string Expression { get; set; }
		[XmlAttribute] public string IsVersion { get; set; }
		[XmlAttribute] public string AutoSync { get; set; }
	}

	[XmlType(Namespace = Database.MappingNamespace)]
	public class Association
	{
		[XmlAttribute] public string Name { get; set; }
		[XmlAttribute] public string Member { get; set; }
		[XmlAttribute] public string Storage { get; set; }
		[XmlAttribute] public string ThisKey { get; set; }
		[XmlAttribute] public string OtherKey { get; set; }
		[XmlAttribute] public string IsForeignKey { get; set; }
		[XmlAttribute] public string IsUnique { get; set; }
		[XmlAttribute] public string DeleteRule { get; set; }
		[XmlAttribute] public string DeleteOnNull { get; set; }
	}

	[XmlType(Namespace = Database.MappingNamespace)]
	public class Function
	{
		/// <summary>
		/// XmlAnyElement keeps every child element of a Function as a raw XmlElement. This lets its
		/// parameter and return elements survive a read and a write without classes of their own.
		/// </summary>
		[XmlAnyElement]
		public XmlElement[] Items { get; set; }

		[XmlAttribute] public string Name { get; set; }
		[XmlAttribute] public string Method { get; set; }
		[XmlAttribute] public string IsComposable { get; set; }
	}
}

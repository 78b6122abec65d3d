/*
 * Static helpers that write objects to XML files and read them back from XML files or strings with
 * XmlSerializer. A missing file produces a fresh default instance instead of an error.
 * CheckForDeserializationCallbacks walks a deserialized object graph and calls
 * IDeserializationCallback on each object that implements it.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Xml.Serialization;
using System.Linq;
using System.Runtime.Serialization;
using System.Reflection;
using System.Runtime.InteropServices;

namespace AddIns.Templates.Statistic
{
	[ComVisibleAttribute(false)]
	public class ReadWriteSerializeHelper
	{
		internal static void SaveToFile(string filePath, bool overwrite, object sender)
		{
			if (File.Exists(filePath) && overwrite)
			{
				File.Delete(filePath);
			}

			XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
			// Mapping the empty prefix to the empty namespace stops the serializer from adding
			// xsi/xsd namespace declarations to the root element.
			ns.Add(string.Empty, string.Empty);

			// The serializer is built from the runtime type, so a derived object is written with
			// its own members.
			XmlSerializer xml = new XmlSerializer(sender.GetType());
			using (TextWriter writer = new StreamWriter(filePath))
			{
				xml.Serialize(writer, sender, ns);
			}
		}

		internal static object GetFromFile(string filePath, Type type)
		{
			if (!File.Exists(filePath))
			{
				// Needs a public parameterless constructor on the requested type; the caller gets
				// an unsaved default object.
				return Activator.CreateInstance(type);
			}

			XmlSerializer xml = new XmlSerializer(type);
			StreamReader reader = new StreamReader(filePath);
			try
			{
				return xml.Deserialize(reader);
			}
			finally
			{
				// The finally block closes the file even when Deserialize throws, so a corrupt
				// file is not left locked.
				reader.Close();
			}
		}

		#region copy from MergeTable
		/// <summary>
		/// Recurses depth-first: it notifies the object itself, then visits the value of every
		/// public instance property not marked XmlIgnore, going item by item into any
		/// IEnumerable&lt;T&gt; value. Null values end a branch.
		/// </summary>
		public static void CheckForDeserializationCallbacks(object deserializedObject)
		{
			if (deserializedObject == null)
				return;

			IDeserializationCallback callback = deserializedObject as IDeserializationCallback;
			if (callback != null)
				callback.OnDeserialization(deserializedObject);

			// Now get all of the properties defined on the object that might themselves
			// ant into the object being deserialized.

			PropertyInfo[] props = deserializedObject.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
													 .Where(prop => !Attribute.IsDefined(prop, typeof(XmlIgnoreAttribute)))
													 .ToArray();
			foreach (PropertyInfo prop in props)
			{
				// If this property is of a collection type, we have to navigate the collection
				if (prop.PropertyType.GetInterface(typeof(System.Collections.Generic.IEnumerable<>).FullName) != null)
				{
					IEnumerable enumerable = prop.GetValue(deserializedObject, null) as IEnumerable;
					if (enumerable != null)
					{
						foreach (object item in enumerable)
						{
							CheckForDeserializationCallbacks(item);
						}
					}
				}
				else
				{
					CheckForDeserializationCallbacks(prop.GetValue(deserializedObject, null));
				}
			}
		}

		/// <summary>
		/// Unlike GetFromFile there is no fallback here: malformed XML throws from Deserialize.
		/// </summary>
		public static object GetFromString(string xmlData, Type type)
		{
			XmlSerializer xml = new XmlSerializer(type);

			using (TextReader reader = new StringReader(xmlData))
			{
				return xml.Deserialize(reader);
			}
		}
		#endregion
	}

}

using System.IO;
using System.Xml.Serialization;

namespace WearHelperLib
{
	/// <summary>
	/// The text form of the payloads the phone and the watch exchange (Msg, WearIncomingMessage and
	/// what it carries): XML of the object's own type.
	/// </summary>
	public static class Extensions
	{
		public static string Serialize(this object value)
		{
			var serializer = new XmlSerializer(value.GetType());
			using (var writer = new StringWriter())
			{
				serializer.Serialize(writer, value);
				return writer.ToString();
			}
		}

		/// <summary>
		/// The same, for callers that import this class with "using static", where an extension
		/// method is not found by its plain name.
		/// </summary>
		public static string Serialize<T>(T value)
		{
			return value.Serialize();
		}

		public static T Deserialize<T>(this string xml)
		{
			var serializer = new XmlSerializer(typeof(T));
			using (var reader = new StringReader(xml))
			{
				return (T)serializer.Deserialize(reader);
			}
		}
	}
}

using System.IO;
using System.Xml.Serialization;
using System.Text;

namespace Ellavio.SOA.ServiceAgent
{
	/// <summary>
	/// Summary description for MyXmlSerializer.
	/// </summary>
	public class MyXmlSerializer
	{
		public MyXmlSerializer()
		{
		}
		/// <summary>
		/// Serializes any object to an XML string using its runtime type; a null argument throws.
		/// </summary>
		public static string SerializeThingToXml(object thing) 
		{
			// Open up a string output stream.
			StringBuilder sw = new StringBuilder();
			StringWriter outputStream = new StringWriter(sw);
        
			// Create a serializer.  Pass the type of object to serialize.
			XmlSerializer serializer = new XmlSerializer(thing.GetType());

			// Serialize!
			serializer.Serialize(outputStream, thing);

			// Return the results of serialization.
			return outputStream.ToString();
		} 
	}
}

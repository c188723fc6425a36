/*
 * Static wrappers around XmlSerializer that convert between objects and XML nodes; any exception
 * is logged through Log, and the wrapper returns null instead of throwing.
 */
namespace Microsoft.Solutions.Common
{
	#region Using Directives
	using System;
	using System.IO;
	using System.Xml;
	using System.Xml.Serialization;
	#endregion

	/// <summary>
	/// Summary description for SerializeHelper.
	/// </summary>
	public class SerializeHelper
	{
		private SerializeHelper()
		{
		}

		public static object Deserialize(Type type, XmlNode doc)
		{
			object obj = null; 
			try
			{
				XmlSerializer serializer = new XmlSerializer(type);
				obj = serializer.Deserialize(new XmlNodeReader(doc));
			}
			catch(Exception e)
			{
				Log.ReportError(e.ToString());
				obj = null;
			}
			return obj;
}

		public static XmlNode Serialize(object obj)
		{
			// Serializes by the runtime type, so a subclass's members and its XmlRoot are used.
			return Serialize(obj, obj.GetType());
		}

		public static XmlNode Serialize(object obj, Type type)
		{
			XmlDocument doc= null;
            
			try
			{
				XmlSerializer serializer = new XmlSerializer(type);
				StringWriter sw = new StringWriter();
				serializer.Serialize(new XmlTextWriter(sw), obj);
                
                doc = new XmlDocument();
                // Loading the text keeps the serializer's UTF-16 declaration as a node, so the
                // result's OuterXml starts with it; BaseReference removes it afterwards.
                doc.LoadXml( sw.ToString() );
			}
			catch(XmlException xe)
			{
				Log.ReportError(xe.ToString());
			}
			catch(Exception e)
			{
				Log.ReportError(e.ToString());
			}
		
			return doc;
		}
	}
}

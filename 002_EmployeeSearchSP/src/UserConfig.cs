using System;
using System.Xml;
using System.Text;
using System.Reflection;

namespace EmployeeSearchSP
{
	/// <summary>
	/// Summary description for UserConfig.
	/// </summary>
	internal class UserConfig
	{
		private string url;

		private UserConfig()
		{			}

		public string Url
		{
			get { return url; }
			set { url = value; }
		}

		/// <summary>
		/// Returns null if the file has no url attribute. It throws ApplicationException if the
		/// element after userConfig is not FindEmployee.
		/// </summary>
		public static UserConfig GetConfig()
		{
			UserConfig config = null;

			XmlTextReader reader = new XmlTextReader(GetConfigPath());
			reader.WhitespaceHandling = WhitespaceHandling.None;

			try
			{
				//Skip xml header
				reader.Read();

				//Read to the next node. Wherever that is.
				while(reader.Read())
				{
					//If it's the userConfig element.
					if(reader.Name == "userConfig" && reader.NodeType == XmlNodeType.Element)
					{
						//Read to the next element
						reader.Read();

						//Make sure we have the proper element and try to read url attribute
						if(reader.Name == "FindEmployee" && reader.NodeType == XmlNodeType.Element)
						{
							//Move the read point
							reader.MoveToFirstAttribute();
							// Only the first attribute is checked, so url must be the first
							// attribute on FindEmployee.
							if(reader.Name == "url" && reader.NodeType == XmlNodeType.Attribute)
							{
								//Position the cursor on the attribute's inner (text) node
								reader.ReadAttributeValue();

								//Instantiate container for returned values
								if (config == null) 
									config = new UserConfig();

								//We're in the right place. Read the value.
								config.Url = reader.Value;
							}
						}
							//Not what we're expecting
						else
							throw new ApplicationException("Invalid configuration file.");
					}

				}//while
			}
			finally 
			{
				//Cleanup reader.
				reader.Close();
			}

			// If several url attributes match, the last one read wins.
			return config;
		}

		public void SaveConfig()
		{
			XmlTextWriter writer = null;

			try 
			{
				// The whole file is rewritten with ASCII encoding, so the URL should contain only
				// ASCII characters.
				writer = new XmlTextWriter(GetConfigPath(), new ASCIIEncoding());
				writer.Formatting = Formatting.Indented;

				//Write the document header
				writer.WriteStartDocument(true);

				//Root tag
				writer.WriteStartElement("userConfig");

				//Container tag
				writer.WriteStartElement("FindEmployee");

				//Container's attributes
				writer.WriteAttributeString("url", url);

				//End all tags
				writer.WriteEndElement();
				// Closes userConfig; the previous call closed FindEmployee.
				writer.WriteEndElement();
				
				//Finish document
				writer.WriteEndDocument();
			}
			finally
			{
				if (writer != null)
					writer.Close();
			}
		}

		private static string GetConfigPath()
		{
			Assembly ass = Assembly.GetCallingAssembly();
			// CodeBase is the executable's URI. Removing "<assembly name>.exe" leaves its folder,
			// so User.config sits beside the program.
			string path = ass.GetName().CodeBase.Replace(ass.GetName().Name+".exe", "");
			path = String.Format("{0}/User.config", path);

			return new Uri(path).LocalPath;
		}
	}
}

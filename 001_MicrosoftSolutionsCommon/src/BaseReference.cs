/*
 * Turns a serializable reference object into an XML fragment whose root element carries scope,
 * entity, view and schema names as ibf-prefixed attributes. GenerateReference serializes the
 * concrete object through SerializeHelper. It then rewrites the start of the root tag using these
 * four properties and strips the serializer's prolog.
 */
namespace Microsoft.Solutions.Common
{
	#region Using Directives
	using System;
	using System.Xml;
	using System.Reflection;
	using System.Xml.Serialization;
	#endregion

	/// <summary>
	/// Summary description for BaseReference.
	/// </summary>
	public abstract class BaseReference
	{
		private string metadataScopeName;
		private string entityName;
		private string viewName;
		private string referenceSchemaName;
		
		public BaseReference()
		{
		}

		public string MetadataScopeName
		{
			get { return metadataScopeName; }
			set { metadataScopeName = value; }
		}
		public string EntityName
		{
			get { return entityName; }
			set { entityName = value; }
		}
		public string ViewName
		{
			get { return viewName; }
			set { viewName = value; }
		}
		public string ReferenceSchemaName
		{
			get { return referenceSchemaName; }
			set { referenceSchemaName = value; }
		}
		public virtual string GenerateReference()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder(512); 
			XmlNode node = SerializeHelper.Serialize(this);

			string reference = node.OuterXml;

			string oldElementName = "";
			string refElementName;
			
			// Only an XmlRoot declared on the runtime type itself is read; without one, or with an
			// empty ElementName, the root tag is left as serialized.
			object [] attrs = this.GetType().GetCustomAttributes(typeof(XmlRootAttribute),false);
			foreach (object obj in attrs)
			{
				XmlRootAttribute rootAttr = obj as XmlRootAttribute;
				if(rootAttr != null)
				{
					oldElementName = rootAttr.ElementName;
					break;
				}
			}

			// Example: for [XmlRoot("Order")] with MetadataScopeName "S" and the other names
			// empty, "<Order xmlns:xsi=…" becomes "<Order xmlns:ibf='…' ibf:MetadataScopeName='S'
			// xmlns:xsi=…", and the serializer's own attributes follow the inserted ones.
			if(oldElementName.Length > 0)
			{
				// get the open bracket plus the type name so we can replace it
				string oldOpenTag = "<" + oldElementName;

				sb.AppendFormat("<{0} xmlns:ibf='http://schemas.microsoft.com/InformationBridge/2004'", oldElementName);

				if(Helper.IsValidString(this.MetadataScopeName)) 
					sb.AppendFormat(" ibf:MetadataScopeName='{0}'", this.MetadataScopeName);
				if(Helper.IsValidString(this.ViewName))
					sb.AppendFormat(" ibf:ViewName='{0}'", this.ViewName);
				if(Helper.IsValidString(this.EntityName))
					sb.AppendFormat(" ibf:EntityName='{0}'", this.EntityName);
				if(Helper.IsValidString(this.ReferenceSchemaName))
					sb.AppendFormat(" ibf:ReferenceSchemaName='{0}'", this.ReferenceSchemaName);

				refElementName = sb.ToString();

				// The first match is the root tag, because only the prolog comes before it.
				int at = reference.IndexOf(oldOpenTag);
				reference = reference.Remove(at, oldOpenTag.Length).Insert(at, refElementName);
			}

			//Remove the xml prolog
			return reference.Replace("<?xml version=\"1.0\" encoding=\"utf-16\"?>", "");
		}
	}
}

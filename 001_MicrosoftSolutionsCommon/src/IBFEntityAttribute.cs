/*
 * Attribute that tags a target with an entity name, given to the constructor, plus a default view
 * name and a default reference schema name that stay empty strings unless assigned. It declares no
 * AttributeUsage, so it takes the Attribute defaults: any target, single use, inherited.
 */
namespace Microsoft.Solutions.Common
{
	#region Using Directives
	using System;
	#endregion

	/// <summary>
	/// Summary description for IBFEntityAttribute.
	/// </summary>
	public class IBFEntityAttribute: Attribute
	{
		private string entityName;
		private string defaultViewName = "";
		private string defaultReferenceSchemaName = "";

		public IBFEntityAttribute(string entityname)
		{
			this.entityName = entityname;
		}

		public string EntityName
		{
			get { return entityName; }
			set { entityName = value; }
		}

		public string DefaultViewName
		{
			get { return defaultViewName; }
			set { defaultViewName = value; }
		}

		public string DefaultReferenceSchemaName
		{
			get { return defaultReferenceSchemaName; }
			set { defaultReferenceSchemaName = value; }
		}
	}
}

/*
 * Wraps a BaseReference in a complete ContextInformation document. The reference's scope, entity,
 * view and schema names become plain attributes on the root, and its GenerateReference output
 * becomes the content of a Reference element.
 */
namespace Microsoft.Solutions.Common
{
	#region Using Directives
	using System;
	using System.Text;
	#endregion

	/// <summary>
	/// Summary description for IBFSmartTagReference.
	/// </summary>
	public class IBFSmartTagReference
	{
		private BaseReference bref = null;

		public IBFSmartTagReference()
		{
		}

		public BaseReference Reference
		{
			get { return bref; }
			set { bref = value; }
		}

		public string GenerateIBFReference()
		{
			// A Reference must be assigned first; without one, an ArgumentNullException is thrown
			// before any text is built.
			if(null == bref)
				throw new ArgumentNullException("Error generating reference XML bacause reference is null!");

			System.Text.StringBuilder builder = new System.Text.StringBuilder(512);
			builder.Append("<?xml version='1.0'?><ContextInformation xmlns:xsd='http://www.w3.org/2001/XMLSchema' xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance'");
			
			// Each name is emitted only when it is non-null and non-empty. The same names may also
			// appear as ibf attributes inside the embedded fragment.
			if(Helper.IsValidString(this.bref.MetadataScopeName))
				builder.AppendFormat(" MetadataScopeName='{0}'", this.bref.MetadataScopeName);
			if(Helper.IsValidString(this.bref.EntityName))
				builder.AppendFormat(" EntityName='{0}'", this.bref.EntityName);
			if(Helper.IsValidString(this.bref.ViewName))
				builder.AppendFormat(" ViewName='{0}'", this.bref.ViewName);
			if(Helper.IsValidString(this.bref.ReferenceSchemaName))
				builder.AppendFormat(" ReferenceSchemaName='{0}'", this.bref.ReferenceSchemaName);

			// The default namespace is declared after the optional attributes, and this call
			// closes the root start tag.
			builder.AppendFormat(" xmlns='http://schemas.microsoft.com/InformationBridge/2004/ContextInformation'><Reference>{0}</Reference></ContextInformation>", 
				this.bref.GenerateReference());

			return builder.ToString();
		}
	}
}

/*
 * Operation attribute that adds a view name and a reference schema name, both empty by default; it
 * keeps the base preamble, which includes neither of them.
 */
namespace Microsoft.Solutions.Common
{
	#region Using Directives
	#endregion

	/// <summary>
	/// Summary description for IBFViewLocatorAttribute.
	/// </summary>
	public class IBFViewLocatorAttribute: IBFOperationAttribute
	{
		private string viewName = "";
		private string referenceSchemaName = "";
		
		public IBFViewLocatorAttribute(string opname):base(opname)
		{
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
	}
}

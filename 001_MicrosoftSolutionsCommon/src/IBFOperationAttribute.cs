/*
 * Attribute that names an operation, with an update flag and a settable MethodInfo that subclasses
 * read to fill in defaults when they render the operation's start tag.
 */
namespace Microsoft.Solutions.Common
{
	#region Using Directives
	using System;
	using System.Reflection;
	#endregion

	/// <summary>
	/// Summary description for IBFOperationAttribute.
	/// </summary>
	public class IBFOperationAttribute : Attribute
	{
		private string operationName;
		private MethodInfo mi;
		private bool isUpdate = false;

		public IBFOperationAttribute(string opName)
		{
			this.operationName = opName;
		}

		public string OperationName
		{
			get { return operationName; }
			set { operationName = value; }
		}

		public bool IsUpdate
		{
			get { return isUpdate; }
			set { isUpdate = value; }
		}

		public MethodInfo MethodInfo
		{
			get { return mi; }
			set { mi = value; }
		}

		/// <summary>
		/// Returns only the opening Operation tag, left unclosed. IsUpdate is lowercased, e.g.
		/// Name="Save" IsUpdate="true".
		/// </summary>
		public virtual string GenerateOperationPreamble()
		{
			string pre = "<Operation xsi:type=\"Your Type Here\" Name=\"{0}\" IsUpdate=\"{1}\" >";
			return string.Format(pre, OperationName, IsUpdate.ToString().ToLower());
		}
	}
}

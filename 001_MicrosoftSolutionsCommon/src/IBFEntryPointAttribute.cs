/*
 * Attribute that marks a class, at most once and not passed to subclasses, with a class identifier
 * given to the constructor and an optional program identifier that defaults to an empty string.
 */
namespace Microsoft.Solutions.Common
{
	#region Using Directives
	using System;
	#endregion

	[AttributeUsage(AttributeTargets.Class, Inherited=false, AllowMultiple=false)]
	public class IBFEntryPointAttribute : Attribute
	{
		private string clsid;
		private string progid = "";

		public IBFEntryPointAttribute(string cls)
		{
			this.clsid = cls;
			this.progid = "";
		}

		public string Clsid
		{
			get { return clsid; }
			set { clsid = value; }
		}

		public string ProgId
		{
			get { return progid; }
			set { progid = value; }
		}
	}
}

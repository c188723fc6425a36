/*
 * Builds XML text for annotated references, each an element with a caption and a description as
 * attributes and an XML fragment as its content. AnnotatedReference holds and renders one entry,
 * and AnnotatedReferences renders its entries in the order added inside one container element. The
 * iwb prefix is not declared in this output, so the text has to sit inside an element that
 * declares it.
 */
namespace Microsoft.Solutions.Common
{
	#region Using Directives
	using System;
	using System.Xml.Serialization;
	#endregion

	/// <summary>
	/// Summary description for AnnotatedReference.
	/// </summary>
	public class AnnotatedReference
	{
		#region Private data

		//Sub Element
		private string caption; 
		//Sub Element
		private string description; 
		//Sub Element
		private string reference; 

		#endregion

		#region Constructor

		public AnnotatedReference()
		{		
		}

		#endregion

		#region Public Properties

		public string Caption
		{
			get { return caption; }
			set { caption = value; }
		}
		public string Description
		{
			get { return description; }
			set { description = value; }
		}

		public string Reference
		{ 
			get { return reference; }
			set 
			{ 
				//remove the xml prolog
				string s = value;
				// Only this exact UTF-16 declaration, which serializing to a string produces, is
				// removed so that the fragment can nest inside another element; any other prolog
				// text is kept.
				s = s.Replace("<?xml version=\"1.0\" encoding=\"utf-16\"?>", "");
				reference = s;
			}
		}
		#endregion

		#region Public Interface

		public string GenerateReferenceXml()
		{
			string refXml = "<iwb:AnnotatedReference Caption=\"{0}\" Description=\"{1}\" >{2}</iwb:AnnotatedReference>";
			// Caption and Description become attribute text and Reference becomes raw content; a
			// null value renders as empty.
			return string.Format(refXml, this.Caption, this.Description, this.Reference);
		}
		
		#endregion
	}

	public class AnnotatedReferences
	{
		private System.Collections.ArrayList refs = new System.Collections.ArrayList();
		public AnnotatedReferences()
		{
		}

		public void Add(AnnotatedReference anref)
		{
			refs.Add(anref);
		}

		public string GenerateReferencesXml()
		{
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			// With no entries added, this yields an empty container element,
			// <iwb:AnnotatedReferences></iwb:AnnotatedReferences>.
			builder.Append("<iwb:AnnotatedReferences>");
			foreach(AnnotatedReference refrence in this.refs)
			{
				builder.Append(refrence.GenerateReferenceXml());
			}
			builder.Append("</iwb:AnnotatedReferences>");
			return builder.ToString();
		}
	}
}

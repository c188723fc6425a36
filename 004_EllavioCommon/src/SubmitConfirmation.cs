using System.Xml.Serialization;

namespace Ellavio.Common {
	/// <summary>
	/// Generated from the SubmitConfirmation element of PersistReview.xsd
	/// </summary>
	[XmlRoot(Namespace="http://tempuri.org/PersistReview.xsd", IsNullable=false)]
	[XmlType(Namespace="http://tempuri.org/PersistReview.xsd")]
	public class SubmitConfirmation {

		/// <summary>
		/// A string because schema integer is unbounded; non-integer text fails serialization.
		/// </summary>
		[XmlElement(DataType="integer")]
		public string Id;
	}
}

using System.Xml.Serialization;

namespace Ellavio.Common {
	/// <summary>
	/// Generated from the SaveConfirmation element of PersistReview.xsd
	/// </summary>
	[XmlRoot(Namespace="http://tempuri.org/PersistReview.xsd", IsNullable=false)]
	[XmlType(Namespace="http://tempuri.org/PersistReview.xsd")]
	public class SaveConfirmation {

		/// <summary>
		/// Kept as a string because XML Schema integer has no size limit; the serializer rejects
		/// text that is not a valid integer.
		/// </summary>
		[XmlElement(DataType="integer")]
		public string Id;
	}
}

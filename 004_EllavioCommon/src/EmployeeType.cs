using System.Xml.Serialization;

namespace Ellavio.Common {
	/// <summary>
	/// Generated from the EmployeeType complexType of PersistReview.xsd
	/// </summary>
	[XmlType(Namespace="http://tempuri.org/PersistReview.xsd")]
	public class EmployeeType {

		/// <summary>
		/// A string because schema integer is unbounded; non-integer text fails serialization.
		/// </summary>
		[XmlElement(DataType="integer")]
		public string Id;
		public string FirstName;
		public string LastName;
	}
}

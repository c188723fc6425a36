using System.Xml.Serialization;

namespace Ellavio.Common {
	/// <summary>
	/// Generated from the ItemType complexType of PersistReview.xsd
	/// </summary>
	[XmlType(Namespace="http://tempuri.org/PersistReview.xsd")]
	public class ItemType {

		[XmlElement(DataType="integer")]
		public string Id;
		public string Description;
		/// <summary>
		/// A string to match unbounded schema integer; no range is enforced here.
		/// </summary>
		[XmlElement(DataType="integer")]
		public string Weighting;
		public bool BonusItem;
		public string Goals;
	}
}

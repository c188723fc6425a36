using System.Xml.Serialization;

namespace Ellavio.Common {
	/// <summary>
	/// Generated from the ItemsType complexType of PersistReview.xsd
	/// </summary>
	[XmlType(Namespace="http://tempuri.org/PersistReview.xsd")]
	public class ItemsType {

		/// <summary>
		/// Holds a single Item, so a second item element cannot be kept here.
		/// </summary>
		public ItemType Item;
	}
}

/*
 * Maps the PersistReview root element for XmlSerializer: a review's id, employee, start date,
 * bonus flag and items.
 */
using System;
using System.Xml.Serialization;

namespace Ellavio.Common {

	/// <summary>
	/// Generated from the PersistReview element of PersistReview.xsd
	/// </summary>
	[XmlRoot(Namespace="http://tempuri.org/PersistReview.xsd", IsNullable=false)]
	[XmlType(Namespace="http://tempuri.org/PersistReview.xsd")]
	public class PersistReview {

		[XmlElement(DataType="integer")]
		public string Id;
		public EmployeeType Employee;
		/// <summary>
		/// As an xs:date, only the calendar day is written, so any time of day is lost.
		/// </summary>
		[XmlElement(DataType="date")]
		public DateTime StartDate;
		public bool BonusReview;
		public ItemsType Items;
	}
}

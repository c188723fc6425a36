/*
 * Requests the list of reviews tied to an integer UserID, qualified by an EmployeeTypeEnum value,
 * and maps the reply into a listOfReviews. As with the single-review client, one class goes
 * through the Microsoft.Web.Services2 pipeline and the other through SoapHttpClientProtocol. Each
 * has a blocking GetReviews and a Begin/End pair. The reply wraps its entries in a Reviews element
 * whose children are named Review. Each entry carries an ID, a SatusText string, a nested
 * employee, a bonus flag and an optional StartDate that counts only when StartDateSpecified is
 * true.
 */
namespace Ellavio.SOA.ServiceAgent.BluePrintGetReviews
{
	using System.Xml.Serialization;
	using System.Web.Services;

	/// <remarks/>
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Web.Services.WebServiceBindingAttribute(Name="EmployeeReviews_GetReviews_WSGetReviewsPortSoap", Namespace="http://Ellavio.EmployeeReviews/")]
	public class EmployeeReviews_GetReviews_WSGetReviewsPortWse : Microsoft.Web.Services2.WebServicesClientProtocol {

		/// <remarks/>
		public EmployeeReviews_GetReviews_WSGetReviewsPortWse() {
			// Fixed endpoint. Reassign Url before calling to target another server.
			this.Url = "http://ellavio-dev.example:10009/EmployeeReviews_GetReviews_WSGetReviewsPort.asmx";
		}

		/// <remarks/>
		[return: System.Xml.Serialization.XmlElementAttribute("listOfReviews", Namespace="http://EmployeeReviews.listOfReviews")]
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://Ellavio.EmployeeReviews/EmployeeReviews_GetReviews_WSGetReviewsPort/GetR" +
			"eviews", RequestNamespace="http://Ellavio.EmployeeReviews/", ResponseNamespace="http://Ellavio.EmployeeReviews/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
		public listOfReviews GetReviews([System.Xml.Serialization.XmlElementAttribute(Namespace="http://EllaVio.com/HRSystem")] getReviews getReviews) {
			// The name string must match this method so that Invoke finds its Bare, literal SOAP
			// settings. The getReviews object is written directly as the body element in its own
			// namespace, and the response element is read as listOfReviews.
			object[] results = this.Invoke("GetReviews", new object[] {
						getReviews});
			// Slot 0 holds the listOfReviews. XmlSerializer leaves its Reviews array null when the
			// reply has no Reviews element, so callers should check it before iterating.
			return ((listOfReviews)(results[0]));
		}

		/// <remarks/>
		public System.IAsyncResult BeginGetReviews(getReviews getReviews, System.AsyncCallback callback, object asyncState) {
			// Begins the exchange without blocking. Pair it with EndGetReviews on the same
			// instance.
			return this.BeginInvoke("GetReviews", new object[] {
						getReviews}, callback, asyncState);
		}

		/// <remarks/>
		public listOfReviews EndGetReviews(System.IAsyncResult asyncResult) {
			// Waits if needed, then rethrows any transport error or SOAP fault from the call.
			object[] results = this.EndInvoke(asyncResult);
			return ((listOfReviews)(results[0]));
		}
	}

	/// <remarks/>
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Web.Services.WebServiceBindingAttribute(Name="EmployeeReviews_GetReviews_WSGetReviewsPortSoap", Namespace="http://Ellavio.EmployeeReviews/")]
	public class EmployeeReviews_GetReviews_WSGetReviewsPort : System.Web.Services.Protocols.SoapHttpClientProtocol {

		/// <remarks/>
		public EmployeeReviews_GetReviews_WSGetReviewsPort() {
			// Same endpoint as the Wse client.
			this.Url = "http://ellavio-dev.example:10009/EmployeeReviews_GetReviews_WSGetReviewsPort.asmx";
		}

		/// <remarks/>
		[return: System.Xml.Serialization.XmlElementAttribute("listOfReviews", Namespace="http://EmployeeReviews.listOfReviews")]
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://Ellavio.EmployeeReviews/EmployeeReviews_GetReviews_WSGetReviewsPort/GetR" +
			"eviews", RequestNamespace="http://Ellavio.EmployeeReviews/", ResponseNamespace="http://Ellavio.EmployeeReviews/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
		public listOfReviews GetReviews([System.Xml.Serialization.XmlElementAttribute(Namespace="http://EllaVio.com/HRSystem")] getReviews getReviews) {
			// Sends the same message as plain SOAP, without the Microsoft.Web.Services2 pipeline.
			object[] results = this.Invoke("GetReviews", new object[] {
						getReviews});
			// Slot 0 is the listOfReviews, with the same null Reviews case as the Wse path.
			return ((listOfReviews)(results[0]));
		}

		/// <remarks/>
		public System.IAsyncResult BeginGetReviews(getReviews getReviews, System.AsyncCallback callback, object asyncState) {
			// Asynchronous start, completed by EndGetReviews on this instance.
			return this.BeginInvoke("GetReviews", new object[] {
						getReviews}, callback, asyncState);
		}

		/// <remarks/>
		public listOfReviews EndGetReviews(System.IAsyncResult asyncResult) {
			object[] results = this.EndInvoke(asyncResult);
			return ((listOfReviews)(results[0]));
		}
	}

	/// <remarks/>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/HRSystem")]
	public class getReviews {
		/// <remarks/>
		public int UserID;
		/// <remarks/>
		public EmployeeTypeEnum UserIDType;
	}

	/// <remarks/>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EmployeeReviews.listOfReviews")]
	public class GetReviewsEmployee {
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int ID;
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string FirstName;
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string LastName;
	}

	/// <remarks/>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EmployeeReviews.listOfReviews")]
	public class getReviewsItem {
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int ID;
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string SatusText;
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public GetReviewsEmployee Employee;
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public bool BonusReview;
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public System.DateTime StartDate;
		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool StartDateSpecified;
	}

	/// <remarks/>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EmployeeReviews.listOfReviews")]
	public class listOfReviews {
		/// <remarks/>
		[System.Xml.Serialization.XmlArrayItemAttribute("Review", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		[System.Xml.Serialization.XmlArrayAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public getReviewsItem[] Reviews;
	}

	/// <summary>
	/// Members are serialized as element text using their names, so Employee, Manager and HR go
	/// over the wire as those exact words. Renaming a member changes the XML. A reply holding any
	/// other word makes deserialization throw.
	/// </summary>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/HRSystem")]
	public enum EmployeeTypeEnum {
		/// <summary>
		/// Has the value 0, so a getReviews whose UserIDType is never assigned sends Employee.
		/// </summary>
		Employee,
		/// <summary>
		/// Only the member name travels on the wire, never its numeric value, so reordering the
		/// members does not change the XML.
		/// </summary>
		Manager,
		HR,
	}
}

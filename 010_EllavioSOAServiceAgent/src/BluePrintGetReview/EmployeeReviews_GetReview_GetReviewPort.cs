/*
 * Calls a remote SOAP operation that fetches one employee review by its integer ReviewID and maps
 * the reply onto plain XML-serializable classes. Two client classes offer the same blocking call
 * and the same Begin/End pair: one derives from the Microsoft.Web.Services2
 * WebServicesClientProtocol, whose message pipeline can attach WS-* headers through its request
 * SoapContext, and the other derives from SoapHttpClientProtocol, which sends plain SOAP over
 * HTTP. A caller fills in a getReview, passes it to GetReview, and gets back a singleReview tree
 * holding Status, Employee, Dates, Comments and an Items array. Value fields such as Rating,
 * CompletedDate and OverallRating count as present only when their matching Specified flag is
 * true; XmlSerializer sets that flag on read and checks it on write. The element names and
 * namespaces in the attributes must match the service's schema, or the serializer leaves the
 * unmatched fields at their defaults.
 */
namespace Ellavio.SOA.ServiceAgent.BluePrintGetReview
{
	using System.Xml.Serialization;
	using System.Web.Services;

	/// <remarks/>
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Web.Services.WebServiceBindingAttribute(Name="EmployeeReviews_GetReview_GetReviewPortSoap", Namespace="http://Ellavio.EmployeeReviews/")]
	public class EmployeeReviews_GetReview_GetReviewPortWse : Microsoft.Web.Services2.WebServicesClientProtocol {

		/// <remarks/>
		public EmployeeReviews_GetReview_GetReviewPortWse() {
			// Each new instance points at a fixed endpoint. To reach another host, assign Url
			// after construction and before the first call. Proxy, timeout and credentials keep
			// the base class defaults.
			this.Url = "http://ellavio-dev.example:10009/EmployeeReviews_GetReview_GetReviewPort.asmx";
		}

		/// <remarks/>
		[return: System.Xml.Serialization.XmlElementAttribute("singleReview", Namespace="http://EllaVio.HRSystem")]
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://Ellavio.EmployeeReviews/EmployeeReviews_GetReview_GetReviewPort/GetRevie" +
			"w", RequestNamespace="http://Ellavio.EmployeeReviews/", ResponseNamespace="http://Ellavio.EmployeeReviews/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
		public singleReview GetReview([System.Xml.Serialization.XmlElementAttribute(Namespace="http://EllaVio.com/HRSystem")] getReview getReview) {
			// Invoke looks up this method's SOAP and XML attributes by the name passed here, so
			// the string must stay equal to the method name. Because ParameterStyle is Bare, the
			// getReview object becomes the SOAP body element itself, with no wrapper element. The
			// call blocks until the response has been read, and a SOAP fault in the reply is
			// raised as a SoapException.
			object[] results = this.Invoke("GetReview", new object[] {
						getReview});
			// Element 0 holds the deserialized return element. This operation has no out
			// parameters, so the array carries nothing else.
			return ((singleReview)(results[0]));
		}

		/// <remarks/>
		public System.IAsyncResult BeginGetReview(getReview getReview, System.AsyncCallback callback, object asyncState) {
			// Starts the same exchange without blocking and reuses the GetReview metadata, which
			// it finds by name. The callback runs when the reply arrives, and asyncState comes
			// back as the result's AsyncState.
			return this.BeginInvoke("GetReview", new object[] {
						getReview}, callback, asyncState);
		}

		/// <remarks/>
		public singleReview EndGetReview(System.IAsyncResult asyncResult) {
			// Needs the IAsyncResult that BeginGetReview on this same instance returned. It waits
			// if the call is still running. Any transport error or SOAP fault from the exchange is
			// thrown here, not in BeginGetReview.
			object[] results = this.EndInvoke(asyncResult);
			// Unpacks the reply the same way as the synchronous path: index 0 is the singleReview.
			return ((singleReview)(results[0]));
		}
	}

	/// <remarks/>
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Web.Services.WebServiceBindingAttribute(Name="EmployeeReviews_GetReview_GetReviewPortSoap", Namespace="http://Ellavio.EmployeeReviews/")]
	public class EmployeeReviews_GetReview_GetReviewPort : System.Web.Services.Protocols.SoapHttpClientProtocol {

		/// <remarks/>
		public EmployeeReviews_GetReview_GetReviewPort() {
			// Uses the same fixed endpoint as the Wse client, so both classes reach one server
			// unless Url is changed.
			this.Url = "http://ellavio-dev.example:10009/EmployeeReviews_GetReview_GetReviewPort.asmx";
		}

		/// <remarks/>
		[return: System.Xml.Serialization.XmlElementAttribute("singleReview", Namespace="http://EllaVio.HRSystem")]
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://Ellavio.EmployeeReviews/EmployeeReviews_GetReview_GetReviewPort/GetRevie" +
			"w", RequestNamespace="http://Ellavio.EmployeeReviews/", ResponseNamespace="http://Ellavio.EmployeeReviews/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
		public singleReview GetReview([System.Xml.Serialization.XmlElementAttribute(Namespace="http://EllaVio.com/HRSystem")] getReview getReview) {
			// Sends the same message as the Wse variant, but it does not pass through the
			// Microsoft.Web.Services2 pipeline, so no WS-* headers are added.
			object[] results = this.Invoke("GetReview", new object[] {
						getReview});
			// Returns the deserialized singleReview from slot 0.
			return ((singleReview)(results[0]));
		}

		/// <remarks/>
		public System.IAsyncResult BeginGetReview(getReview getReview, System.AsyncCallback callback, object asyncState) {
			// Starts the call asynchronously. Collect the result with EndGetReview on this same
			// instance.
			return this.BeginInvoke("GetReview", new object[] {
						getReview}, callback, asyncState);
		}

		/// <remarks/>
		public singleReview EndGetReview(System.IAsyncResult asyncResult) {
			// Blocks until the call completes and rethrows any error from the exchange.
			object[] results = this.EndInvoke(asyncResult);
			return ((singleReview)(results[0]));
		}
	}

	/// <remarks/>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/HRSystem")]
	public class getReview {

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int ReviewID;
	}

	/// <remarks/>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.HRSystem")]
	public class Item {
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int ItemID;
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Description;
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int Weighting;
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public bool BonusItem;
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int Rating;
		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool RatingSpecified;
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string Goals;
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public Comments Comments;
	}

	/// <remarks/>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.HRSystem")]
	public class Comments {
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string ManagerComments;
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string EmployeeComments;
	}

	/// <remarks/>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.HRSystem")]
	public class Dates {
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public System.DateTime StartDate;
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public System.DateTime CompletedDate;
		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool CompletedDateSpecified;
	}

	/// <remarks/>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.HRSystem")]
	public class Employee {
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int EmployeeID;
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string FirstName;
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string LastName;
	}

	/// <remarks/>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.HRSystem")]
	public class Status {
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int StatusID;
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public string StatusText;
	}

	/// <remarks/>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.HRSystem")]
	public class singleReview {
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public int ReviewID;
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public Status Status;
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public Employee Employee;
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public Dates Dates;
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public bool BonusReview;
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public Comments Comments;
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public decimal OverallRating;
		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool OverallRatingSpecified;
		/// <remarks/>
		[System.Xml.Serialization.XmlArrayAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
		[System.Xml.Serialization.XmlArrayItemAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
		public Item[] Items;
	}
}

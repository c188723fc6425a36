/*
 * Calls a GetTransactions SOAP operation and returns its reply as an array of
 * GetTransactionsResponseTransaction. Unlike the other clients, the return value is the array
 * itself: the attributes on the return value read the ListOfTransactions element as a wrapper
 * whose Transaction children fill the array. One class uses the Microsoft.Web.Services2 pipeline
 * and the other plain SoapHttpClientProtocol, and both offer a blocking call and a Begin/End pair.
 */
namespace Ellavio.SOA.ServiceAgent.BluePrintGetTransactions
{
	using System.Xml.Serialization;
	using System.Web.Services;

	/// <remarks/>
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Web.Services.WebServiceBindingAttribute(Name="GetTransactionsServiceSoap", Namespace="http://EllaVio.com/PayrollSystem/GetTransactionsService")]
	public class GetTransactionsServiceWse : Microsoft.Web.Services2.WebServicesClientProtocol {

		/// <remarks/>
		public GetTransactionsServiceWse() {
			// Fixed endpoint. Reassign Url before the first call to target another server.
			this.Url = "http://ellavio-dev.example:10004/GetTransactionsService.asmx";
		}

		/// <remarks/>
		[return: System.Xml.Serialization.XmlArrayItemAttribute("Transaction", IsNullable=false)]
		[return: System.Xml.Serialization.XmlArrayAttribute("ListOfTransactions")]
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://EllaVio.com/PayrollSystem/GetTransactionsService/GetTransactions", RequestNamespace="http://EllaVio.com/PayrollSystem/GetTransactionsService", ResponseNamespace="http://EllaVio.com/PayrollSystem/GetTransactionsService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
		public GetTransactionsResponseTransaction[] GetTransactions(GetTransactionsRequest TransactionDetails) {
			// Under Bare style, the body element takes the parameter name TransactionDetails. The
			// name string must equal this method's name so that Invoke finds the return-array
			// attributes.
			object[] results = this.Invoke("GetTransactions", new object[] {
						TransactionDetails});
			// Slot 0 holds the whole array built from the ListOfTransactions children, not a
			// single transaction. IsNullable=false means entries are not expected to be nil
			// elements.
			return ((GetTransactionsResponseTransaction[])(results[0]));
		}

		/// <remarks/>
		public System.IAsyncResult BeginGetTransactions(GetTransactionsRequest TransactionDetails, System.AsyncCallback callback, object asyncState) {
			// Begins the exchange without blocking. Complete it with EndGetTransactions on the
			// same instance.
			return this.BeginInvoke("GetTransactions", new object[] {
						TransactionDetails}, callback, asyncState);
		}

		/// <remarks/>
		public GetTransactionsResponseTransaction[] EndGetTransactions(System.IAsyncResult asyncResult) {
			// Waits if needed, then rethrows any SOAP fault or transport error.
			object[] results = this.EndInvoke(asyncResult);
			return ((GetTransactionsResponseTransaction[])(results[0]));
		}
	}

	/// <remarks/>
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Web.Services.WebServiceBindingAttribute(Name="GetTransactionsServiceSoap", Namespace="http://EllaVio.com/PayrollSystem/GetTransactionsService")]
	public class GetTransactionsService : System.Web.Services.Protocols.SoapHttpClientProtocol {

		/// <remarks/>
		public GetTransactionsService() {
			// Same endpoint as the Wse client.
			this.Url = "http://ellavio-dev.example:10004/GetTransactionsService.asmx";
		}

		/// <remarks/>
		[return: System.Xml.Serialization.XmlArrayItemAttribute("Transaction", IsNullable=false)]
		[return: System.Xml.Serialization.XmlArrayAttribute("ListOfTransactions")]
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://EllaVio.com/PayrollSystem/GetTransactionsService/GetTransactions", RequestNamespace="http://EllaVio.com/PayrollSystem/GetTransactionsService", ResponseNamespace="http://EllaVio.com/PayrollSystem/GetTransactionsService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
		public GetTransactionsResponseTransaction[] GetTransactions(GetTransactionsRequest TransactionDetails) {
			// Sends the same request, but without the Microsoft.Web.Services2 pipeline.
			object[] results = this.Invoke("GetTransactions", new object[] {
						TransactionDetails});
			// Returns the transaction array from slot 0.
			return ((GetTransactionsResponseTransaction[])(results[0]));
		}

		/// <remarks/>
		public System.IAsyncResult BeginGetTransactions(GetTransactionsRequest TransactionDetails, System.AsyncCallback callback, object asyncState) {
			// Asynchronous start, paired with EndGetTransactions.
			return this.BeginInvoke("GetTransactions", new object[] {
						TransactionDetails}, callback, asyncState);
		}

		/// <remarks/>
		public GetTransactionsResponseTransaction[] EndGetTransactions(System.IAsyncResult asyncResult) {
			// Blocks until the call completes and rethrows errors from the exchange.
			object[] results = this.EndInvoke(asyncResult);
			return ((GetTransactionsResponseTransaction[])(results[0]));
		}
	}
}

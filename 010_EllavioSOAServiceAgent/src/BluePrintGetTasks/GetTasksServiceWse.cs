/*
 * Lists tasks for an employee. GetTasksRequest sends an employee Id, a Type string and any number
 * of Status strings. The reply's Tasks array holds GetTasksResponseTask entries with id, subject,
 * type, status and an optional due date. Status is serialized as repeated sibling Status elements
 * with no wrapper, one per array entry, so a null array sends none. The reply's tasks sit inside a
 * Tasks wrapper as Task children. DueDate travels as an xs:date and is read as present only when
 * DueDateSpecified is true. Both client classes expose the same GetTasks and Begin/End members,
 * one via Microsoft.Web.Services2 and one via SoapHttpClientProtocol.
 */
namespace Ellavio.SOA.ServiceAgent.BluePrintGetTasks
{
	using System.Xml.Serialization;
	using System.Web.Services;

	/// <remarks/>
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Web.Services.WebServiceBindingAttribute(Name="GetTasksServiceSoap", Namespace="http://EllaVio.com/TaskSystem/GetTasksService")]
	public class GetTasksServiceWse : Microsoft.Web.Services2.WebServicesClientProtocol {

		/// <remarks/>
		public GetTasksServiceWse() {
			// Fixed endpoint. Reassign Url before calling to reach another server.
			this.Url = "http://ellavio-dev.example:10005/GetTasksService.asmx";
		}

		/// <remarks/>
		[return: System.Xml.Serialization.XmlElementAttribute("TaskDetails", Namespace="http://EllaVio.com/TaskSystem/GetTasksService/Response")]
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://EllaVio.com/TaskSystem/GetTasksService/GetTasks", RequestNamespace="http://EllaVio.com/TaskSystem/GetTasksService", ResponseNamespace="http://EllaVio.com/TaskSystem/GetTasksService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
		public GetTasksResponse GetTasks(GetTasksRequest TaskDetails) {
			// The body element is named after the parameter, TaskDetails, because the style is
			// Bare. The reply root, also called TaskDetails but in the response namespace, becomes
			// a GetTasksResponse. The name string must equal the method name so that Invoke finds
			// these attributes.
			object[] results = this.Invoke("GetTasks", new object[] {
						TaskDetails});
			// Slot 0 is the GetTasksResponse. Its Tasks array is null if the reply omits the Tasks
			// element, and empty if the element has no Task children.
			return ((GetTasksResponse)(results[0]));
		}

		/// <remarks/>
		public System.IAsyncResult BeginGetTasks(GetTasksRequest TaskDetails, System.AsyncCallback callback, object asyncState) {
			// Starts the call without blocking. Finish it with EndGetTasks on the same instance.
			return this.BeginInvoke("GetTasks", new object[] {
						TaskDetails}, callback, asyncState);
		}

		/// <remarks/>
		public GetTasksResponse EndGetTasks(System.IAsyncResult asyncResult) {
			// Waits for completion and rethrows any SOAP fault or transport error from the
			// exchange.
			object[] results = this.EndInvoke(asyncResult);
			return ((GetTasksResponse)(results[0]));
		}
	}

	/// <remarks/>
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Web.Services.WebServiceBindingAttribute(Name="GetTasksServiceSoap", Namespace="http://EllaVio.com/TaskSystem/GetTasksService")]
	public class GetTasksService : System.Web.Services.Protocols.SoapHttpClientProtocol {

		/// <remarks/>
		public GetTasksService() {
			// Same endpoint as the Wse client.
			this.Url = "http://ellavio-dev.example:10005/GetTasksService.asmx";
		}

		/// <remarks/>
		[return: System.Xml.Serialization.XmlElementAttribute("TaskDetails", Namespace="http://EllaVio.com/TaskSystem/GetTasksService/Response")]
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://EllaVio.com/TaskSystem/GetTasksService/GetTasks", RequestNamespace="http://EllaVio.com/TaskSystem/GetTasksService", ResponseNamespace="http://EllaVio.com/TaskSystem/GetTasksService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
		public GetTasksResponse GetTasks(GetTasksRequest TaskDetails) {
			// Sends the same message as plain SOAP, without the Microsoft.Web.Services2 pipeline.
			object[] results = this.Invoke("GetTasks", new object[] {
						TaskDetails});
			// Returns the GetTasksResponse from slot 0, with the same null or empty Tasks cases as
			// the Wse client.
			return ((GetTasksResponse)(results[0]));
		}

		/// <remarks/>
		public System.IAsyncResult BeginGetTasks(GetTasksRequest TaskDetails, System.AsyncCallback callback, object asyncState) {
			// Asynchronous start, paired with EndGetTasks.
			return this.BeginInvoke("GetTasks", new object[] {
						TaskDetails}, callback, asyncState);
		}

		/// <remarks/>
		public GetTasksResponse EndGetTasks(System.IAsyncResult asyncResult) {
			// Blocks until the call completes and surfaces errors from the exchange.
			object[] results = this.EndInvoke(asyncResult);
			return ((GetTasksResponse)(results[0]));
		}
	}

	/// <remarks/>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/TaskSystem/GetTasksService")]
	public class GetTasksRequest {

		/// <remarks/>
		public GetTasksRequestEmployee Employee;
	}

	/// <remarks/>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/TaskSystem/GetTasksService")]
	public class GetTasksRequestEmployee {

		/// <remarks/>
		public int Id;

		/// <remarks/>
		public string Type;

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute("Status")]
		public string[] Status;
	}

	/// <remarks/>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/TaskSystem/GetTasksService")]
	public class GetTasksResponseTask {

		/// <remarks/>
		public int Id;

		/// <remarks/>
		public string Subject;

		/// <remarks/>
		public string Type;

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(DataType="date")]
		public System.DateTime DueDate;

		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool DueDateSpecified;

		/// <remarks/>
		public string Status;
	}

	/// <remarks/>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/TaskSystem/GetTasksService")]
	public class GetTasksResponse {

		/// <remarks/>
		[System.Xml.Serialization.XmlArrayItemAttribute("Task", IsNullable=false)]
		public GetTasksResponseTask[] Tasks;
	}
}

/*
 * Fetches one task: a GetTaskRequest carries an employee Id and a task Id, and the reply's
 * GetTaskResponse holds one GetTaskResponseTask with subject, type, description, status and two
 * dates. Both dates use the xs:date type, so only the calendar day travels and any time part is
 * dropped. DueDate and CompletedDate count only when their Specified flags are true. Two client
 * classes expose identical GetTask and Begin/End members: one over the Microsoft.Web.Services2
 * pipeline and one over plain SoapHttpClientProtocol.
 */
namespace Ellavio.SOA.ServiceAgent.BluePrintGetTask
{
	using System.Xml.Serialization;

	/// <remarks/>
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Web.Services.WebServiceBindingAttribute(Name="GetTaskServiceSoap", Namespace="http://EllaVio.com/TaskSystem/GetTaskService")]
	public class GetTaskServiceWse : Microsoft.Web.Services2.WebServicesClientProtocol {

		/// <remarks/>
		public GetTaskServiceWse() {
			// Fixed endpoint. Reassign Url before the first call to use another server.
			this.Url = "http://ellavio-dev.example:10005/gettaskservice.asmx";
		}

		/// <remarks/>
		[return: System.Xml.Serialization.XmlElementAttribute("TaskDetails", Namespace="http://EllaVio.com/TaskSystem/GetTaskService/Response")]
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://EllaVio.com/TaskSystem/GetTaskService/GetTask", RequestNamespace="http://EllaVio.com/TaskSystem/GetTaskService", ResponseNamespace="http://EllaVio.com/TaskSystem/GetTaskService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
		public GetTaskResponse GetTask(GetTaskRequest TaskDetails) {
			// With Bare style, the request body element takes the parameter name TaskDetails, so
			// renaming the parameter changes the XML that is sent. The reply's root element is
			// also named TaskDetails but sits in a separate response namespace, and it is read as
			// GetTaskResponse. The method name string must match for Invoke to find these
			// settings.
			object[] results = this.Invoke("GetTask", new object[] {
						TaskDetails});
			// Slot 0 is the GetTaskResponse. Its Task field stays null when the reply has no Task
			// element.
			return ((GetTaskResponse)(results[0]));
		}

		/// <remarks/>
		public System.IAsyncResult BeginGetTask(GetTaskRequest TaskDetails, System.AsyncCallback callback, object asyncState) {
			// Starts the same exchange without blocking. The callback fires when the reply
			// arrives.
			return this.BeginInvoke("GetTask", new object[] {
						TaskDetails}, callback, asyncState);
		}

		/// <remarks/>
		public GetTaskResponse EndGetTask(System.IAsyncResult asyncResult) {
			// Must receive the IAsyncResult from BeginGetTask on this instance. It waits if
			// needed, and any fault or transport error is thrown here.
			object[] results = this.EndInvoke(asyncResult);
			// Same unpacking as GetTask.
			return ((GetTaskResponse)(results[0]));
		}
	}

	/// <remarks/>
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Web.Services.WebServiceBindingAttribute(Name="GetTaskServiceSoap", Namespace="http://EllaVio.com/TaskSystem/GetTaskService")]
	public class GetTaskService : System.Web.Services.Protocols.SoapHttpClientProtocol {

		/// <remarks/>
		public GetTaskService() {
			// Same endpoint as the Wse client.
			this.Url = "http://ellavio-dev.example:10005/gettaskservice.asmx";
		}

		/// <remarks/>
		[return: System.Xml.Serialization.XmlElementAttribute("TaskDetails", Namespace="http://EllaVio.com/TaskSystem/GetTaskService/Response")]
		[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://EllaVio.com/TaskSystem/GetTaskService/GetTask", RequestNamespace="http://EllaVio.com/TaskSystem/GetTaskService", ResponseNamespace="http://EllaVio.com/TaskSystem/GetTaskService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Bare)]
		public GetTaskResponse GetTask(GetTaskRequest TaskDetails) {
			// Sends the same TaskDetails body, but skips the Microsoft.Web.Services2 pipeline, so
			// no WS-* headers are added.
			object[] results = this.Invoke("GetTask", new object[] {
						TaskDetails});
			// Returns the GetTaskResponse from slot 0. Its Task can be null.
			return ((GetTaskResponse)(results[0]));
		}

		/// <remarks/>
		public System.IAsyncResult BeginGetTask(GetTaskRequest TaskDetails, System.AsyncCallback callback, object asyncState) {
			// Asynchronous start, paired with EndGetTask on this instance.
			return this.BeginInvoke("GetTask", new object[] {
						TaskDetails}, callback, asyncState);
		}

		/// <remarks/>
		public GetTaskResponse EndGetTask(System.IAsyncResult asyncResult) {
			// Blocks until the call completes and rethrows errors from the exchange.
			object[] results = this.EndInvoke(asyncResult);
			return ((GetTaskResponse)(results[0]));
		}
	}

	/// <remarks/>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/TaskSystem/GetTaskService")]
	public class GetTaskRequest {

		/// <remarks/>
		public GetTaskRequestEmployee Employee;

		/// <remarks/>
		public GetTaskRequestTask Task;
	}

	/// <remarks/>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/TaskSystem/GetTaskService")]
	public class GetTaskRequestEmployee {

		/// <remarks/>
		public int Id;
	}
	
	/// <remarks/>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/TaskSystem/GetTaskService")]
	public class GetTaskResponseTask {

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
		[System.Xml.Serialization.XmlElementAttribute(DataType="date")]
		public System.DateTime CompletedDate;

		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool CompletedDateSpecified;

		/// <remarks/>
		public string Description;

		/// <remarks/>
		public string Status;
	}

	/// <remarks/>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/TaskSystem/GetTaskService")]
	public class GetTaskResponse {

		/// <remarks/>
		public GetTaskResponseTask Task;
	}

	/// <remarks/>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/TaskSystem/GetTaskService")]
	public class GetTaskRequestTask{

		/// <remarks/>
		public int Id;
	}

}

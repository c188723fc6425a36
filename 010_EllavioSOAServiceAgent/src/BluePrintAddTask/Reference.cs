/*
 * Calls a remote SOAP operation that adds a task for an employee and returns the new task's id.
 * Two client classes expose the same binding: one builds on the Microsoft.Web.Services2 client
 * protocol, the other on the plain SoapHttpClientProtocol. Each class offers a blocking AddTask
 * and a BeginAddTask/EndAddTask pair. XmlSerializer writes the AddTaskRequest, with its employee
 * and task parts, as literal XML inside a wrapper element named after the operation, and reads the
 * reply back into AddTaskResponse. Calls share no state beyond each instance's Url and other
 * protocol settings.
 */
namespace Ellavio.SOA.ServiceAgent.BluePrintAddTask {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    using System.Web.Services.Description;
    
    
    /// <summary>
    /// The contract is the same as AddTaskService below; only the base class differs, and it lets
    /// the Microsoft.Web.Services2 pipeline act on the outgoing and incoming SOAP messages.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="AddTaskServiceSoap", Namespace="http://EllaVio.com/TaskSystem/AddTaskService")]
    public class AddTaskServiceWse : Microsoft.Web.Services2.WebServicesClientProtocol {
        public AddTaskServiceWse() {
            // This is only the default endpoint. Every later call reads Url, so assigning it after
            // construction points the client at another server.
            this.Url = "http://ellavio-dev:10005/AddTaskService.asmx";
        }

        /// <summary>
        /// Invoke finds this method's SOAP attributes through the name string passed to it, so that
        /// string must equal the method name. Under the wrapped style the parameter name
        /// TaskDetails becomes the request element name, so renaming the parameter changes the
        /// message.
        /// </summary>
        [return: System.Xml.Serialization.XmlElementAttribute("TaskDetails")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://EllaVio.com/TaskSystem/AddTaskService/AddTask", RequestNamespace="http://EllaVio.com/TaskSystem/AddTaskService", ResponseNamespace="http://EllaVio.com/TaskSystem/AddTaskService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public AddTaskResponse AddTask(AddTaskRequest TaskDetails) {
            object[] results = this.Invoke("AddTask", new object[] {
                        TaskDetails});
            // Invoke puts the return value first in the array, read from the TaskDetails reply
            // element. A SOAP fault throws an exception instead of reaching this cast.
            return ((AddTaskResponse)(results[0]));
        }
        
        /// <summary>
        /// BeginInvoke reuses the attributes of the synchronous AddTask through the same name
        /// string. The IAsyncResult it returns is the handle that EndAddTask needs.
        /// </summary>
        public System.IAsyncResult BeginAddTask(AddTaskRequest TaskDetails, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("AddTask", new object[] {
                        TaskDetails}, callback, asyncState);
        }
        
        public AddTaskResponse EndAddTask(System.IAsyncResult asyncResult) {
            // EndInvoke waits for the call to finish and throws any transport or SOAP error here,
            // not in BeginAddTask.
            object[] results = this.EndInvoke(asyncResult);
            return ((AddTaskResponse)(results[0]));
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="AddTaskServiceSoap", Namespace="http://EllaVio.com/TaskSystem/AddTaskService")]
    public class AddTaskService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        public AddTaskService() {
            this.Url = "http://ellavio-dev:10005/AddTaskService.asmx";
        }

        [return: System.Xml.Serialization.XmlElementAttribute("TaskDetails")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://EllaVio.com/TaskSystem/AddTaskService/AddTask", RequestNamespace="http://EllaVio.com/TaskSystem/AddTaskService", ResponseNamespace="http://EllaVio.com/TaskSystem/AddTaskService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public AddTaskResponse AddTask(AddTaskRequest TaskDetails) {
            object[] results = this.Invoke("AddTask", new object[] {
                        TaskDetails});
            return ((AddTaskResponse)(results[0]));
        }
        
        public System.IAsyncResult BeginAddTask(AddTaskRequest TaskDetails, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("AddTask", new object[] {
                        TaskDetails}, callback, asyncState);
        }
        
        public AddTaskResponse EndAddTask(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((AddTaskResponse)(results[0]));
        }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/TaskSystem/AddTaskService")]
    public class AddTaskRequest {
        
        public AddTaskRequestEmployee Employee;
        
        public AddTaskRequestTask Task;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/TaskSystem/AddTaskService")]
    public class AddTaskRequestEmployee {
        
        /// <summary>
        /// This is a plain int and is always written, so an unset Id is sent as 0.
        /// </summary>
        public int Id;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/TaskSystem/AddTaskService")]
    public class AddTaskResponseTask {
        
        public int Id;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/TaskSystem/AddTaskService")]
    public class AddTaskResponse {
        
        public AddTaskResponseTask Task;
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/TaskSystem/AddTaskService")]
    public class AddTaskRequestTask {
        
        public string Subject;
        
        /// <summary>
        /// DataType date writes only the calendar day, so any time of day held in DueDate is not
        /// sent.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime DueDate;
        
        /// <summary>
        /// XmlSerializer does not write this flag. It writes DueDate only while the flag is true,
        /// and the flag starts false, so set it together with DueDate.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DueDateSpecified;
        
        /// <summary>
        /// Enum fields are written by member name. Left unset, Type goes out as Personal and Status
        /// as NotStarted, the first member of each enum.
        /// </summary>
        public AddTaskRequestTaskType Type;
        
        public AddTaskRequestTaskStatus Status;
        
        public string Description;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/TaskSystem/AddTaskService")]
    public enum AddTaskRequestTaskType {
        
        Personal,
        
        Review,
        
        ExpenseReport,
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/TaskSystem/AddTaskService")]
    public enum AddTaskRequestTaskStatus {
        
        NotStarted,
        
        InProgress,
        
        Completed,
    }
}

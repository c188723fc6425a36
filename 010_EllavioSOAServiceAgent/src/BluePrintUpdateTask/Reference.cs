/*
 * Client for updating a task through the WSE client protocol. UpdateTask sends an
 * UpdateTaskRequest pairing the employee's Id with the task's Id, subject, description, status and
 * optional due and completed dates. It returns an UpdateTaskResponse holding the task's Id. These
 * types set no Form, so their elements are qualified with the TaskSystem namespace.
 */
namespace Ellavio.SOA.ServiceAgent.BluePrintUpdateTask {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    using System.Web.Services.Description;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="UpdateTaskServiceSoap", Namespace="http://EllaVio.com/TaskSystem/UpdateTaskService")]
    public class UpdateTaskServiceWse : Microsoft.Web.Services2.WebServicesClientProtocol {
        public UpdateTaskServiceWse() {
            this.Url = "http://ellavio-dev:10005/UpdateTaskService.asmx";
        }

        /// <summary>
        /// The reply element is named TaskDetails, the same as the request parameter's element.
        /// </summary>
        [return: System.Xml.Serialization.XmlElementAttribute("TaskDetails")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://EllaVio.com/TaskSystem/UpdateTaskService/UpdateTask", RequestNamespace="http://EllaVio.com/TaskSystem/UpdateTaskService", ResponseNamespace="http://EllaVio.com/TaskSystem/UpdateTaskService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public UpdateTaskResponse UpdateTask(UpdateTaskRequest TaskDetails) {
            object[] results = this.Invoke("UpdateTask", new object[] {
                        TaskDetails});
            return ((UpdateTaskResponse)(results[0]));
        }
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/TaskSystem/UpdateTaskService")]
    public class UpdateTaskRequest {
        
        public UpdateTaskRequestEmployee Employee;
        
        public UpdateTaskRequestTask Task;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/TaskSystem/UpdateTaskService")]
    public class UpdateTaskRequestEmployee {
        
        public int Id;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/TaskSystem/UpdateTaskService")]
    public class UpdateTaskRequestTask {
        
        /// <summary>
        /// Id is an int without a Specified flag, so 0 is sent when it is not set. Null strings
        /// among the next fields are left out.
        /// </summary>
        public int Id;
        
        public string Subject;
        
        public string Description;
        
        public string Status;
        
        /// <summary>
        /// DataType date writes only the calendar date as xs:date; the time of day in DueDate is
        /// not sent.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime DueDate;
        
        /// <summary>
        /// DueDate goes out only when DueDateSpecified is true; CompletedDate follows the same rule
        /// with CompletedDateSpecified.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DueDateSpecified;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
        public System.DateTime CompletedDate;
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CompletedDateSpecified;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/TaskSystem/UpdateTaskService")]
    public class UpdateTaskResponse {
        
        public UpdateTaskResponseTask Task;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/TaskSystem/UpdateTaskService")]
    public class UpdateTaskResponseTask {
        
        /// <summary>
        /// The Id the service returns, or 0 if the reply has no Id element.
        /// </summary>
        public int Id;
    }
}

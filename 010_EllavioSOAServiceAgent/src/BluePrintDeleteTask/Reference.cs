/*
 * Asks a remote SOAP operation to delete one task, identified by an employee id and a task id, and
 * gets no data back. Two client classes with the same binding, one built on
 * Microsoft.Web.Services2 and one on SoapHttpClientProtocol, each offer a blocking DeleteTask and
 * a Begin/End pair. DeleteTaskRequest is written as literal XML inside a wrapper element named
 * after the operation.
 */
namespace Ellavio.SOA.ServiceAgent.BluePrintDeleteTask {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    using System.Web.Services.Description;
    
    
    /// <summary>
    /// This class differs from DeleteTaskService only in its base class, which runs the
    /// Microsoft.Web.Services2 pipeline on the messages.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="DeleteTaskServiceSoap", Namespace="http://EllaVio.com/TaskSystem/DeleteTaskService")]
    public class DeleteTaskServiceWse : Microsoft.Web.Services2.WebServicesClientProtocol {
        public DeleteTaskServiceWse() {
            this.Url = "http://ellavio-dev:10005/DeleteTaskService.asmx";
        }

        /// <summary>
        /// The operation returns nothing, so Invoke's result array is dropped. A normal return
        /// means the server replied without a fault, and a fault raises an exception. The parameter
        /// name TaskDetails is the request element name, and the string passed to Invoke must match
        /// this method's name.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://EllaVio.com/TaskSystem/DeleteTaskService/DeleteTask", RequestNamespace="http://EllaVio.com/TaskSystem/DeleteTaskService", ResponseNamespace="http://EllaVio.com/TaskSystem/DeleteTaskService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void DeleteTask(DeleteTaskRequest TaskDetails) {
            this.Invoke("DeleteTask", new object[] {
                        TaskDetails});
        }
        
        public System.IAsyncResult BeginDeleteTask(DeleteTaskRequest TaskDetails, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("DeleteTask", new object[] {
                        TaskDetails}, callback, asyncState);
        }
        
        /// <summary>
        /// EndInvoke waits for the reply and throws any error, so it still has to be called even
        /// though nothing is returned.
        /// </summary>
        public void EndDeleteTask(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="DeleteTaskServiceSoap", Namespace="http://EllaVio.com/TaskSystem/DeleteTaskService")]
    public class DeleteTaskService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        public DeleteTaskService() {
            // Every call reads Url, so assigning it after construction sends deletes to another
            // endpoint.
            this.Url = "http://ellavio-dev:10005/DeleteTaskService.asmx";
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://EllaVio.com/TaskSystem/DeleteTaskService/DeleteTask", RequestNamespace="http://EllaVio.com/TaskSystem/DeleteTaskService", ResponseNamespace="http://EllaVio.com/TaskSystem/DeleteTaskService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void DeleteTask(DeleteTaskRequest TaskDetails) {
            this.Invoke("DeleteTask", new object[] {
                        TaskDetails});
        }
        
        public System.IAsyncResult BeginDeleteTask(DeleteTaskRequest TaskDetails, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("DeleteTask", new object[] {
                        TaskDetails}, callback, asyncState);
        }
        
        public void EndDeleteTask(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/TaskSystem/DeleteTaskService")]
    public class DeleteTaskRequest {
        
        public DeleteTaskRequestEmployee Employee;
        
        public DeleteTaskRequestTask Task;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/TaskSystem/DeleteTaskService")]
    public class DeleteTaskRequestEmployee {
        
        /// <summary>
        /// Both ids are plain ints and are always sent, so an unset id goes out as 0.
        /// </summary>
        public int Id;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://EllaVio.com/TaskSystem/DeleteTaskService")]
    public class DeleteTaskRequestTask {
        
        public int Id;
    }
}

// Stands in for the task system's web services: GetTasks, GetTask, AddTask, UpdateTask, DeleteTask,
// each for the employee the request names; tasks live in the Tasks section while the server runs.
using System;
using System.Linq;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Linq;
using System.Xml.Serialization;
using Ellavio.SOA.ServiceAgent.BluePrintAddTask;
using Ellavio.SOA.ServiceAgent.BluePrintDeleteTask;
using Ellavio.SOA.ServiceAgent.BluePrintGetTask;
using Ellavio.SOA.ServiceAgent.BluePrintGetTasks;
using Ellavio.SOA.ServiceAgent.BluePrintUpdateTask;

namespace BluePrintServer
{
    static class Tasks
    {
        /// <summary>The employee's task of that id; a fault when the employee has none.</summary>
        public static XElement Find(int employee, int id)
        {
            XElement task = Data.Find("Tasks", id);
            if (task == null || (int)task.Attribute("EmployeeID") != employee)
                throw new SoapException("Employee " + employee + " has no task " + id + ".", SoapException.ClientFaultCode);
            return task;
        }

        public static void SetDate(XElement task, string name, DateTime date, bool specified)
        {
            task.SetAttributeValue(name, specified ? date.ToString("yyyy-MM-dd") : null);
        }
    }

    [WebService(Namespace = "http://EllaVio.com/TaskSystem/GetTasksService")]
    [WebServiceBinding(Name = "GetTasksServiceSoap", Namespace = "http://EllaVio.com/TaskSystem/GetTasksService")]
    public class GetTasksService : WebService
    {
        /// <summary>The employee's tasks in the statuses asked for (all when none are named).</summary>
        [WebMethod]
        [SoapDocumentMethod("http://EllaVio.com/TaskSystem/GetTasksService/GetTasks", RequestNamespace = "http://EllaVio.com/TaskSystem/GetTasksService", ResponseNamespace = "http://EllaVio.com/TaskSystem/GetTasksService", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("TaskDetails", Namespace = "http://EllaVio.com/TaskSystem/GetTasksService/Response")]
        public GetTasksResponse GetTasks(GetTasksRequest TaskDetails)
        {
            string[] statuses = TaskDetails.Employee.Status ?? new string[0];
            lock (Data.Root)
                return new GetTasksResponse
                {
                    Tasks = Data.All("Tasks").Where(t => (int)t.Attribute("EmployeeID") == TaskDetails.Employee.Id && (statuses.Length == 0 || statuses.Contains((string)t.Attribute("Status"))))
                        .Select(t => { GetTasksResponseTask task = Data.Read<GetTasksResponseTask>(t); task.Id = (int)t.Attribute("ID"); task.DueDateSpecified = t.Attribute("DueDate") != null; return task; }).ToArray()
                };
        }
    }

    [WebService(Namespace = "http://EllaVio.com/TaskSystem/GetTaskService")]
    [WebServiceBinding(Name = "GetTaskServiceSoap", Namespace = "http://EllaVio.com/TaskSystem/GetTaskService")]
    public class GetTaskService : WebService
    {
        [WebMethod]
        [SoapDocumentMethod("http://EllaVio.com/TaskSystem/GetTaskService/GetTask", RequestNamespace = "http://EllaVio.com/TaskSystem/GetTaskService", ResponseNamespace = "http://EllaVio.com/TaskSystem/GetTaskService", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Bare)]
        [return: XmlElement("TaskDetails", Namespace = "http://EllaVio.com/TaskSystem/GetTaskService/Response")]
        public GetTaskResponse GetTask(GetTaskRequest TaskDetails)
        {
            lock (Data.Root)
            {
                XElement t = Tasks.Find(TaskDetails.Employee.Id, TaskDetails.Task.Id);
                GetTaskResponseTask task = Data.Read<GetTaskResponseTask>(t);
                task.Id = TaskDetails.Task.Id;
                task.DueDateSpecified = t.Attribute("DueDate") != null;
                task.CompletedDateSpecified = t.Attribute("CompletedDate") != null;
                return new GetTaskResponse { Task = task };
            }
        }
    }

    [WebService(Namespace = "http://EllaVio.com/TaskSystem/AddTaskService")]
    [WebServiceBinding(Name = "AddTaskServiceSoap", Namespace = "http://EllaVio.com/TaskSystem/AddTaskService")]
    public class AddTaskService : WebService
    {
        /// <summary>Keeps a new task for the employee under the next free id.</summary>
        [WebMethod]
        [SoapDocumentMethod("http://EllaVio.com/TaskSystem/AddTaskService/AddTask", RequestNamespace = "http://EllaVio.com/TaskSystem/AddTaskService", ResponseNamespace = "http://EllaVio.com/TaskSystem/AddTaskService", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("TaskDetails")]
        public AddTaskResponse AddTask(AddTaskRequest TaskDetails)
        {
            AddTaskRequestTask t = TaskDetails.Task;
            lock (Data.Root)
            {
                int id = Data.All("Tasks").Select(e => (int)e.Attribute("ID")).DefaultIfEmpty().Max() + 1;
                XElement task = new XElement("Task", new XAttribute("ID", id), new XAttribute("EmployeeID", TaskDetails.Employee.Id),
                    new XAttribute("Subject", t.Subject ?? ""), new XAttribute("Type", t.Type), new XAttribute("Status", t.Status));
                task.SetAttributeValue("Description", t.Description);
                Tasks.SetDate(task, "DueDate", t.DueDate, t.DueDateSpecified);
                Data.Root.Element("Tasks").Add(task);
                return new AddTaskResponse { Task = new AddTaskResponseTask { Id = id } };
            }
        }
    }

    [WebService(Namespace = "http://EllaVio.com/TaskSystem/UpdateTaskService")]
    [WebServiceBinding(Name = "UpdateTaskServiceSoap", Namespace = "http://EllaVio.com/TaskSystem/UpdateTaskService")]
    public class UpdateTaskService : WebService
    {
        /// <summary>The sent fields replace the task's (its type stays); a field not sent is cleared.</summary>
        [WebMethod]
        [SoapDocumentMethod("http://EllaVio.com/TaskSystem/UpdateTaskService/UpdateTask", RequestNamespace = "http://EllaVio.com/TaskSystem/UpdateTaskService", ResponseNamespace = "http://EllaVio.com/TaskSystem/UpdateTaskService", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("TaskDetails")]
        public UpdateTaskResponse UpdateTask(UpdateTaskRequest TaskDetails)
        {
            UpdateTaskRequestTask t = TaskDetails.Task;
            lock (Data.Root)
            {
                XElement task = Tasks.Find(TaskDetails.Employee.Id, t.Id);
                task.SetAttributeValue("Subject", t.Subject ?? "");
                task.SetAttributeValue("Description", t.Description);
                task.SetAttributeValue("Status", t.Status);
                Tasks.SetDate(task, "DueDate", t.DueDate, t.DueDateSpecified);
                Tasks.SetDate(task, "CompletedDate", t.CompletedDate, t.CompletedDateSpecified);
                return new UpdateTaskResponse { Task = new UpdateTaskResponseTask { Id = t.Id } };
            }
        }
    }

    [WebService(Namespace = "http://EllaVio.com/TaskSystem/DeleteTaskService")]
    [WebServiceBinding(Name = "DeleteTaskServiceSoap", Namespace = "http://EllaVio.com/TaskSystem/DeleteTaskService")]
    public class DeleteTaskService : WebService
    {
        [WebMethod]
        [SoapDocumentMethod("http://EllaVio.com/TaskSystem/DeleteTaskService/DeleteTask", RequestNamespace = "http://EllaVio.com/TaskSystem/DeleteTaskService", ResponseNamespace = "http://EllaVio.com/TaskSystem/DeleteTaskService", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void DeleteTask(DeleteTaskRequest TaskDetails)
        {
            lock (Data.Root)
                Tasks.Find(TaskDetails.Employee.Id, TaskDetails.Task.Id).Remove();
        }
    }
}

<%@ WebService Class="BluePrintServer.AddTaskService, BluePrintServer" %>

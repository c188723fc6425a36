<%@ WebService Class="BluePrintServer.GetTaskService, BluePrintServer" %>

<%@ WebService Class="BluePrintServer.GetTasksService, BluePrintServer" %>

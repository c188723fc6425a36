<%@ WebService Class="BluePrintServer.UpdateTaskService, BluePrintServer" %>

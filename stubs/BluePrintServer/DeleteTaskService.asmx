<%@ WebService Class="BluePrintServer.DeleteTaskService, BluePrintServer" %>

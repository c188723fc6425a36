<%@ WebService Class="BluePrintServer.FindEmployeeService, BluePrintServer" %>

<%@ WebService Class="BluePrintServer.ReportsService, BluePrintServer" %>

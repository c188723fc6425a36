<%@ WebService Class="BluePrintServer.SaveReportService, BluePrintServer" %>

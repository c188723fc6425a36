<%@ WebService Class="BluePrintServer.AuthorizeReportService, BluePrintServer" %>

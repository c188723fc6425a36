<%@ WebService Class="BluePrintServer.ExpenseReportService, BluePrintServer" %>

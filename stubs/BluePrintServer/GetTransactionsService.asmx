<%@ WebService Class="BluePrintServer.GetTransactionsService, BluePrintServer" %>

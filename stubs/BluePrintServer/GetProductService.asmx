<%@ WebService Class="BluePrintServer.GetProductService, BluePrintServer" %>

<%@ WebService Class="BluePrintServer.GetProductsService, BluePrintServer" %>

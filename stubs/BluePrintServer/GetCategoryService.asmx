<%@ WebService Class="BluePrintServer.GetCategoryService, BluePrintServer" %>

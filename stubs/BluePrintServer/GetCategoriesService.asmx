<%@ WebService Class="BluePrintServer.GetCategoriesService, BluePrintServer" %>

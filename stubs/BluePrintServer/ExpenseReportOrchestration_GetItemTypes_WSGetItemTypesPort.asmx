<%@ WebService Class="BluePrintServer.ItemTypesService, BluePrintServer" %>

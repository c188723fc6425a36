<%@ WebService Class="BluePrintServer.GetPossibleSystemsService, BluePrintServer" %>

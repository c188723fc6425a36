<%@ WebService Class="BluePrintServer.GetPossibleRolesService, BluePrintServer" %>

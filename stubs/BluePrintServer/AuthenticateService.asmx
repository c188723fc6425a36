<%@ WebService Class="BluePrintServer.AuthenticateService, BluePrintServer" %>

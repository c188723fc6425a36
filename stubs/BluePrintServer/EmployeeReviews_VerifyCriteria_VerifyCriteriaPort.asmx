<%@ WebService Class="BluePrintServer.VerifyCriteriaService, BluePrintServer" %>

<%@ WebService Class="BluePrintServer.ProcessReviewService, BluePrintServer" %>

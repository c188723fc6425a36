<%@ WebService Class="BluePrintServer.GetReviewService, BluePrintServer" %>

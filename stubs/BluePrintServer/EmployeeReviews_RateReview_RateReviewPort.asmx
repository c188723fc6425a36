<%@ WebService Class="BluePrintServer.RateReviewService, BluePrintServer" %>

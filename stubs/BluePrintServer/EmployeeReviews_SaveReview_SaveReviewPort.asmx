<%@ WebService Class="BluePrintServer.SaveReviewService, BluePrintServer" %>

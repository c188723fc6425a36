<%@ WebService Class="BluePrintServer.SubmitReviewService, BluePrintServer" %>

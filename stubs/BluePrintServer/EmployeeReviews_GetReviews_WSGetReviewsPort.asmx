<%@ WebService Class="BluePrintServer.GetReviewsService, BluePrintServer" %>

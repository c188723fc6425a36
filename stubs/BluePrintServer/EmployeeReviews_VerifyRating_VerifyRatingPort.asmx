<%@ WebService Class="BluePrintServer.VerifyRatingService, BluePrintServer" %>

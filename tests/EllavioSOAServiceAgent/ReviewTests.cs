/*
 * Takes reviews through their workflow with the shared agent, switching users as each step needs.
 * As closes any session, logs in, clears the user cache and returns a fresh GetReviews. Form
 * builds the review dataset that each save, submit, rating and rating verification sends. Review
 * runs the first n steps in order on a new review and leaves the agent logged in as the last
 * step's user. Row and Roles pick one review out of a list, so tests can check status, visibility
 * and disputes per user.
 */
using System;
using System.Linq;
using Ellavio.Common;
using Ellavio.Tests;
using Xunit;

namespace Ellavio.SOA.ServiceAgent.Tests
{
    /// <summary>
    /// The employee review workflow through the remote object, each step by the user whose role it
    /// needs: dokafor manages praman, lsmith and msantos are HR.
    /// </summary>
    [Collection("ServiceAgent")]
    public class ReviewTests : IClassFixture<BluePrintServerFixture>, IDisposable
    {
        readonly EllavioRemoteObject agent = EllavioRemoteObject.Instance;

        public ReviewTests(BluePrintServerFixture server)
        {
            agent.ConfigSettings = AgentFixture.PointAt(new Uri(server.BaseUrl).Port);
        }

        public void Dispose()
        {
            if (agent.IsOnline)
                agent.Logoff("test");
        }

        /// <summary>Logs the user in and reads their reviews, as the Today page does before a step.</summary>
        ReviewInfo As(string user, string password)
        {
            if (agent.IsOnline)
                agent.Logoff("test");
            agent.Login("test", user, password);
            agent.ClearUserCache("test");
            return agent.GetReviews("test");
        }

        /// <summary>A review (Priya Raman's by default) as the manager's form holds it, ratings and comments filled in.</summary>
        internal static ReviewInfo Form(int id, int employeeId = 3, string firstName = "Priya", string lastName = "Raman")
        {
            ReviewInfo info = new ReviewInfo();
            ReviewInfo.ReviewRow review = info.Review.AddReviewRow(id, 0, "", true, new DateTime(2024, 1, 15), DateTime.MinValue,
                "Thanks", "A strong year", 0m, info.ReviewList.AddReviewListRow());
            info.Employee.AddEmployeeRow(employeeId, firstName, lastName, review);
            ReviewInfo.ItemListRow items = info.ItemList.AddItemListRow(review);
            info.ReviewItem.AddReviewItemRow(1, "Sales", "Close 12 deals", 4, 60, true, "Closed 14", "Agreed", items);
            info.ReviewItem.AddReviewItemRow(2, "Training", "Two courses", 3, 40, false, "One course", "Second in March", items);
            return info;
        }

        /// <summary>A new review of praman by dokafor, taken through the first steps of its workflow.</summary>
        int Review(int steps)
        {
            As("dokafor", "daniel-02");
            // The saved id is made current, so the submit below sends a Form carrying the same
            // review's id.
            int id = agent.SaveReview("test", Form(agent.GetCurrentReviewId("test")));
            agent.SetCurrentReviewId("test", id);
            // Each step runs only when steps exceeds its position, so Review(n) leaves a review n
            // steps in, matching the theory rows' statuses.
            if (steps > 1)
                agent.SubmitReview("test", Form(agent.GetCurrentReviewId("test")));
            // The employee confirms the criteria before HR agrees them, in the order the theory's
            // statuses follow.
            if (steps > 2) { As("praman", "priya-03"); agent.EmployeeVerifyReviewCriteria("test", id, true, null); }
            if (steps > 3) { As("lsmith", "laura-06"); agent.HRVerifyReviewCriteria("test", id, true, null); }
            if (steps > 4) { As("dokafor", "daniel-02"); agent.RateReview("test", Form(id)); }
            if (steps > 5) { As("praman", "priya-03"); agent.EmployeeVerifyReviewRating("test", Form(id), true, null); }
            if (steps > 6) { As("msantos", "miguel-07"); agent.SubmitReviewForProcessing("test", id, 2500m, 1000m); }
            return id;
        }

        /// <summary>
        /// Single throws when the list lacks the review, so each call also asserts that the user
        /// can see it.
        /// </summary>
        static ReviewInfo.ReviewRow Row(ReviewInfo info, int id) { return info.Review.Cast<ReviewInfo.ReviewRow>().Single(r => r.ReviewId == id); }

        static EmployeeRole[] Roles(ReviewInfo info, int id)
        {
            // Empty when the user's list holds no row for the review.
            return info.Review.Cast<ReviewInfo.ReviewRow>().Where(r => r.ReviewId == id).SelectMany(r => r.GetRoleRows()).Select(r => (EmployeeRole)r.RoleId).ToArray();
        }

        [Theory]
        [InlineData(1, ReviewStatus.Saved)]
        [InlineData(2, ReviewStatus.ConfirmCriteria)]
        [InlineData(3, ReviewStatus.CriteriaConfirmed)]
        [InlineData(4, ReviewStatus.CriteriaAgreed)]
        [InlineData(5, ReviewStatus.Rated)]
        [InlineData(6, ReviewStatus.RatingsConfirmed)]
        [InlineData(7, ReviewStatus.Processing)]
        public void EachStepLeavesTheStatusTheServerReports(int steps, ReviewStatus status)
        {
            int id = Review(steps);

            // Reads first from the cache of the last step's user, then from the server after
            // clearing that cache; both must show the same status.
            Assert.Equal(status, (ReviewStatus)Row(agent.GetReviews("test"), id).Status);
            agent.ClearUserCache("test");
            Assert.Equal(status, (ReviewStatus)Row(agent.GetReviews("test"), id).Status);
        }

        [Fact]
        public void AManagersFirstReviewShowsInTheirListAtOnce()
        {
            // This manager starts with no reviews. The review saved next, for employee 2, shows in
            // the list without a re-login or a cache clear.
            Assert.Empty(As("gwhitfield", "grace-01").Review);

            int id = agent.SaveReview("test", Form(agent.GetCurrentReviewId("test"), 2, "Daniel", "Okafor"));

            Assert.Equal(ReviewStatus.Saved, (ReviewStatus)Row(agent.GetReviews("test"), id).Status);
        }

        [Fact]
        public void GetReviewsShowsEachUserTheReviewsOfTheirRoles()
        {
            int id = Review(5);

            Assert.Equal(new[] { EmployeeRole.Employee }, Roles(As("praman", "priya-03"), id));
            Assert.Equal(new[] { EmployeeRole.Manager }, Roles(As("dokafor", "daniel-02"), id));
            Assert.Equal(new[] { EmployeeRole.HR }, Roles(As("lsmith", "laura-06"), id));
            // A user in none of the review's roles sees no role rows for it.
            Assert.Empty(Roles(As("tbecker", "tom-04"), id));
            ReviewInfo.ReviewRow review = Row(As("msantos", "miguel-07"), id);
            Assert.Equal("Raman", review.GetEmployeeRows()[0].LastName);
            Assert.Equal(new[] { 4, 3 }, review.GetItemListRows()[0].GetReviewItemRows().Select(i => i.Rating));
            // From Form's two items: (4 × 60 + 3 × 40) / 100 = 2.4 + 1.2 = 3.6.
            Assert.Equal(3.6m, review.OverallRating);
        }

        [Fact]
        public void DisputesReachTheServerWithTheirReasons()
        {
            // One review awaits the employee's criteria confirmation and the other awaits the
            // rating confirmation, so the employee can dispute both.
            int criteria = Review(2), ratings = Review(5);
            As("praman", "priya-03");

            agent.EmployeeVerifyReviewCriteria("test", criteria, false, "Two courses need a budget");
            agent.EmployeeVerifyReviewRating("test", Form(ratings), false, "The second course was cancelled");

            // HR's fresh list shows each dispute's status and keeps the employee's reason in
            // EmployeeComments.
            ReviewInfo hr = As("lsmith", "laura-06");
            Assert.Equal(ReviewStatus.CriteriaDisputed, (ReviewStatus)Row(hr, criteria).Status);
            Assert.Equal("Two courses need a budget", Row(hr, criteria).EmployeeComments);
            Assert.Equal(ReviewStatus.RatingsDisputed, (ReviewStatus)Row(hr, ratings).Status);
            Assert.Equal("The second course was cancelled", Row(hr, ratings).EmployeeComments);
        }

        [Fact]
        public void StepsByUsersWithoutTheRoleFail()
        {
            int id = Review(3);
            As("praman", "priya-03");

            foreach (Action step in new Action[] {
                () => agent.HRVerifyReviewCriteria("test", id, true, null),
                () => agent.RateReview("test", Form(id)),
                () => agent.SubmitReviewForProcessing("test", id, 2500m, 1000m) })
                Assert.Equal(ServiceAgentExceptionType.NotAuthenticated,
                    ((ServiceAgentException)Assert.Throws<ServiceAgentException>(step).InnerException).ExceptionType);

            agent.ClearUserCache("test");
            // The review is still CriteriaConfirmed on the server after the three refused steps.
            Assert.Equal(ReviewStatus.CriteriaConfirmed, (ReviewStatus)Row(agent.GetReviews("test"), id).Status);
        }
    }
}

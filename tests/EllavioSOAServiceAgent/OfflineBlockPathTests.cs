/*
 * Checks RequestInfoPool's numbering: Lease hands out the next request number along with the
 * caller's user id, and Return sets the record's number to -1 and marks it finished.
 */
using Xunit;

namespace Ellavio.SOA.ServiceAgent.Tests
{
    [Collection("ServiceAgent")]
    public class OfflineBlockPathTests
    {
        [Fact]
        public void RequestInfoPoolGivesEachLeaseANewNumberAndMarksReturnedRecords()
        {
            RequestInfoPool pool = new RequestInfoPool();

            RequestInfo first = pool.Lease(7);
            RequestInfo second = pool.Lease(7);
            Assert.Equal(new[] { 10, 11 }, new[] { first.RequestNumber, second.RequestNumber });
            Assert.Equal(7, first.CallingUserId);

            pool.Return(first);
            Assert.Equal(-1, first.RequestNumber);
            Assert.True(first.Finished);

            RequestInfo third = pool.Lease(8);
            // The third lease gets 12, not the returned 10, so returned numbers aren't handed out
            // again.
            Assert.Equal(12, third.RequestNumber);
            Assert.False(third.Finished);
        }
    }
}

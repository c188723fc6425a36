using System;
using System.Diagnostics;
using System.Globalization;

using Microsoft.ApplicationBlocks.SmartClient.Offline;
using Ellavio.SOA.ServiceAgent;
using Ellavio.Common;
using Ellavio.SOA.ServiceAgentSchemas;

namespace Ellavio.SOA.ServiceAgent
{
	/// <summary>
	/// Service agent for employee reviews.
	/// </summary>
	public class ReviewServiceAgent : EllavioServiceAgent
	{
		private const string CacheKey = "EmployeeReviews";
		private int nextReviewId;
        /// <summary>
        /// Constructs a fully initialized ReviewServiceAgent using default values
        /// </summary>
		public ReviewServiceAgent() : base("Ellavio.SOA.ServiceAgent.ReviewOnlineProxy") 
        {
            // Locally created reviews get negative ids starting at -100 and counting down, so they
            // cannot clash with ids issued by the server until the queued request is sent and a
            // real id comes back.
            nextReviewId = -100;
        }

        /// <summary>
        /// Constructs a MessageEventArgs from the RequestInfo object
        /// </summary>
        /// <param name="requestInfo"></param>
        /// <returns></returns>
        protected override MessageEventArgs FormatMessage(RequestInfo requestInfo)
        {
            MessageEventArgs e = null;

            try
            {
                MessageType messageType = new MessageType();
                // Any failure reason turns the message into an error, whatever the action.
                if(requestInfo.FailureReason != null)
                    messageType = MessageType.Error;

                // Assumes every request carries a ReviewInfo with at least one review row as its
                // first argument; any other shape throws, is swallowed below, and the method
                // returns null.
                ReviewInfo reviewInfo = (ReviewInfo)requestInfo.Arguments[0];
                int reviewId = reviewInfo.Review[0].ReviewId;

                int newId = 0;
                // Only an Add carries a new id to report; every other action reports 0.
                if(requestInfo.Action == RequestAction.Add)
                    newId = (int)requestInfo.NewId;

                RequestAction action = requestInfo.Action;
                RequestCategory category = RequestCategory.EmployeeReview; 

                e = new MessageEventArgs(reviewId.ToString(CultureInfo.CurrentCulture.NumberFormat), 
                    newId.ToString(CultureInfo.CurrentCulture.NumberFormat), 
                    category, action, -1, 
                    requestInfo.FailureReason, 
                    messageType, requestInfo.CallerId);
                
            }
            catch
            {
                // can't do anything about it
            }

            return e;
        }

		/// <summary>
		/// Clears any review info data from the cache
		/// </summary>
		public override void ClearCache(string callerName)
		{
			try 
			{
				// Remove throws when the key is not in the cache, which is treated as an already
				// empty cache.
				offlineBlockBuilderInstance.ReferenceDataCache.Remove(CacheKey);
			} 
			catch (Exception ex) 
			{
                string message = ex.Message;
				// cache is empty
			}
		}

        /// <summary>
        /// RefreshCache will update the offline reference data when all of the
        /// reviews are retrieved from the server
        /// </summary>
        /// <param name="requestInfo">The requestInfo object containing the request
        /// and response data.</param>
        protected override void RefreshCache(RequestInfo requestInfo)
        {
            ReviewInfo reviewInfo = (ReviewInfo)requestInfo.Results;

            if(reviewInfo != null)
            {
                // hook up the proxy
                OnlineProxyContext proxyContext = new OnlineProxyContext(
                    requestInfo.OnlineProxyAssemblyName, 
                    requestInfo.OnlineProxyClassName, 
                    requestInfo.OnlineProxyMethodName);

                ReferenceDataDefinition cacheDef = new ReferenceDataDefinition(requestInfo.CacheKey,
                    SystemConfigurationInfo.Instance.GetRefreshExpiration(DefaultSystemIndentifiers.ReviewSystem),
                    proxyContext, requestInfo);

                try
                {
                    // The old entry is removed before the store so the cache key holds only the
                    // newly fetched set.
                    ClearCache(requestInfo.CallerId);
                    offlineBlockBuilderInstance.ReferenceDataCache.Store(cacheDef, reviewInfo);
                }
                catch (Exception e2)
                {
                    // A failed store is only traced; the next GetReviews then finds no cache and
                    // asks the server again.
                    Trace.WriteLine("Error putting new reviews into the cache: " + e2.Message);
                }
            }
        }

        /// <summary>
        /// UpdateCacheEntry will update the RequestInfo object into the cache.
        /// </summary>
        /// <param name="requestInfo">A RequestInfo object.</param>
        protected override void UpdateCacheEntry(RequestInfo requestInfo, bool replacing)
        {
            try
            {
                ReviewInfo reviewInfo = (ReviewInfo)requestInfo.Arguments[0];
                // The old copy of this review is taken out of the cached set first, so putting the
                // changed copy back leaves one row per review id and not a duplicate.
                ReviewInfo cachedReviewInfo = RetrieveReviewInfoFromCacheWithReviewRemoved(reviewInfo.Review[0].ReviewId);
                // The id is set only after the lookup, because the lookup has to match the id the
                // review had in the cache.
                reviewInfo.Review[0].ReviewId = (int)requestInfo.NewId;
                if(cachedReviewInfo != null)
                {
                    try
                    {
                        // The add fails on a review without a role row, after its other rows
                        // are in; the failure is ignored.
                        AddReviewToReviewInfo(cachedReviewInfo, reviewInfo);
                    }
                    catch (Exception e)
                    {
                        string messages = e.Message;
                        // this should only happend if there are no reviews in the cache
                    }
                }
                else
                {
                    // With no cache at all, the changed review alone becomes the new cached set.
                    cachedReviewInfo = reviewInfo;
                }

                // store the updated review table in the cache
                RequestInfo newRequestInfo = new RequestInfo();
                // The stored definition is a List request for GetReviews, so a later refresh of
                // the cache key reloads every review from the server.
                SetRequestInfo(newRequestInfo, true, RequestAction.List, null, "GetReviews", CacheKey, "Cache");
                OnlineProxyContext proxyContext = new OnlineProxyContext(
                    newRequestInfo.OnlineProxyAssemblyName, 
                    newRequestInfo.OnlineProxyClassName, 
                    newRequestInfo.OnlineProxyMethodName);

                ReferenceDataDefinition referenceDataDefinition = new ReferenceDataDefinition(newRequestInfo.CacheKey, 
                    SystemConfigurationInfo.Instance.GetRefreshExpiration(DefaultSystemIndentifiers.ReviewSystem),
                    proxyContext, newRequestInfo);

                // store the cache def for the refresh later.
                offlineBlockBuilderInstance.ReferenceDataCache.Store(referenceDataDefinition, cachedReviewInfo);
            }
            catch
            {
            }
        }

        /// <summary>
        /// AddToCache will add the RequestInfo object into the cache.
        /// </summary>
        /// <param name="requestInfo">A RequestInfo object.</param>
        protected override void AddToCache(RequestInfo requestInfo)
        {
            ReviewInfo reviewInfo = (ReviewInfo)requestInfo.Arguments[0];
            int oldReviewId = reviewInfo.Review[0].ReviewId;
            int newReviewId = (int)requestInfo.NewId;
            // The old id is read first because the cached row still carries it; after the new id
            // is set, the cached row can no longer be found by the review.
            reviewInfo.Review[0].ReviewId = (int)requestInfo.NewId;
            ReviewInfo cachedReviewInfo = RetrieveReviewInfoFromCacheWithReviewRemoved(oldReviewId);
            if(cachedReviewInfo != null)
            {
                try
                {
                    AddReviewToReviewInfo(cachedReviewInfo, reviewInfo);
                }
                catch (Exception e)
                {
                    string messages = e.Message;
                    // this should only happend if there are no reviews in the cache
                }
            }
            else
            {
                cachedReviewInfo = reviewInfo;
            }

            // store the updated review table in the cache
            RequestInfo newRequestInfo = new RequestInfo();
            // Uses the same refresh definition as UpdateCacheEntry so the cache entry keeps one
            // form whichever path wrote it.
            SetRequestInfo(newRequestInfo, true, RequestAction.List, null, "GetReviews", CacheKey, "Cache");
            OnlineProxyContext proxyContext = new OnlineProxyContext(
                newRequestInfo.OnlineProxyAssemblyName, 
                newRequestInfo.OnlineProxyClassName, 
                newRequestInfo.OnlineProxyMethodName);

            ReferenceDataDefinition referenceDataDefinition = new ReferenceDataDefinition(newRequestInfo.CacheKey, 
                SystemConfigurationInfo.Instance.GetRefreshExpiration(DefaultSystemIndentifiers.ReviewSystem), 
                proxyContext, newRequestInfo);

            // store the cache def for the refresh later.
            offlineBlockBuilderInstance.ReferenceDataCache.Store(referenceDataDefinition, cachedReviewInfo);
        }

        /// <summary>
        /// GetReviews will return the typed cached review information
        /// </summary>
        /// <returns>ReviewInfo</returns>
        public ReviewInfo GetReviews(string callerName)
        {
            ReviewInfo cachedReviewInfo = null;
            RequestInfo requestInfo = null;
            try
            {
                requestInfo = GetRequestInfo();
                bool isOnline = loginInstance.IsOnline;

                try
                {
                    lock(cacheLock)
                    {
                        // A failed or empty read is treated the same as no cache.
                        cachedReviewInfo = (ReviewInfo)offlineBlockBuilderInstance.ReferenceDataCache.Retrieve(CacheKey);
                    }
                }
                catch
                {}

                // online and empty cache, refresh the cache
                if(cachedReviewInfo == null)
                {
                    // Offline with no cache, nothing is requested and null is returned.
                    if(isOnline)
                    {
                        SetRequestInfo(requestInfo, isOnline, RequestAction.List, 
                            null, "GetReviews", CacheKey, callerName);
                        // RequestData is expected to fill the cache by way of RefreshCache, so the
                        // result is read from the cache again below and not from this call.
                        RequestData(requestInfo);
                    }
                }

                lock (cacheLock)
                {
                    cachedReviewInfo = (ReviewInfo)offlineBlockBuilderInstance.ReferenceDataCache.Retrieve(CacheKey);		
                    return cachedReviewInfo;
                }
            }
            catch(Exception e)
            {
                throw new ServiceAgentException("GetReviews failed", e, ServiceAgentExceptionType.UndefinedServiceAgentFailure);
            }
            finally
            {
                // The pooled RequestInfo goes back on every path, including when GetRequestInfo
                // itself failed and left it null.
                if (requestInfo != null) ReturnRequestInfo(requestInfo);
            }
        }

        /// <summary>
        /// Method to save a review, this "holds" the review was made.
        /// </summary>
        /// <returns>int - the review id</returns>
        public int SaveReview(string callerName, ReviewInfo reviewInfo) 
        {
            int reviewId = -1;
            RequestInfo requestInfo = null;
            try
            {
                // determine the connection state
                bool isOnline = loginInstance.IsOnline;
                requestInfo = GetRequestInfo();
                requestInfo.ConnectionStateIsOnline = isOnline;

                // An empty Review table sends nothing and returns -1.
                if(reviewInfo.Review.Count > 0)
                {
                    reviewId = reviewInfo.Review[0].ReviewId;
                    // Only the create-new marker id is replaced; an existing review keeps its id,
                    // so saving it again overwrites the same cached entry.
                    if(reviewId == CreateNewIdentifiers.CreateNewEmployeeReviewId)
                    {
                        lock(this)
                            reviewId = nextReviewId--;
                        reviewInfo.Review[0].ReviewId = reviewId;
                    }

                    object[] args = new object[] {reviewInfo};
                    SetRequestInfo(requestInfo, isOnline, RequestAction.Update, args, "SaveReview", CacheKey, callerName);
                    requestInfo.RequestSubAction = (int)ReviewSubAction.SaveReview;

                    // update the status
                    reviewInfo.Review[0].Status = (int)ReviewStatus.Saved;
                    reviewInfo.Review[0].StatusText = ReviewStatus.Saved.ToString();

                    // Offline, the review goes into the local cache before SendData queues the
                    // request, so a following GetReviews already shows it with the Saved status.
                    if(!isOnline)
                    {
                        // AddToCache reads NewId as the id to store, so here it is the temporary
                        // id and not a server id.
                        requestInfo.NewId = reviewId;
                        // add the review to the cache			
                        requestInfo.CallerId = "Cache";
                        AddToCache(requestInfo);
                    }

                    RequestInfo returnRequestInfo = (RequestInfo)SendData(requestInfo);
                    // Only an online call returns a server id; offline the temporary negative id
                    // is returned to the caller.
                    if(isOnline && returnRequestInfo != null)
                    {
                        reviewId = (int)returnRequestInfo.NewId;
                    }
                }
                else
                {
                    Trace.WriteLine("Review Count is 0");
                }
            }
            catch (Exception e)
            {
                throw new ServiceAgentException("SaveReview failed", e, ServiceAgentExceptionType.UndefinedServiceAgentFailure);
            }
            finally
            {
                if (requestInfo != null) ReturnRequestInfo(requestInfo);
            }

            return reviewId;
        }

        /// <summary>
        /// Submits the review criteria
        /// </summary>
        /// <param name="callerName">The window's name that is making the call</param>
        /// <param name="reviewInfo">A reviewinfo object containing the review data</param>
        public int SubmitReview(string callerName, ReviewInfo reviewInfo) 
        {
            int reviewId = -1;
            RequestInfo requestInfo = null;
            Trace.WriteLine("ReviewServiceAgent: Submit Review entered");
            Trace.Flush();
            try
            {
                // determine the connection state
                bool isOnline = loginInstance.IsOnline;
                requestInfo = GetRequestInfo();
                requestInfo.ConnectionStateIsOnline = isOnline;

                if(reviewInfo.Review.Count > 0)
                {
                    reviewId = reviewInfo.Review[0].ReviewId;
                    if(reviewId == CreateNewIdentifiers.CreateNewEmployeeReviewId)
                    {
                        lock(this)
                            reviewId = nextReviewId--;
                        reviewInfo.Review[0].ReviewId = reviewId;
                    }

                    object[] args = new object[] {reviewInfo};
                    SetRequestInfo(requestInfo, isOnline, RequestAction.Update, args, "SubmitReview", CacheKey, callerName);
                    requestInfo.RequestSubAction = (int)ReviewSubAction.SubmitReview;

                    // update the status
                    reviewInfo.Review[0].Status = (int)ReviewStatus.Submitted;
                    reviewInfo.Review[0].StatusText = ReviewStatus.Submitted.ToString();

                    // Same offline path as SaveReview: cache first, then queue, so the Submitted
                    // status shows locally at once.
                    if(!isOnline)
                    {
                        requestInfo.CallerId = "Cache";
                        requestInfo.NewId = reviewId;
                        AddToCache(requestInfo);
                    }

                    RequestInfo returnRequestInfo = (RequestInfo)SendData(requestInfo);

                    if(isOnline && returnRequestInfo != null)
                    {
                        reviewId = (int)returnRequestInfo.NewId;
                    }

                }
                else
                {
                    Trace.WriteLine("Review Count is 0");
                }
            }
            catch (Exception e)
            {
                throw new ServiceAgentException("SubmitReview failed", e, ServiceAgentExceptionType.UndefinedServiceAgentFailure);
            }
            finally
            {
                if (requestInfo != null) ReturnRequestInfo(requestInfo);
            }

            return reviewId;
        }
        /// <summary>
        /// Verifies the review based on the business rules for an employee
        /// </summary>
        /// <param name="callerName">A string containing the callers name</param>
        /// <param name="reviewId">The review id of the review that is being verified.</param>
        /// <param name="reviewAccepted">If the review is accepted then true is set, else false</param>
        /// <param name="disputeComments">If the review is not accepted, then the reasons
        /// for disputing the review must be included as an argument</param>
        public void EmployeeVerifyReviewCriteria(string callerName, int reviewId, bool reviewAccepted, 
            string disputeComments) 
        {
            RequestInfo requestInfo = null;
            try
            {
                // Returns the whole cached set cut down to this one review, so the request and the
                // status change below cover only that review.
                ReviewInfo reviewInfo = RetrieveReviewInfoFromCache(reviewId);
                bool isOnline = loginInstance.IsOnline;

                requestInfo = GetRequestInfo();
                requestInfo.ConnectionStateIsOnline = isOnline;
                object[] args = new object[]{reviewInfo, disputeComments, EmployeeRole.Employee};
                SetRequestInfo(requestInfo, isOnline, RequestAction.Update, args, "VerifyReviewCriteria", CacheKey, 
                    callerName);
                // A dispute keeps the rejected criteria and sends the dispute comments to the
                // server with the request.
                if(reviewAccepted)
                {
                    requestInfo.RequestSubAction = (int)ReviewSubAction.EmployeeAcceptCriteria;
                    reviewInfo.Review[0].Status = (int)ReviewStatus.EmployeeAcceptedCriteria;
                    reviewInfo.Review[0].StatusText = ReviewStatus.EmployeeAcceptedCriteria.ToString();
                }
                else
                {
                    requestInfo.RequestSubAction = (int)ReviewSubAction.DisputeCriteria;
                    reviewInfo.Review[0].Status = (int)ReviewStatus.EmployeeDisputedCriteria;
                    reviewInfo.Review[0].StatusText = ReviewStatus.EmployeeDisputedCriteria.ToString();
                }

                if(!isOnline)
                {
                    requestInfo.NewId = reviewInfo.Review[0].ReviewId;
                    requestInfo.CallerId = "Cache";
                    // The cached set is changed offline only; online, the server response and a
                    // later refresh update the cache.
                    UpdateCacheEntry(requestInfo, true);
                }

                RequestInfo returnRequestInfo = (RequestInfo)SendData(requestInfo);
                if(isOnline && returnRequestInfo != null)
                {
                    requestInfo.CallerId = "Cache";
                    bool success = returnRequestInfo.FailureReason == null;
                }

            }
            catch (Exception e)
            {
                throw new ServiceAgentException("VerifyReviewCriteria failed", e, ServiceAgentExceptionType.UndefinedServiceAgentFailure);
            }
            finally
            {
                if (requestInfo != null) ReturnRequestInfo(requestInfo);
            }
        }

        /// <summary>
        /// Verifies the review based on the business rules for an HR Agent
        /// </summary>
        /// <param name="callerName">A string containing the callers name</param>
        /// <param name="reviewId">The review id of the review that is being verified.</param>
        /// <param name="reviewAccepted">If the review is accepted then true is set, else false</param>
        /// <param name="disputeComments">If the review is not accepted, then the reasons
        ///  for disputing the review must be included as an argument</param>
        public void HRVerifyReviewCriteria(string callerName, int reviewId, bool reviewAccepted, 
            string disputeComments) 
        {
            RequestInfo requestInfo = null;
            // The role check runs before the try, so its failure reaches the caller as it is and
            // is not wrapped in a ServiceAgentException.
            CheckInRole(EmployeeRole.HRAgent);
            try
            {
                ReviewInfo reviewInfo = RetrieveReviewInfoFromCache(reviewId);
                bool isOnline = loginInstance.IsOnline;
                requestInfo = GetRequestInfo();
                requestInfo.ConnectionStateIsOnline = isOnline;
                object[] args = new object[]{reviewInfo, disputeComments, EmployeeRole.HRAgent};
                SetRequestInfo(requestInfo, isOnline, RequestAction.Update, args, "VerifyReviewCriteria", CacheKey, 
                    callerName);
                if(reviewAccepted)
                {
                    requestInfo.RequestSubAction = (int)ReviewSubAction.HRAgentAcceptCriteria;
                    reviewInfo.Review[0].Status = (int)ReviewStatus.HRAgentAcceptedCriteria;
                    reviewInfo.Review[0].StatusText = ReviewStatus.HRAgentAcceptedCriteria.ToString();
                }
                else
                {
                    // An HR dispute records the same EmployeeDisputedCriteria status as an
                    // employee dispute.
                    requestInfo.RequestSubAction = (int)ReviewSubAction.DisputeCriteria;
                    reviewInfo.Review[0].Status = (int)ReviewStatus.EmployeeDisputedCriteria;
                    reviewInfo.Review[0].StatusText = ReviewStatus.EmployeeDisputedCriteria.ToString();
                }

                if(!isOnline)
                {
                    requestInfo.NewId = reviewInfo.Review[0].ReviewId;
                    requestInfo.CallerId = "Cache";
                    UpdateCacheEntry(requestInfo, true);
                }

                RequestInfo returnRequestInfo = (RequestInfo)SendData(requestInfo);
                if(isOnline && returnRequestInfo != null)
                {
                    bool success = returnRequestInfo.FailureReason == null;
                }
            }
            catch (Exception e)
            {
                throw new ServiceAgentException("VerifyReviewCriteria failed", e, ServiceAgentExceptionType.UndefinedServiceAgentFailure);
            }
            finally
            {
                if (requestInfo != null) ReturnRequestInfo(requestInfo);
            }
        }

        /// <summary>
        /// Rates the review based on the business rules for manager
        /// </summary>
        /// <param name="callerName">A string containing the callers name</param>
        /// <param name="reviewInfo">A review info object containing the manager ratings</param>
        public void RateReview(string callerName, ReviewInfo reviewInfo) 
        {
            RequestInfo requestInfo = null;
            // Only a manager may rate; the role is checked before any request is built.
            CheckInRole(EmployeeRole.Manager);
            try
            {
                bool isOnline = loginInstance.IsOnline;
                requestInfo = GetRequestInfo();
                requestInfo.ConnectionStateIsOnline = isOnline;
                object[] args = new object[]{reviewInfo};
                SetRequestInfo(requestInfo, isOnline, RequestAction.Update, args, "RateReview", CacheKey, 
                    callerName);
                requestInfo.RequestSubAction = (int)ReviewSubAction.RateReview;
                reviewInfo.Review[0].Status = (int)ReviewStatus.EmployeeReviewRateSubmitted;
                reviewInfo.Review[0].StatusText = ReviewStatus.EmployeeReviewRateSubmitted.ToString();
                if(!isOnline)
                {
                    requestInfo.CallerId = "Cache";
                    requestInfo.NewId = reviewInfo.Review[0].ReviewId;
                    UpdateCacheEntry(requestInfo, true);
                }

                RequestInfo returnRequestInfo = (RequestInfo)SendData(requestInfo);
            }
            catch (Exception e)
            {
                throw new ServiceAgentException("RateReview failed", e, ServiceAgentExceptionType.UndefinedServiceAgentFailure);
            }
            finally
            {
                if (requestInfo != null) ReturnRequestInfo(requestInfo);
            }
        }

        /// <summary>
        /// Verifies the review rating based on the business rules for an employee
        /// </summary>
        /// <param name="callerName">A string containing the callers name</param>
        /// <param name="reviewInfo">The review info object contains the review that is being verified.</param>
        /// <param name="reviewAccepted">If the review is accepted then true is set, else false</param>
        /// <param name="disputedReason">If the review is not accepted, then the reasons
        /// for disputing the review must be included as an argument</param>
        public void EmployeeVerifyReviewRating(string callerName, ReviewInfo reviewInfo, 
            bool reviewAccepted, string disputedReason) 
        {
            RequestInfo requestInfo = null;
            // The connection state is read outside the try, so a failure here is not wrapped in a
            // ServiceAgentException.
            bool isOnline = loginInstance.IsOnline;
            try
            {
                requestInfo = GetRequestInfo();
                requestInfo.ConnectionStateIsOnline = isOnline;
                object[] args = new object[]{reviewInfo, disputedReason, EmployeeRole.Employee};
                SetRequestInfo(requestInfo, isOnline, RequestAction.Update, args, "VerifyReviewRating", CacheKey, 
                    callerName);
                if(reviewAccepted)
                {
                    requestInfo.RequestSubAction = (int)ReviewSubAction.EmployeeAcceptRating;
                    reviewInfo.Review[0].Status = (int)ReviewStatus.EmployeeAcceptedRating;
                    reviewInfo.Review[0].StatusText = ReviewStatus.EmployeeAcceptedRating.ToString();
                }
                else
                {
                    requestInfo.RequestSubAction = (int)ReviewSubAction.DisputeReviewRating;
                    reviewInfo.Review[0].Status = (int)ReviewStatus.EmployeeDisputedRating;
                    reviewInfo.Review[0].StatusText = ReviewStatus.EmployeeDisputedRating.ToString();
                }

                if(!isOnline)
                {
                    requestInfo.CallerId = "Cache";
                    requestInfo.NewId = reviewInfo.Review[0].ReviewId;
                    UpdateCacheEntry(requestInfo, true);
                }

                RequestInfo returnRequestInfo = (RequestInfo)SendData(requestInfo);
            }
            catch (Exception e)
            {
                throw new ServiceAgentException("VerifyReviewRating failed", e, ServiceAgentExceptionType.UndefinedServiceAgentFailure);
            }
            finally
            {
                if (requestInfo != null) ReturnRequestInfo(requestInfo);
            }
        }

        /// <summary>
        /// Verifies the review rating based on the business rules for an HR Agent
        /// </summary>
        /// <param name="callerName">A string containing the callers name</param>
        /// <param name="reviewInfo">The review info object contains the review that is being verified.</param>
        /// <param name="reviewAccepted">If the review is accepted then true is set, else false</param>
        /// <param name="disputedReason">If the review is not accepted, then the reasons
        /// for disputing the review must be included as an argument</param>
        public void HRVerifyReviewRating(string callerName, ReviewInfo reviewInfo, 
            bool reviewAccepted, string disputedReason) 
        {
            RequestInfo requestInfo = null;
            CheckInRole(EmployeeRole.HRAgent);
            bool isOnline = loginInstance.IsOnline;
            try
            {
                requestInfo = GetRequestInfo();
                requestInfo.ConnectionStateIsOnline = isOnline;
                object[] args = new object[]{reviewInfo, disputedReason, EmployeeRole.HRAgent};
                SetRequestInfo(requestInfo, isOnline, RequestAction.Update, args, "VerifyReviewRating", CacheKey, 
                    callerName);
                if(reviewAccepted)
                {
                    requestInfo.RequestSubAction = (int)ReviewSubAction.AcceptRatings;
                    reviewInfo.Review[0].Status = (int)ReviewStatus.HRAgentAcceptedRating;
                    reviewInfo.Review[0].StatusText = ReviewStatus.HRAgentAcceptedRating.ToString();
                }
                else
                {
                    requestInfo.RequestSubAction = (int)ReviewSubAction.DisputeReviewRating;
                    reviewInfo.Review[0].Status = (int)ReviewStatus.EmployeeDisputedRating;
                    reviewInfo.Review[0].StatusText = ReviewStatus.EmployeeDisputedRating.ToString();
                }

                if(!isOnline)
                {
                    requestInfo.CallerId = "Cache";
                    requestInfo.NewId = reviewInfo.Review[0].ReviewId;
                    UpdateCacheEntry(requestInfo, true);
                }
                RequestInfo returnRequestInfo = (RequestInfo)SendData(requestInfo);
            }
            catch (Exception e)
            {
                throw new ServiceAgentException("VerifyReviewRating failed", e, ServiceAgentExceptionType.UndefinedServiceAgentFailure);
            }
            finally
            {
                if (requestInfo != null) ReturnRequestInfo(requestInfo);
            }
        }

        /// <summary>
        /// Processes the review rating based on the business rules for HR
        /// </summary>
        /// <param name="callerName">A string containing the callers name</param>
        /// <param name="reviewId">The review id of the review that is being processed.</param>
        /// <param name="salaryChange">The salary change granted</param>
        /// <param name="bonusPayment">The bonus payment granted</param>
        public int ProcessReview(string callerName, int reviewId, decimal salaryChange, decimal bonusPayment) 
        {
            RequestInfo requestInfo = null;
            CheckInRole(EmployeeRole.HRAgent);
            try
            {
                ReviewInfo reviewInfo = RetrieveReviewInfoFromCache(reviewId);
                bool isOnline = loginInstance.IsOnline;
                requestInfo = GetRequestInfo();
                requestInfo.ConnectionStateIsOnline = isOnline;
                // Salary change and bonus travel only as request arguments; nothing in the cached
                // review row holds them.
                object[] args = new object[]{reviewInfo, salaryChange, bonusPayment};
                SetRequestInfo(requestInfo, isOnline, RequestAction.Update, args, "ProcessReview", CacheKey, 
                    callerName);
                requestInfo.RequestSubAction = (int)ReviewSubAction.ProcessReview;
                reviewInfo.Review[0].Status = (int)ReviewStatus.HRAgentProcessedReview;
                reviewInfo.Review[0].StatusText = ReviewStatus.HRAgentProcessedReview.ToString();
                if(!isOnline)
                {
                    requestInfo.NewId = reviewInfo.Review[0].ReviewId;
                    requestInfo.CallerId = "Cache";
                    UpdateCacheEntry(requestInfo, true);
                }

                RequestInfo returnRequestInfo = (RequestInfo)SendData(requestInfo);
                if(isOnline && returnRequestInfo != null)
                {
                    bool success = returnRequestInfo.FailureReason == null;
                }
            }
            catch (Exception e)
            {
                throw new ServiceAgentException("ProcessReview failed", e, ServiceAgentExceptionType.UndefinedServiceAgentFailure);
            }
            finally
            {
                if (requestInfo != null) ReturnRequestInfo(requestInfo);
            }

            // Returns 1 whatever the server answers.
            return 1;
        }

        /// <summary>
        /// Typed method to retrieve the cached review info without the specific reviewId 
        /// </summary>
        /// <param name="reviewId"></param>
        /// <returns>A cached data set</returns>
        private ReviewInfo RetrieveReviewInfoFromCacheWithReviewRemoved(int reviewId)
        {
            ReviewInfo cachedReviewInfo = null;
            try 
            {
                lock(cacheLock)
                {
                    cachedReviewInfo = (ReviewInfo)offlineBlockBuilderInstance.ReferenceDataCache.Retrieve(CacheKey);
                }
                int count = cachedReviewInfo.Review.Rows.Count;

                // Walks backwards so removing a row does not shift the rows still to be visited.
                for(int i=count; i>0; i--)
                {
                    ReviewInfo.ReviewRow reviewRow = (ReviewInfo.ReviewRow)cachedReviewInfo.Review.Rows[i-1];
                    if(reviewRow.ReviewId == reviewId)
                    {
                        // Child rows are removed before their review row; each review is assumed
                        // to have exactly one item list and one employee row, and a missing one
                        // throws, ending the walk early.
                        ReviewInfo.ItemListRow itemListRow = reviewRow.GetItemListRows()[0];
                        foreach(ReviewInfo.ReviewItemRow reviewItemRow in itemListRow.GetReviewItemRows())
                            cachedReviewInfo.ReviewItem.RemoveReviewItemRow(reviewItemRow);
                        cachedReviewInfo.ItemList.RemoveItemListRow(itemListRow);
                        ReviewInfo.EmployeeRow employeeRow = reviewRow.GetEmployeeRows()[0];
                        cachedReviewInfo.Employee.RemoveEmployeeRow(employeeRow);
                        cachedReviewInfo.Review.RemoveReviewRow(reviewRow);
                    }
                }
            }
            catch
            {
                // do nothing, no cache
            }
            return cachedReviewInfo;
        }

        /// <summary>
        /// AddReviewToReviewInfo will create a new row in all of the tables based upon the 
        /// data contained in the new review info object.  The new rows will be appended
        /// to the review info then pass to the caller.
        /// </summary>
        /// <param name="reviewInfo">The destination review info object</param>
        /// <param name="newReview">The source review info object</param>
        private void AddReviewToReviewInfo(ReviewInfo reviewInfo, ReviewInfo newReview)
        {
            ReviewInfo.ReviewRow reviewRow = reviewInfo.Review.NewReviewRow();
            CloneReviewRow(reviewRow, newReview.Review[0]);

            // relations
            reviewRow.ReviewListRow = reviewInfo.ReviewList.Count > 0 ? reviewInfo.ReviewList[0] : reviewInfo.ReviewList.AddReviewListRow();

            // paranoid check (on the add since we did not delete)
            reviewInfo.Review.AddReviewRow(reviewRow);


            ReviewInfo.EmployeeRow employeeRow = reviewInfo.Employee.NewEmployeeRow();
            CloneEmployeeRow(employeeRow, newReview.Employee[0]);
            // relations
            employeeRow.ReviewRow = reviewRow;
            reviewInfo.Employee.AddEmployeeRow(employeeRow);

            ReviewInfo.ItemListRow itemListRow = reviewInfo.ItemList.NewItemListRow();
            // relations
            itemListRow.ReviewRow = reviewRow;
            reviewInfo.ItemList.AddItemListRow(itemListRow);
            foreach(ReviewInfo.ReviewItemRow existingRow in newReview.ReviewItem.Rows)
            {
                ReviewInfo.ReviewItemRow reviewItemRow = reviewInfo.ReviewItem.NewReviewItemRow();
                CloneReviewItemRow(reviewItemRow, existingRow);
                // relations
                reviewItemRow.ItemListRow = itemListRow;
                reviewInfo.ReviewItem.AddReviewItemRow(reviewItemRow);
            }

            ReviewInfo.RoleRow roleRow = reviewInfo.Role.NewRoleRow();
            CloneRoleRow(roleRow, newReview.Role[0]);
            // relations
            roleRow.ReviewRow = reviewRow;
            reviewInfo.Role.AddRoleRow(roleRow);
        }

        /// <summary>
        /// Nullable columns are copied only when set, because reading a null typed column throws.
        /// </summary>
        private void CloneReviewRow(ReviewInfo.ReviewRow targetRow, ReviewInfo.ReviewRow sourceRow)
        {
            targetRow.BonusReview = sourceRow.BonusReview;

            if(!sourceRow.IsCompletionDateNull())
                targetRow.CompletionDate = sourceRow.CompletionDate;

            if(!sourceRow.IsEmployeeCommentsNull())
                targetRow.EmployeeComments = sourceRow.EmployeeComments;

            if(!sourceRow.IsManagerCommentsNull())
                targetRow.ManagerComments = sourceRow.ManagerComments;

            targetRow.OverallRating = sourceRow.OverallRating;
            targetRow.ReviewId = sourceRow.ReviewId;
            targetRow.StartDate = sourceRow.StartDate;
            targetRow.StatusText = sourceRow.StatusText;
            targetRow.Status = sourceRow.Status;
        }

        private void CloneEmployeeRow(ReviewInfo.EmployeeRow targetRow, ReviewInfo.EmployeeRow sourceRow)
        {
            targetRow.EmployeeId = sourceRow.EmployeeId;
            targetRow.FirstName = sourceRow.FirstName;
            targetRow.LastName = sourceRow.LastName;
        }

        private void CloneRoleRow(ReviewInfo.RoleRow targetRow, ReviewInfo.RoleRow sourceRow)
        {
            targetRow.RoleId = sourceRow.RoleId;
            targetRow.RoleText = sourceRow.RoleText;
        }

        private void CloneReviewItemRow(ReviewInfo.ReviewItemRow targetRow, ReviewInfo.ReviewItemRow sourceRow)
        {
            targetRow.BonusItem = sourceRow.BonusItem;
            targetRow.Description = sourceRow.Description;

            if(!sourceRow.IsEmployeeCommentsNull())
                targetRow.EmployeeComments = sourceRow.EmployeeComments;

            targetRow.Goals = sourceRow.Goals;
            targetRow.ItemId = sourceRow.ItemId;

            if(!sourceRow.IsManagerCommentsNull())
                targetRow.ManagerComments = sourceRow.ManagerComments;

            targetRow.Rating = sourceRow.Rating;
            targetRow.Weighting = sourceRow.Weighting;
        }
		
		/// <summary>
		/// Keeps only the review with the given id: every other review and its child rows are
		/// removed from the returned set. When no row matches, the set is left with no reviews, and
		/// the caller's Review[0] throws.
		/// </summary>
		private ReviewInfo RetrieveReviewInfoFromCache(int reviewId)
		{
			ReviewInfo cachedReviewInfo = null;
			try 
			{
                lock(cacheLock)
                {
                    cachedReviewInfo = (ReviewInfo)offlineBlockBuilderInstance.ReferenceDataCache.Retrieve(CacheKey);
                }
				int count = cachedReviewInfo.Review.Rows.Count;

                for(int i=count; i>0; i--)
				{
					ReviewInfo.ReviewRow reviewRow = (ReviewInfo.ReviewRow)cachedReviewInfo.Review.Rows[i-1];
					if(reviewRow.ReviewId != reviewId)
					{
						ReviewInfo.ItemListRow itemListRow = reviewRow.GetItemListRows()[0];
						foreach(ReviewInfo.ReviewItemRow reviewItemRow in itemListRow.GetReviewItemRows())
							cachedReviewInfo.ReviewItem.RemoveReviewItemRow(reviewItemRow);
						cachedReviewInfo.ItemList.RemoveItemListRow(itemListRow);
						ReviewInfo.EmployeeRow employeeRow = reviewRow.GetEmployeeRows()[0];
						cachedReviewInfo.Employee.RemoveEmployeeRow(employeeRow);
						cachedReviewInfo.Review.RemoveReviewRow(reviewRow);
					}
				}
			}
			catch
			{
				// do nothing, no cache
			}
			return cachedReviewInfo;
		}
	}
}

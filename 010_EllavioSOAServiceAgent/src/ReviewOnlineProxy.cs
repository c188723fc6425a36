/*
 * Turns requests from the client's command payloads into calls on the review system's SOAP
 * services, then writes the outcome back into the payload. The payload holds a RequestInfo whose
 * Arguments carry a ReviewInfo data set and, for some actions, extra values. Each public method
 * copies rows from that data set into a generated request object and points the proxy at the
 * configured review server. It adds a username token built from the logged-in user's id and auth
 * token, makes one service call and records NewId, Success, FailureReason and Results on the
 * RequestInfo. GetReviews works the other way: it fetches review ids per role and then each review
 * in full, building a new ReviewInfo from them.
 */
namespace Ellavio.SOA.ServiceAgent
{
	using System;
	using System.Data;
	using Microsoft.ApplicationBlocks.SmartClient.Offline;
	using Ellavio.Services.CommandLib;
	using Ellavio.Common;

	/// <summary>
	/// Provides the data services for retrieving and updating
	/// employee review information.
	/// </summary>
	public class ReviewOnlineProxy
	{
		#region Private Member Variables

		/// <summary>
		/// Captured once in the constructor; every method uses its UserId as the acting user and,
		/// with AuthToken, as the username token sent to each service.
		/// </summary>
		private UserLogin loginInstance;
		/// <summary>
		/// Used only to look up the review system's server URL, which is merged into each generated
		/// proxy's address before the call.
		/// </summary>
		private SystemConfigurationInfo config;

		#endregion  Private Member Variables

		#region Constructors

		/// <summary>
		/// Takes both singletons up front so each method builds its service calls from the same
		/// login and configuration objects.
		/// </summary>
		public ReviewOnlineProxy()
		{
			loginInstance = UserLogin.Instance;
			config = SystemConfigurationInfo.Instance;
		}

		#endregion  Constructors

		#region Public Methods

		/// <summary>
		/// Sends the first review in Arguments[0] to the save service, with its employee and all
		/// its items, under the current user as manager. On success the server's confirmed review
		/// id goes into NewId and the same ReviewInfo is returned as Results. Any exception from
		/// the try block is turned into Success = false with the exception message as
		/// FailureReason. The payload object passed in is the one returned.
		/// </summary>
		public Payload SaveReview(Payload refDataPayload)
		{
			// A fresh proxy per call, so the Url, credentials and security tokens set below apply
			// to this request only.
			Ellavio.SOA.ServiceAgent.BluePrintSaveReview.EmployeeReviews_SaveReview_SaveReviewPortWse saveReviewService = 
				new Ellavio.SOA.ServiceAgent.BluePrintSaveReview.EmployeeReviews_SaveReview_SaveReviewPortWse();

			RequestInfo request = null;
			ReviewInfo review = null;
			ReviewInfo.ReviewRow reviewRow = null;			

			try
			{
				// These casts throw InvalidCastException if the payload does not hold a
				// RequestInfo whose first argument is a ReviewInfo; the catch reports that as a
				// failure.
				request = (RequestInfo) refDataPayload.RequestData;
				// Only row 0 of the Review and Employee tables is used, so an empty table throws
				// IndexOutOfRangeException and the save fails with that message.
				review = (ReviewInfo) request.Arguments[0];
				reviewRow = review.Review[0];

				Ellavio.SOA.ServiceAgent.BluePrintSaveReview.saveReview saveReview = new Ellavio.SOA.ServiceAgent.BluePrintSaveReview.saveReview();
				saveReview.BonusReview = reviewRow.BonusReview;
				saveReview.Dates = reviewRow.StartDate;
				ReviewInfo.EmployeeRow rowEmployee = review.Employee[0];
				saveReview.Employee = new Ellavio.SOA.ServiceAgent.BluePrintSaveReview.Employee();
				saveReview.Employee.EmployeeID = rowEmployee.EmployeeId;
				saveReview.Employee.FirstName = rowEmployee.FirstName;
				saveReview.Employee.LastName = rowEmployee.LastName;
				saveReview.ManagerID = loginInstance.UserId;
				saveReview.ReviewID = reviewRow.ReviewId;
				// The Specified flag controls whether XmlSerializer writes the optional ReviewID
				// element: ReviewId 0 or less gives false and the id is left out, while 42 gives
				// true and 42 is sent.
				saveReview.ReviewIDSpecified = saveReview.ReviewID > 0;
				ReviewInfo.ItemListRow rowItems = reviewRow.GetItemListRows()[0];
				// The array is sized from every row in the ReviewItem table, not just the rows
				// under this review's item list, and the loop below fills it in table order.
				saveReview.Items = new Ellavio.SOA.ServiceAgent.BluePrintSaveReview.ShortItem[review.ReviewItem.Rows.Count];

				int i = 0;
				ReviewInfo.ReviewItemRow rowItem;
				foreach(DataRow row in review.ReviewItem.Rows)
				{
					rowItem = (ReviewInfo.ReviewItemRow) row;
					saveReview.Items[i] = new Ellavio.SOA.ServiceAgent.BluePrintSaveReview.ShortItem();
					saveReview.Items[i].BonusItem = rowItem.BonusItem;
					saveReview.Items[i].Description = rowItem.Description;
					saveReview.Items[i].Goals = rowItem.Goals;
					saveReview.Items[i].ItemID = rowItem.ItemId;
					saveReview.Items[i].Weighting = rowItem.Weighting;
					i++;
				}
				
				// The generated proxy's Url is rebuilt by UrlConverter.UpdateUrl from its built-in
				// value and the review system's configured server URL, so the same proxy class can
				// reach whichever server is configured.
				saveReviewService.Url = UrlConverter.UpdateUrl(saveReviewService.Url,config.GetServerUrl(DefaultSystemIndentifiers.ReviewSystem));
				saveReviewService.Credentials = System.Net.CredentialCache.DefaultCredentials;

				// The token's user name is the numeric user id formatted with the current culture,
				// and the auth token is its password, sent with PasswordOption.SendPlainText.
				Microsoft.Web.Services2.Security.Tokens.UsernameToken userToken = new 
					Microsoft.Web.Services2.Security.Tokens.UsernameToken(
					loginInstance.UserId.ToString(System.Globalization.CultureInfo.CurrentCulture.NumberFormat),
					loginInstance.AuthToken,
					Microsoft.Web.Services2.Security.Tokens.PasswordOption.SendPlainText);

				// Clearing first leaves this token as the only one in the request's security
				// header.
				saveReviewService.RequestSoapContext.Security.Tokens.Clear();
				saveReviewService.RequestSoapContext.Security.Tokens.Add(userToken);
				saveReviewService.PreAuthenticate = true;

				// Blocks until the service answers; a SOAP fault or network error throws and lands
				// in the catch below.
				Ellavio.SOA.ServiceAgent.BluePrintSaveReview.reviewConfirmation result = saveReviewService.SaveReview(saveReview);

				request.NewId = result.ReviewID;

				request.Success = true;
				request.FailureReason = null;
				request.Results = review;
			}
			catch(Exception ex)
			{
				// Results is not set on failure, so the caller sees only Success and
				// FailureReason.
				request.Success = false;
				request.FailureReason = ex.Message;
			}

			// Runs on both paths, so the caller always gets the RequestInfo back as Results on the
			// payload it passed in.
			refDataPayload.Results = request;
			return refDataPayload;
		}

		/// <summary>
		/// Works like SaveReview but calls the submit service. Here the start date goes inside a
		/// Dates object and each step is traced. The same argument layout, single-row assumptions,
		/// item array sizing and failure handling apply.
		/// </summary>
		public Payload SubmitReview(Payload refDataPayload)
		{
			Ellavio.SOA.ServiceAgent.BluePrintSubmitReview.EmployeeReviews_SubmitReview_SubmitReviewPortWse submitReviewService = 
				new Ellavio.SOA.ServiceAgent.BluePrintSubmitReview.EmployeeReviews_SubmitReview_SubmitReviewPortWse();

			RequestInfo request = null;
			ReviewInfo review = null;
			ReviewInfo.ReviewRow reviewRow = null;			

			System.Diagnostics.Trace.WriteLine("ReviewOnlineProxy: SubmitReview entered");
			try
			{
				request = (RequestInfo) refDataPayload.RequestData;
				review = (ReviewInfo) request.Arguments[0];
				reviewRow = review.Review[0];

				Ellavio.SOA.ServiceAgent.BluePrintSubmitReview.submitReview submitReview = new Ellavio.SOA.ServiceAgent.BluePrintSubmitReview.submitReview();
				submitReview.BonusReview = reviewRow.BonusReview;
				// The submit contract nests the start date in a Dates object, whereas the save
				// contract takes StartDate directly in its Dates field.
				submitReview.Dates = new Ellavio.SOA.ServiceAgent.BluePrintSubmitReview.Dates();
				submitReview.Dates.StartDate = reviewRow.StartDate;
				submitReview.ManagerID = loginInstance.UserId;
				ReviewInfo.EmployeeRow rowEmployee = review.Employee[0];
				submitReview.Employee = new Ellavio.SOA.ServiceAgent.BluePrintSubmitReview.Employee();
				submitReview.Employee.EmployeeID = rowEmployee.EmployeeId;
				submitReview.Employee.FirstName = rowEmployee.FirstName;
				submitReview.Employee.LastName = rowEmployee.LastName;
				submitReview.ReviewID = reviewRow.ReviewId;
				// Same rule as in SaveReview: a review id of 0 or less is left out of the XML.
				submitReview.ReviewIDSpecified = submitReview.ReviewID > 0;
				System.Diagnostics.Trace.WriteLine("ReviewIdSpecified = " + submitReview.ReviewIDSpecified);
				// Flushes the trace so the flag is written out before the service call, which may
				// block or throw.
				System.Diagnostics.Trace.Flush();
				ReviewInfo.ItemListRow rowItems = reviewRow.GetItemListRows()[0];
				submitReview.Items = new Ellavio.SOA.ServiceAgent.BluePrintSubmitReview.submitReviewItem[review.ReviewItem.Rows.Count];

				int i = 0;
				ReviewInfo.ReviewItemRow rowItem;
				foreach(DataRow row in review.ReviewItem.Rows)
				{
					rowItem = (ReviewInfo.ReviewItemRow) row;
					submitReview.Items[i] = new Ellavio.SOA.ServiceAgent.BluePrintSubmitReview.submitReviewItem();
					submitReview.Items[i].BonusItem = rowItem.BonusItem;
					submitReview.Items[i].Description = rowItem.Description;
					submitReview.Items[i].Goals = rowItem.Goals;
					submitReview.Items[i].ItemID = rowItem.ItemId;
					submitReview.Items[i].Weighting = rowItem.Weighting;
					i++;
				}
				submitReviewService.Url = UrlConverter.UpdateUrl(submitReviewService.Url,config.GetServerUrl(DefaultSystemIndentifiers.ReviewSystem));
				submitReviewService.Credentials = System.Net.CredentialCache.DefaultCredentials;

				Microsoft.Web.Services2.Security.Tokens.UsernameToken userToken = new 
					Microsoft.Web.Services2.Security.Tokens.UsernameToken(
					loginInstance.UserId.ToString(System.Globalization.CultureInfo.CurrentCulture.NumberFormat),
					loginInstance.AuthToken,
					Microsoft.Web.Services2.Security.Tokens.PasswordOption.SendPlainText);

				submitReviewService.RequestSoapContext.Security.Tokens.Clear();
				submitReviewService.RequestSoapContext.Security.Tokens.Add(userToken);
				submitReviewService.PreAuthenticate = true;

				System.Diagnostics.Trace.WriteLine("ReviewOnlineProxy: Calling SOA to submit review - " + submitReviewService.Url.ToString());
				// The service's confirmation carries the review id it used, which is copied to
				// NewId.
				Ellavio.SOA.ServiceAgent.BluePrintSubmitReview.reviewConfirmation result = submitReviewService.SubmitReview(submitReview);
				System.Diagnostics.Trace.WriteLine("New review id = " + result.ReviewID );

				request.NewId = result.ReviewID;

				request.Success = true;
				request.FailureReason = null;
				request.Results = review;
				System.Diagnostics.Trace.WriteLine("ReviewOnlineProxy: SubmitReview Success");
			}
			catch(Exception ex)
			{
				System.Diagnostics.Trace.WriteLine("Error in submit review - " + ex.Message);
				request.Success = false;
				request.FailureReason = ex.Message;
			}

			// Set outside the try so the RequestInfo is handed back whether or not the submit
			// succeeded.
			refDataPayload.Results = request;
			System.Diagnostics.Trace.WriteLine("ReviewOnlineProxy: SubmitReview exiting");
			return refDataPayload;
		}

		#region GetReviews

		/// <summary>
		/// Builds one ReviewInfo holding every review the current user can see. Reviews as an
		/// employee are always fetched first, then as manager and as HR for each matching role the
		/// user holds in the review system. Unlike the other public methods, it reads the request
		/// from the cache payload's data definition and returns results through UpdateDataToReturn.
		/// A failure in any of the role calls discards the whole result: Results stays unset and
		/// Success is false.
		/// </summary>
		public Payload GetReviews(Payload refPayload)
		{
			RequestInfo request = null;
			// The as-cast gives null for any other payload type, and the next dereference then
			// throws outside any handler that could set a RequestInfo.
			ReferenceCacheDataPayload payload = refPayload as ReferenceCacheDataPayload;

			try
			{
				request = (RequestInfo) payload.DataDefinition.AssociatedRequestData;
				ReviewInfo reviewInfo = new ReviewInfo();

				// For each role the user is assigned, call the service to get reviews
				CurrentEmployeeInfo.RoleDataTable roles = CurrentEmployeeAgent.GetCurrentRoles();
				// The employee view is requested regardless of the user's roles.
				GetReviewsForRole(reviewInfo, request, EmployeeRole.Employee);
				// Each Manager or HR role row triggers its own call, so two matching Manager rows
				// would fetch and append the manager reviews twice; other role ids are ignored.
				foreach (CurrentEmployeeInfo.RoleRow rowRole in roles.Rows)
				{
					// Roles that belong to other systems are skipped, so a manager role in a
					// different system does not trigger a manager query here.
					if (rowRole.RolesRow.SAOSystemRow.Name != DefaultSystemIndentifiers.ReviewSystem)
						continue;
					if (rowRole.Id == (int) EmployeeRole.Manager)
						GetReviewsForRole(reviewInfo, request, EmployeeRole.Manager);
					else if (rowRole.Id == (int)EmployeeRole.HR)
						GetReviewsForRole(reviewInfo, request, EmployeeRole.HR);
				}
				
				// Results is only assigned after every role call has finished without an
				// exception.
				request.Results = reviewInfo;
				request.Success = true;
			}
			catch(Exception ex)
			{
                System.Diagnostics.Trace.WriteLine("GetReviews Failed : " + ex.Message);
				request.Success = false;
				request.FailureReason = ex.Message;
			}

			// Unlike the other methods, which set payload.Results directly, this one returns the
			// request through the cache payload's own update method.
			payload.UpdateDataToReturn(request);
			return payload;
		}

		#region private GetReviewsForRole

		/// <summary>
		/// Calls the list service for the current user acting in the given role, and appends the
		/// reviews found to reviewInfo through GetReviewInfoFromReviewList. Exceptions are not
		/// caught here; they propagate to GetReviews, which then reports the whole request as
		/// failed.
		/// </summary>
		private void GetReviewsForRole(ReviewInfo reviewInfo, RequestInfo request, EmployeeRole role)
		{
			Ellavio.SOA.ServiceAgent.BluePrintGetReviews.EmployeeReviews_GetReviews_WSGetReviewsPortWse getReviewsService = 
				new Ellavio.SOA.ServiceAgent.BluePrintGetReviews.EmployeeReviews_GetReviews_WSGetReviewsPortWse();
			getReviewsService.Credentials = System.Net.CredentialCache.DefaultCredentials;
			getReviewsService.Url = UrlConverter.UpdateUrl(getReviewsService.Url,config.GetServerUrl(DefaultSystemIndentifiers.ReviewSystem));

			Microsoft.Web.Services2.Security.Tokens.UsernameToken userToken = new 
				Microsoft.Web.Services2.Security.Tokens.UsernameToken(
				loginInstance.UserId.ToString(System.Globalization.CultureInfo.CurrentCulture.NumberFormat),
				loginInstance.AuthToken,
				Microsoft.Web.Services2.Security.Tokens.PasswordOption.SendPlainText);

			getReviewsService.RequestSoapContext.Security.Tokens.Clear();
			getReviewsService.RequestSoapContext.Security.Tokens.Add(userToken);
			getReviewsService.PreAuthenticate = true;

			System.Diagnostics.Trace.WriteLine("GetReviewsForRole: " + role.ToString() + " entered");
			System.Diagnostics.Trace.WriteLine("UserNameToken = " + userToken.Username);
			System.Diagnostics.Trace.WriteLine("Calling SOA for reviews - " + getReviewsService.Url);

			Ellavio.SOA.ServiceAgent.BluePrintGetReviews.getReviews getReviewsRequest = 
				new Ellavio.SOA.ServiceAgent.BluePrintGetReviews.getReviews();

			getReviewsRequest.UserID = loginInstance.UserId;
			// Maps the local role to the service's user type; any other EmployeeRole value leaves
			// UserIDType at its default.
			switch (role)
			{
				case EmployeeRole.Employee:
					getReviewsRequest.UserIDType = 
						Ellavio.SOA.ServiceAgent.BluePrintGetReviews.EmployeeTypeEnum.Employee;
					break;
				case EmployeeRole.Manager:
					getReviewsRequest.UserIDType = 
						Ellavio.SOA.ServiceAgent.BluePrintGetReviews.EmployeeTypeEnum.Manager;
					break;
				case EmployeeRole.HR:
					getReviewsRequest.UserIDType = 
						Ellavio.SOA.ServiceAgent.BluePrintGetReviews.EmployeeTypeEnum.HR;
					break;
			}

			Ellavio.SOA.ServiceAgent.BluePrintGetReviews.listOfReviews resultReviews = 
				getReviewsService.GetReviews(getReviewsRequest);

			// Trace only; a null result, a null Reviews array and an empty array are all treated
			// below as no reviews.
			if(resultReviews != null && resultReviews.Reviews != null)
				System.Diagnostics.Trace.WriteLine("List of reviews returned - " + resultReviews.Reviews.Length);
			else
				System.Diagnostics.Trace.WriteLine("No reviews returned");
			
			// Only a non-empty list goes on to be copied, so a role with no reviews adds no
			// ReviewList row.
			if(resultReviews != null && resultReviews.Reviews != null && resultReviews.Reviews.Length > 0)
				GetReviewInfoFromReviewList(reviewInfo, resultReviews, request, role);
		}

		/// <summary>
		/// Adds one ReviewList row for this role's result. Then, for each returned id, it fetches
		/// the full review and adds Review, Employee, ItemList, ReviewItem and Role rows linked to
		/// it. This makes one extra service call per review id; an exception from any of them stops
		/// the loop, and rows already added stay in reviewInfo.
		/// </summary>
		private void GetReviewInfoFromReviewList(
			ReviewInfo reviewInfo, 
			Ellavio.SOA.ServiceAgent.BluePrintGetReviews.listOfReviews reviewList,
			RequestInfo request,
			EmployeeRole role)
		{
			// The list row is added before the loop so each review row can be parented to it.
			ReviewInfo.ReviewListRow trReviewList = reviewInfo.ReviewList.NewReviewListRow();
			reviewInfo.ReviewList.AddReviewListRow(trReviewList);

			System.Diagnostics.Trace.WriteLine("Creating review Row");
			// For each review id we get back, do a call to SOA to get more detail on the review.
			foreach(Ellavio.SOA.ServiceAgent.BluePrintGetReviews.getReviewsItem id in reviewList.Reviews)
			{
				// Created before the fetch; if the fetch returns null this row is never added to
				// the table and is simply dropped.
				ReviewInfo.ReviewRow trReview = reviewInfo.Review.NewReviewRow();
				trReview.ReviewListRow = trReviewList;

				Ellavio.SOA.ServiceAgent.BluePrintGetReview.singleReview review = GetSingleReview(id.ID, request);
				System.Diagnostics.Trace.WriteLine("Got single review for " + id.ID );
				if (review == null)
					System.Diagnostics.Trace.WriteLine("Result was null");
				// Comments are optional at both review and item level; a null comment leaves the
				// row's column unassigned instead of writing null.
				if(review != null)
				{
					trReview.ReviewId = review.ReviewID;
					// Dates, Status and Employee are read without null checks, so a review missing
					// any of them throws NullReferenceException and ends the whole GetReviews
					// call.
					trReview.StartDate = review.Dates.StartDate;
					trReview.CompletionDate = review.Dates.CompletedDate;
					if(review.Comments != null && review.Comments.EmployeeComments != null)
						trReview.EmployeeComments = review.Comments.EmployeeComments;
					if(review.Comments != null && review.Comments.ManagerComments != null)
						trReview.ManagerComments = review.Comments.ManagerComments;
 
					trReview.BonusReview = review.BonusReview;
					trReview.Status = review.Status.StatusID;
					trReview.StatusText = review.Status.StatusText;

					// When the service marks the rating as not specified, 0 is stored, so an
					// unrated review and a rating of 0 look the same in the data set.
					if(review.OverallRatingSpecified)
						trReview.OverallRating = review.OverallRating;
					else
						trReview.OverallRating = 0;

					System.Diagnostics.Trace.WriteLine("Adding reviewRow to table");
					// Add all the relevant data to the reviewInfo dataset
					reviewInfo.Review.AddReviewRow(trReview);
					ReviewInfo.EmployeeRow trEmployee = reviewInfo.Employee.NewEmployeeRow();
					trEmployee.ReviewRow = trReview;
					trEmployee.EmployeeId = review.Employee.EmployeeID;
					trEmployee.FirstName = review.Employee.FirstName;
					trEmployee.LastName = review.Employee.LastName;
					reviewInfo.Employee.AddEmployeeRow(trEmployee);

					// Each review gets its own ItemList row, and its items hang off that row;
					// SaveReview and SubmitReview later read the first ItemList row of a review.
					ReviewInfo.ItemListRow trItemList = reviewInfo.ItemList.NewItemListRow();
					trItemList.ReviewRow = trReview;
					reviewInfo.ItemList.AddItemListRow(trItemList);

					// review.Items is enumerated without a null check, so a review returned with
					// no Items array throws here.
					foreach (
						Ellavio.SOA.ServiceAgent.BluePrintGetReview.Item item in review.Items)
					{
						ReviewInfo.ReviewItemRow trItem = reviewInfo.ReviewItem.NewReviewItemRow();
						trItem.ItemListRow = trItemList;
						trItem.ItemId = item.ItemID;
						trItem.Description = item.Description;
						
						// A missing goal is stored as an empty string, not left unset.
						if(item.Goals!=null)
							trItem.Goals = item.Goals;
						else
							trItem.Goals = String.Empty;

						if(item.Comments != null)
						{
							if(item.Comments.ManagerComments != null)
								trItem.ManagerComments = item.Comments.ManagerComments;
							if(item.Comments.EmployeeComments != null)
								trItem.EmployeeComments = item.Comments.EmployeeComments;
						}

						// Same convention as the overall rating: an unspecified item rating is
						// stored as 0.
						if(item.RatingSpecified)
							trItem.Rating = item.Rating;
						else
							trItem.Rating = 0;

						trItem.Weighting = item.Weighting;
						trItem.BonusItem = item.BonusItem;

						reviewInfo.ReviewItem.AddReviewItemRow(trItem);
					}

					// Records which role the review was fetched under, using the enum's numeric
					// value and name, so callers can tell an employee's own review from one seen
					// as manager or HR.
					ReviewInfo.RoleRow trRole = reviewInfo.Role.NewRoleRow();
					trRole.RoleId = (int)role;
					trRole.RoleText = role.ToString();
					trRole.ReviewRow = trReview;
					reviewInfo.Role.AddRoleRow(trRole);
				}
			}
		}

		/// <summary>
		/// Makes one call to the single-review service for the given id, with the same URL and
		/// token setup as the other calls, and returns the service's object as is. That object may
		/// be null, which the caller checks. The request parameter is not used.
		/// </summary>
		private Ellavio.SOA.ServiceAgent.BluePrintGetReview.singleReview GetSingleReview(int reviewId, RequestInfo request)
		{
			Ellavio.SOA.ServiceAgent.BluePrintGetReview.singleReview review = null;
			Ellavio.SOA.ServiceAgent.BluePrintGetReview.EmployeeReviews_GetReview_GetReviewPortWse getReviewService = 
				new Ellavio.SOA.ServiceAgent.BluePrintGetReview.EmployeeReviews_GetReview_GetReviewPortWse();

			Ellavio.SOA.ServiceAgent.BluePrintGetReview.getReview getReview = 
				new Ellavio.SOA.ServiceAgent.BluePrintGetReview.getReview();
			getReview.ReviewID = reviewId;
			getReviewService.Url = UrlConverter.UpdateUrl(getReviewService.Url,config.GetServerUrl(DefaultSystemIndentifiers.ReviewSystem));
			getReviewService.Credentials = System.Net.CredentialCache.DefaultCredentials;

			Microsoft.Web.Services2.Security.Tokens.UsernameToken userToken = new 
				Microsoft.Web.Services2.Security.Tokens.UsernameToken(
				loginInstance.UserId.ToString(System.Globalization.CultureInfo.CurrentCulture.NumberFormat),
				loginInstance.AuthToken,
				Microsoft.Web.Services2.Security.Tokens.PasswordOption.SendPlainText);

			getReviewService.RequestSoapContext.Security.Tokens.Clear();
			getReviewService.RequestSoapContext.Security.Tokens.Add(userToken);
			getReviewService.PreAuthenticate = true;

			// No try/catch here: a fault propagates through GetReviewInfoFromReviewList and
			// GetReviewsForRole to GetReviews.
			review = getReviewService.GetReview(getReview);

			return review;
		}

		#endregion  private GetReviewsForRole

		#endregion GetReviews

		#region VerifyReviewCriteria

		/// <summary>
		/// Sends the current user's agreement with, or dispute of, the criteria of the first review
		/// in Arguments[0]. Arguments[1] is the dispute reason and Arguments[2] the EmployeeRole
		/// the user acts in. The request's sub-action picks agree or dispute, and the outcome is
		/// recorded like the other update methods.
		/// </summary>
		public Payload VerifyReviewCriteria(Payload refDataPayload)
		{
			Ellavio.SOA.ServiceAgent.BluePrintVerifyCriteria.EmployeeReviews_VerifyCriteria_VerifyCriteriaPortWse verifyCriteriaService = 
				new Ellavio.SOA.ServiceAgent.BluePrintVerifyCriteria.EmployeeReviews_VerifyCriteria_VerifyCriteriaPortWse();

			RequestInfo request = null;
			ReviewInfo reviewInfo = null;
			
			try
			{
				System.Diagnostics.Trace.WriteLine("ReviewOnlineProxy: VerifyReviewCriteria entered");
				request = (RequestInfo) refDataPayload.RequestData;
				reviewInfo = (ReviewInfo) request.Arguments[0];
				// A missing argument throws IndexOutOfRangeException or
				// ArgumentOutOfRangeException, depending on the Arguments type, and a wrongly
				// typed one throws InvalidCastException; both end as a failure.
				String reason = (String) request.Arguments[1];
				EmployeeRole role = (EmployeeRole) request.Arguments[2];

				bool disputed = false;
				// Only VerifyReviewCriteriaDispute counts as a dispute; any other sub-action value
				// is sent as agreement.
				if(request.RequestSubAction == (int) ActionEnum.VerifyReviewCriteriaDispute)
					disputed = true;
				System.Diagnostics.Trace.WriteLine("Disputed Review - " + disputed);
				
				ReviewInfo.ReviewRow trReview = reviewInfo.Review[0];
				verifyCriteriaService.Url = UrlConverter.UpdateUrl(verifyCriteriaService.Url,config.GetServerUrl(DefaultSystemIndentifiers.ReviewSystem));
				verifyCriteriaService.Credentials = System.Net.CredentialCache.DefaultCredentials;
				Microsoft.Web.Services2.Security.Tokens.UsernameToken userToken = new 
					Microsoft.Web.Services2.Security.Tokens.UsernameToken(
					loginInstance.UserId.ToString(System.Globalization.CultureInfo.CurrentCulture.NumberFormat),
					loginInstance.AuthToken,
					Microsoft.Web.Services2.Security.Tokens.PasswordOption.SendPlainText);

				verifyCriteriaService.RequestSoapContext.Security.Tokens.Clear();
				verifyCriteriaService.RequestSoapContext.Security.Tokens.Add(userToken);
				verifyCriteriaService.PreAuthenticate = true;
				
				Ellavio.SOA.ServiceAgent.BluePrintVerifyCriteria.verifyCriteria verifyCriteria = 
					new Ellavio.SOA.ServiceAgent.BluePrintVerifyCriteria.verifyCriteria();

				// The user id goes in exactly one of two slots: as EmployeeID when acting as an
				// employee, otherwise as HRRepID. The Specified flags keep the other element out
				// of the XML.
				if(role == EmployeeRole.Employee)
				{
					verifyCriteria.EmployeeID = loginInstance.UserId;
					verifyCriteria.EmployeeIDSpecified = true;
					verifyCriteria.HRRepIDSpecified = false;
				}
				else
				{
					verifyCriteria.HRRepID = loginInstance.UserId;
					verifyCriteria.HRRepIDSpecified = true;
					verifyCriteria.EmployeeIDSpecified = false;
				}
				System.Diagnostics.Trace.WriteLine("VerifyRequest.Role = " + role.ToString());

				verifyCriteria.ReviewID = trReview.ReviewId;
				System.Diagnostics.Trace.WriteLine("ReviewID is " + verifyCriteria.ReviewID);
				// The reason is sent in both cases, including when the criteria are agreed.
				verifyCriteria.DisputeReason = reason;
				verifyCriteria.CriteriaReview = 
					disputed? Ellavio.SOA.ServiceAgent.BluePrintVerifyCriteria.ReviewActionEnum.Disputed
					: Ellavio.SOA.ServiceAgent.BluePrintVerifyCriteria.ReviewActionEnum.Agreed;

				System.Diagnostics.Trace.WriteLine("Calling SOA to verify criteria");
				Ellavio.SOA.ServiceAgent.BluePrintVerifyCriteria.reviewConfirmation result = 
					verifyCriteriaService.VerifyCriteria(verifyCriteria);

				// NewId and Results follow the same pattern as the save and submit methods.
				request.NewId = result.ReviewID;
				request.Success = true;
				request.FailureReason = null;
				request.Results = reviewInfo;
				System.Diagnostics.Trace.WriteLine("Verify Criteria exiting with success");
			}
			catch(Exception ex)
			{
				System.Diagnostics.Trace.WriteLine("Verify Criteria exiting with error - " + ex);
				request.Success = false;
				request.FailureReason = ex.Message;
			}

			refDataPayload.Results = request;
			return refDataPayload;
		}

		#endregion  VerifyReviewCriteria

		#region RateReview

		/// <summary>
		/// Sends the current user's ratings and comments for the first review in Arguments[0],
		/// which CreateReviewRating gathers from the review and item rows. Results and failure are
		/// recorded on the RequestInfo like the other update methods.
		/// </summary>
		public Payload RateReview(Payload refDataPayload)
		{
			Ellavio.SOA.ServiceAgent.BluePrintRateReview.EmployeeReviews_RateReview_RateReviewPortWse rateReviewService = 
				new Ellavio.SOA.ServiceAgent.BluePrintRateReview.EmployeeReviews_RateReview_RateReviewPortWse();

			RequestInfo request = null;
			ReviewInfo reviewInfo = null;
			
			try
			{
				System.Diagnostics.Trace.WriteLine("ReviewOnlineProxy: RateReview entered");
				request = (RequestInfo) refDataPayload.RequestData;
				reviewInfo = (ReviewInfo) request.Arguments[0];

				ReviewInfo.ReviewRow trReview = reviewInfo.Review[0];
				rateReviewService.Url = UrlConverter.UpdateUrl(rateReviewService.Url,config.GetServerUrl(DefaultSystemIndentifiers.ReviewSystem));
				rateReviewService.Credentials = System.Net.CredentialCache.DefaultCredentials;
				Microsoft.Web.Services2.Security.Tokens.UsernameToken userToken = new 
					Microsoft.Web.Services2.Security.Tokens.UsernameToken(
					loginInstance.UserId.ToString(System.Globalization.CultureInfo.CurrentCulture.NumberFormat),
					loginInstance.AuthToken,
					Microsoft.Web.Services2.Security.Tokens.PasswordOption.SendPlainText);

				rateReviewService.RequestSoapContext.Security.Tokens.Clear();
				rateReviewService.RequestSoapContext.Security.Tokens.Add(userToken);
				rateReviewService.PreAuthenticate = true;
				
				System.Diagnostics.Trace.WriteLine("Creating review rating for server");
				// The request is built after the token is set, but nothing is sent until
				// RateReview is called on the next line.
				Ellavio.SOA.ServiceAgent.BluePrintRateReview.rateReview ratingsRequest = CreateReviewRating(reviewInfo, request);
				Ellavio.SOA.ServiceAgent.BluePrintRateReview.reviewConfirmation result = rateReviewService.RateReview(ratingsRequest);

				request.NewId = result.ReviewID;
				request.Success = true;
				request.FailureReason = null;
				request.Results = reviewInfo;
				System.Diagnostics.Trace.WriteLine("Rate Review Succeeded");
			}
			catch(Exception ex)
			{
				request.Success = false;
				request.FailureReason = ex.Message;
				System.Diagnostics.Trace.WriteLine("Rate Review Failed - " + ex.Message);
			}

			refDataPayload.Results = request;
			return refDataPayload;
		}

		#endregion  RateReview

		#region VerifyReviewRating

		/// <summary>
		/// Sends the current user's agreement with, or dispute of, the ratings on the first review
		/// in Arguments[0], along with the employee comments. Arguments[1] is the reason and
		/// Arguments[2] the role; the sub-action VerifyReviewRatingDispute marks a dispute. The
		/// role argument is read but does not change the request.
		/// </summary>
		public Payload VerifyReviewRating(Payload refDataPayload)
		{
			Ellavio.SOA.ServiceAgent.BluePrintVerifyRating.EmployeeReviews_VerifyRating_VerifyRatingPortWse verifyRatingService = 
				new Ellavio.SOA.ServiceAgent.BluePrintVerifyRating.EmployeeReviews_VerifyRating_VerifyRatingPortWse();

			RequestInfo request = null;
			ReviewInfo reviewInfo = null;
			
			try
			{
				request = (RequestInfo) refDataPayload.RequestData;
				reviewInfo = (ReviewInfo) request.Arguments[0];
				String reason = (String) request.Arguments[1];
				EmployeeRole role = (EmployeeRole) request.Arguments[2];

				bool disputed = false;
				if(request.RequestSubAction == (int) ActionEnum.VerifyReviewRatingDispute)
					disputed = true;

				ReviewInfo.ReviewRow trReview = reviewInfo.Review[0];
				verifyRatingService.Url = UrlConverter.UpdateUrl(verifyRatingService.Url,config.GetServerUrl(DefaultSystemIndentifiers.ReviewSystem));
				verifyRatingService.Credentials = System.Net.CredentialCache.DefaultCredentials;
				Microsoft.Web.Services2.Security.Tokens.UsernameToken userToken = new 
					Microsoft.Web.Services2.Security.Tokens.UsernameToken(
					loginInstance.UserId.ToString(System.Globalization.CultureInfo.CurrentCulture.NumberFormat),
					loginInstance.AuthToken,
					Microsoft.Web.Services2.Security.Tokens.PasswordOption.SendPlainText);

				verifyRatingService.RequestSoapContext.Security.Tokens.Clear();
				verifyRatingService.RequestSoapContext.Security.Tokens.Add(userToken);
				verifyRatingService.PreAuthenticate = true;
				
				
				// CreateVerifyRating fills the employee, review id and item ratings; the dispute
				// fields are added afterwards on the object it returns.
				Ellavio.SOA.ServiceAgent.BluePrintVerifyRating.verifyRating verifyRequest = 
					CreateVerifyRating(reviewInfo, request);

				verifyRequest.DisputeReason = reason;
				verifyRequest.RatingReview = 
					disputed? Ellavio.SOA.ServiceAgent.BluePrintVerifyRating.RatingReviewEnum.Disputed
					: Ellavio.SOA.ServiceAgent.BluePrintVerifyRating.RatingReviewEnum.Agreed;

				Ellavio.SOA.ServiceAgent.BluePrintVerifyRating.reviewConfirmation result = 
					verifyRatingService.VerifyRating(verifyRequest);

				request.NewId = result.ReviewID;
				request.Success = true;
				request.FailureReason = null;
				request.Results = reviewInfo;
			}
			catch(Exception ex)
			{
				request.Success = false;
				request.FailureReason = ex.Message;
			}

			refDataPayload.Results = request;
			return refDataPayload;
		}

		#endregion  VerifyReviewRating

		#region ProcessReview

		/// <summary>
		/// Sends HR processing of the first review in Arguments[0], with the salary change in
		/// Arguments[1] and the bonus payment in Arguments[2]. The current user is named as the HR
		/// representative.
		/// </summary>
		public Payload ProcessReview(Payload refDataPayload)
		{
			Ellavio.SOA.ServiceAgent.BluePrintProcessReview.EmployeeReviews_ProcessReview_ProcessReviewPortWse processReviewService = 
				new Ellavio.SOA.ServiceAgent.BluePrintProcessReview.EmployeeReviews_ProcessReview_ProcessReviewPortWse();

			RequestInfo request = null;
			ReviewInfo reviewInfo = null;
			
			try
			{
				request = (RequestInfo) refDataPayload.RequestData;
				reviewInfo = (ReviewInfo) request.Arguments[0];
				// Unboxing requires the boxed values to be Decimal exactly; a boxed int or double
				// throws InvalidCastException, and the call is reported as failed.
				Decimal salaryChange = (Decimal) request.Arguments[1];
				Decimal bonusPayment = (Decimal) request.Arguments[2];

				processReviewService.Url = UrlConverter.UpdateUrl(processReviewService.Url,config.GetServerUrl(DefaultSystemIndentifiers.ReviewSystem));
				processReviewService.Credentials = System.Net.CredentialCache.DefaultCredentials;
				Microsoft.Web.Services2.Security.Tokens.UsernameToken userToken = new 
					Microsoft.Web.Services2.Security.Tokens.UsernameToken(
					loginInstance.UserId.ToString(System.Globalization.CultureInfo.CurrentCulture.NumberFormat),
					loginInstance.AuthToken,
					Microsoft.Web.Services2.Security.Tokens.PasswordOption.SendPlainText);

				processReviewService.RequestSoapContext.Security.Tokens.Clear();
				processReviewService.RequestSoapContext.Security.Tokens.Add(userToken);
				processReviewService.PreAuthenticate = true;
				
				Ellavio.SOA.ServiceAgent.BluePrintProcessReview.processReview processRequest = new Ellavio.SOA.ServiceAgent.BluePrintProcessReview.processReview();
				processRequest.HRRepID = loginInstance.UserId;
				processRequest.ID = reviewInfo.Review[0].ReviewId;
				processRequest.BonusPayment = bonusPayment;
				// A zero amount is left out of the XML, so 0 and "no change" are sent the same
				// way, while 1500 or -200 are sent as given.
				processRequest.BonusPaymentSpecified = bonusPayment != 0;
				processRequest.SalaryChange = salaryChange;
				processRequest.SalaryChangeSpecified = salaryChange != 0;

				Ellavio.SOA.ServiceAgent.BluePrintProcessReview.reviewConfirmation result = 
					processReviewService.ProcessReview(processRequest);

				request.NewId = result.ReviewID;
				request.Success = true;
				request.FailureReason = null;
				request.Results = reviewInfo;
			}
			catch(Exception ex)
			{
				request.Success = false;
				request.FailureReason = ex.Message;
			}

			refDataPayload.Results = request;
			return refDataPayload;
		}

		#endregion  ProcessReview

		#endregion  Public Methods

		#region Private Methods

		/// <summary>
		/// Builds the rating request from row 0 of the Review table: its first employee row, its id
		/// and its manager comments, with the current user as manager. Every row in the ReviewItem
		/// table adds its id, rating and manager comments at the same index. The request parameter
		/// is not used.
		/// </summary>
		private Ellavio.SOA.ServiceAgent.BluePrintRateReview.rateReview  CreateReviewRating(ReviewInfo reviewInfo, RequestInfo request)
		{
			Ellavio.SOA.ServiceAgent.BluePrintRateReview.rateReview rateReview = null;
			rateReview = new Ellavio.SOA.ServiceAgent.BluePrintRateReview.rateReview();
			// GetEmployeeRows follows the data set relation from the review to its employee rows,
			// so a review with none throws here.
			rateReview.EmployeeID = reviewInfo.Review[0].GetEmployeeRows()[0].EmployeeId;
			rateReview.ReviewID = reviewInfo.Review[0].ReviewId;
			rateReview.Manager = new Ellavio.SOA.ServiceAgent.BluePrintRateReview.Manager();
			rateReview.Manager.ManagerID = loginInstance.UserId;
			rateReview.Manager.Comments = reviewInfo.Review[0].ManagerComments;

			// Items are read by position from the typed table, so the array order matches the
			// table's row order.
			rateReview.Items = new Ellavio.SOA.ServiceAgent.BluePrintRateReview.rateReviewItem[reviewInfo.ReviewItem.Rows.Count];
			for(int i = 0; i < reviewInfo.ReviewItem.Rows.Count; i++)
			{
				Ellavio.SOA.ServiceAgent.BluePrintRateReview.rateReviewItem itemRating = new Ellavio.SOA.ServiceAgent.BluePrintRateReview.rateReviewItem();
				ReviewInfo.ReviewItemRow item = reviewInfo.ReviewItem[i];
				itemRating.ID = item.ItemId;
				itemRating.Rating = item.Rating;
				itemRating.ManagerComments = item.ManagerComments;
				rateReview.Items[i] = itemRating;
			}
			return rateReview;
		}


		/// <summary>
		/// Builds the rating verification request with the current user as the employee, the first
		/// review's employee comments and id, and one entry per ReviewItem row carrying its id,
		/// rating and employee comments. The request parameter is not used.
		/// </summary>
		private Ellavio.SOA.ServiceAgent.BluePrintVerifyRating.verifyRating  CreateVerifyRating(ReviewInfo reviewInfo, RequestInfo request)
		{
			Ellavio.SOA.ServiceAgent.BluePrintVerifyRating.verifyRating verifyRating = null;
			verifyRating = new Ellavio.SOA.ServiceAgent.BluePrintVerifyRating.verifyRating();
			verifyRating.Employee = new Ellavio.SOA.ServiceAgent.BluePrintVerifyRating.Employee();
			// The employee id comes from the logged-in user, not from the review's Employee row as
			// in CreateReviewRating.
			verifyRating.Employee.ID = loginInstance.UserId;
			verifyRating.Employee.Comments = reviewInfo.Review[0].EmployeeComments;
			verifyRating.ReviewID = reviewInfo.Review[0].ReviewId;

			verifyRating.Items = new Ellavio.SOA.ServiceAgent.BluePrintVerifyRating.verifyRatingItem[reviewInfo.ReviewItem.Rows.Count];
			for(int i = 0; i < reviewInfo.ReviewItem.Rows.Count; i++)
			{
				Ellavio.SOA.ServiceAgent.BluePrintVerifyRating.verifyRatingItem itemVerification = new Ellavio.SOA.ServiceAgent.BluePrintVerifyRating.verifyRatingItem();
				ReviewInfo.ReviewItemRow item = reviewInfo.ReviewItem[i];
				itemVerification.ID = item.ItemId;
				itemVerification.Rating = item.Rating;
				itemVerification.EmployeeComments = item.EmployeeComments;
				verifyRating.Items[i] = itemVerification;
			}
			return verifyRating;
		}

		#endregion  Private Methods
	}
}

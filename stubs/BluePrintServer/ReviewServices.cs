// Stands in for the review system's web services (EmployeeReviews_*): a review is a Review element of
// the Reviews section, its StatusID a ReviewStatus number; each step sets the status it stands for.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace BluePrintServer
{
    public static class Reviews
    {
        public const string Ns = "http://Ellavio.EmployeeReviews/";
        // ReviewStatus numbers: Created 1 ... Completed 11.
        public const int Saved = 2, ConfirmCriteria = 3, CriteriaDisputed = 4, CriteriaConfirmed = 5, CriteriaAgreed = 6,
            Rated = 7, RatingsDisputed = 8, RatingsConfirmed = 9, Processing = 10;
        static readonly string[] Texts = { "", "Created", "Saved", "ConfirmCriteria", "CriteriaDisputed", "CriteriaConfirmed",
            "CriteriaAgreed", "Rated", "RatingsDisputed", "RatingsConfirmed", "Processing", "Completed" };

        public static string Text(XElement review) { return Texts[(int)review.Attribute("StatusID")]; }

        public static XElement Find(int id)
        {
            XElement review = Data.Find("Reviews", id);
            if (review == null)
                throw new ArgumentException("There is no review " + id + ".");
            return review;
        }

        /// <summary>HR in the review system (role 3 there).</summary>
        public static bool IsHR(int employeeId)
        {
            string system = Data.SystemId("ReviewSystem");
            XElement employee = Data.Find("Employees", employeeId);
            return employee != null && employee.Elements("Role").Any(role => (string)role.Attribute("SystemID") == system && (string)role.Attribute("RoleID") == "3");
        }

        /// <summary>Saves a review's criteria (a new review when there's no id) with the given status; gives its id.</summary>
        public static int Store(int? id, int employeeId, string first, string last, int managerId, DateTime start, bool bonus,
            string managerComments, IEnumerable<object[]> items, int status)
        {
            lock (Data.Root)
            {
                XElement review = id.HasValue ? Find(id.Value) : null;
                if (review == null)
                {
                    review = new XElement("Review", new XAttribute("ID", Data.All("Reviews").Select(existing => (int)existing.Attribute("ID")).DefaultIfEmpty(0).Max() + 1));
                    Data.Root.Element("Reviews").Add(review);
                }
                review.SetAttributeValue("EmployeeID", employeeId);
                review.SetAttributeValue("FirstName", first);
                review.SetAttributeValue("LastName", last);
                review.SetAttributeValue("ManagerID", managerId);
                review.SetAttributeValue("StartDate", start);
                review.SetAttributeValue("BonusReview", bonus);
                if (managerComments != null)
                    review.SetAttributeValue("ManagerComments", managerComments);
                review.SetAttributeValue("StatusID", status);
                review.Elements("Item").Remove();
                int position = 0;
                foreach (object[] item in items) // ItemID (a new item has none: its position), Description, Weighting, BonusItem, Goals
                {
                    position++;
                    review.Add(new XElement("Item", new XAttribute("ItemID", (int)item[0] > 0 ? (int)item[0] : position), new XAttribute("Description", item[1] ?? ""),
                        new XAttribute("Weighting", item[2]), new XAttribute("BonusItem", item[3]), new XAttribute("Goals", item[4] ?? "")));
                }
                return (int)review.Attribute("ID");
            }
        }

        /// <summary>Sets the review's status and the given attributes (a null value removes one); gives its id.</summary>
        public static int Set(int id, int status, params object[] nameValues)
        {
            lock (Data.Root)
            {
                XElement review = Find(id);
                review.SetAttributeValue("StatusID", status);
                for (int i = 0; i < nameValues.Length; i += 2)
                    review.SetAttributeValue((string)nameValues[i], nameValues[i + 1]);
                return id;
            }
        }

        public static XElement Item(int reviewId, int itemId)
        {
            return Find(reviewId).Elements("Item").Single(item => (int)item.Attribute("ItemID") == itemId);
        }
    }

    [WebService(Namespace = Reviews.Ns)]
    [WebServiceBinding(Name = "EmployeeReviews_GetReviews_WSGetReviewsPortSoap", Namespace = Reviews.Ns)]
    public class GetReviewsService : WebService
    {
        /// <summary>The reviews of the user as their employee, as their manager, or every review for HR.</summary>
        [WebMethod]
        [return: XmlElement("listOfReviews", Namespace = "http://EmployeeReviews.listOfReviews")]
        [SoapDocumentMethod(Reviews.Ns + "EmployeeReviews_GetReviews_WSGetReviewsPort/GetReviews", RequestNamespace = Reviews.Ns, ResponseNamespace = Reviews.Ns, ParameterStyle = SoapParameterStyle.Bare)]
        public Ellavio.SOA.ServiceAgent.BluePrintGetReviews.listOfReviews GetReviews([XmlElement(Namespace = "http://EllaVio.com/HRSystem")] Ellavio.SOA.ServiceAgent.BluePrintGetReviews.getReviews getReviews)
        {
            string by = getReviews.UserIDType == Ellavio.SOA.ServiceAgent.BluePrintGetReviews.EmployeeTypeEnum.Employee ? "EmployeeID" : "ManagerID";
            bool asHR = getReviews.UserIDType == Ellavio.SOA.ServiceAgent.BluePrintGetReviews.EmployeeTypeEnum.HR, isHR = asHR && Reviews.IsHR(getReviews.UserID);
            return new Ellavio.SOA.ServiceAgent.BluePrintGetReviews.listOfReviews
            {
                Reviews = Data.All("Reviews").Where(review => asHR ? isHR : (int)review.Attribute(by) == getReviews.UserID)
                    .Select(review => new Ellavio.SOA.ServiceAgent.BluePrintGetReviews.getReviewsItem
                    {
                        ID = (int)review.Attribute("ID"), SatusText = Reviews.Text(review),
                        Employee = new Ellavio.SOA.ServiceAgent.BluePrintGetReviews.GetReviewsEmployee { ID = (int)review.Attribute("EmployeeID"), FirstName = (string)review.Attribute("FirstName"), LastName = (string)review.Attribute("LastName") },
                        BonusReview = (bool)review.Attribute("BonusReview"), StartDate = (DateTime)review.Attribute("StartDate"), StartDateSpecified = true
                    }).ToArray()
            };
        }
    }

    [WebService(Namespace = Reviews.Ns)]
    [WebServiceBinding(Name = "EmployeeReviews_GetReview_GetReviewPortSoap", Namespace = Reviews.Ns)]
    public class GetReviewService : WebService
    {
        /// <summary>One review with its items; the overall rating is the weighted mean of the item ratings once rated.</summary>
        [WebMethod]
        [return: XmlElement("singleReview", Namespace = Data.HRSystemNamespace)]
        [SoapDocumentMethod(Reviews.Ns + "EmployeeReviews_GetReview_GetReviewPort/GetReview", RequestNamespace = Reviews.Ns, ResponseNamespace = Reviews.Ns, ParameterStyle = SoapParameterStyle.Bare)]
        public Ellavio.SOA.ServiceAgent.BluePrintGetReview.singleReview GetReview([XmlElement(Namespace = "http://EllaVio.com/HRSystem")] Ellavio.SOA.ServiceAgent.BluePrintGetReview.getReview getReview)
        {
            XElement review = Reviews.Find(getReview.ReviewID);
            XElement[] items = review.Elements("Item").ToArray();
            bool rated = items.Length > 0 && items.All(item => item.Attribute("Rating") != null) && items.Sum(item => (int)item.Attribute("Weighting")) > 0;
            return new Ellavio.SOA.ServiceAgent.BluePrintGetReview.singleReview
            {
                ReviewID = getReview.ReviewID,
                Status = new Ellavio.SOA.ServiceAgent.BluePrintGetReview.Status { StatusID = (int)review.Attribute("StatusID"), StatusText = Reviews.Text(review) },
                Employee = new Ellavio.SOA.ServiceAgent.BluePrintGetReview.Employee { EmployeeID = (int)review.Attribute("EmployeeID"), FirstName = (string)review.Attribute("FirstName"), LastName = (string)review.Attribute("LastName") },
                Dates = new Ellavio.SOA.ServiceAgent.BluePrintGetReview.Dates { StartDate = (DateTime)review.Attribute("StartDate") },
                BonusReview = (bool)review.Attribute("BonusReview"),
                Comments = Data.Read<Ellavio.SOA.ServiceAgent.BluePrintGetReview.Comments>(review),
                OverallRating = rated ? Math.Round((decimal)items.Sum(item => (int)item.Attribute("Rating") * (int)item.Attribute("Weighting")) / items.Sum(item => (int)item.Attribute("Weighting")), 2) : 0,
                OverallRatingSpecified = rated,
                Items = items.Select(stored =>
                {
                    Ellavio.SOA.ServiceAgent.BluePrintGetReview.Item item = Data.Read<Ellavio.SOA.ServiceAgent.BluePrintGetReview.Item>(stored);
                    item.RatingSpecified = stored.Attribute("Rating") != null;
                    item.Comments = Data.Read<Ellavio.SOA.ServiceAgent.BluePrintGetReview.Comments>(stored);
                    return item;
                }).ToArray()
            };
        }
    }

    [WebService(Namespace = Reviews.Ns)]
    [WebServiceBinding(Name = "EmployeeReviews_SaveReview_SaveReviewPortSoap", Namespace = Reviews.Ns)]
    public class SaveReviewService : WebService
    {
        [WebMethod]
        [return: XmlElement("reviewConfirmation", Namespace = Data.HRSystemNamespace)]
        [SoapDocumentMethod(Reviews.Ns + "EmployeeReviews_SaveReview_SaveReviewPort/SaveReview", RequestNamespace = Reviews.Ns, ResponseNamespace = Reviews.Ns)]
        public Ellavio.SOA.ServiceAgent.BluePrintSaveReview.reviewConfirmation SaveReview([XmlElement(Namespace = Data.HRSystemNamespace)] Ellavio.SOA.ServiceAgent.BluePrintSaveReview.saveReview saveReview)
        {
            return new Ellavio.SOA.ServiceAgent.BluePrintSaveReview.reviewConfirmation
            {
                ReviewID = Reviews.Store(saveReview.ReviewIDSpecified ? saveReview.ReviewID : (int?)null, saveReview.Employee.EmployeeID, saveReview.Employee.FirstName, saveReview.Employee.LastName,
                    saveReview.ManagerID, saveReview.Dates, saveReview.BonusReview, saveReview.ManagerComments,
                    (saveReview.Items ?? new Ellavio.SOA.ServiceAgent.BluePrintSaveReview.ShortItem[0]).Select(item => new object[] { item.ItemID, item.Description, item.Weighting, item.BonusItem, item.Goals }), Reviews.Saved)
            };
        }
    }

    [WebService(Namespace = Reviews.Ns)]
    [WebServiceBinding(Name = "EmployeeReviews_SubmitReview_SubmitReviewPortSoap", Namespace = Reviews.Ns)]
    public class SubmitReviewService : WebService
    {
        /// <summary>Saves the criteria and hands them to the employee to confirm.</summary>
        [WebMethod]
        [return: XmlElement("reviewConfirmation", Namespace = Data.HRSystemNamespace)]
        [SoapDocumentMethod(Reviews.Ns + "EmployeeReviews_SubmitReview_SubmitReviewPort/SubmitReview", RequestNamespace = Reviews.Ns, ResponseNamespace = Reviews.Ns)]
        public Ellavio.SOA.ServiceAgent.BluePrintSubmitReview.reviewConfirmation SubmitReview([XmlElement(Namespace = Data.HRSystemNamespace)] Ellavio.SOA.ServiceAgent.BluePrintSubmitReview.submitReview submitReview)
        {
            return new Ellavio.SOA.ServiceAgent.BluePrintSubmitReview.reviewConfirmation
            {
                ReviewID = Reviews.Store(submitReview.ReviewIDSpecified ? submitReview.ReviewID : (int?)null, submitReview.Employee.EmployeeID, submitReview.Employee.FirstName, submitReview.Employee.LastName,
                    submitReview.ManagerID, submitReview.Dates.StartDate, submitReview.BonusReview, null,
                    (submitReview.Items ?? new Ellavio.SOA.ServiceAgent.BluePrintSubmitReview.submitReviewItem[0]).Select(item => new object[] { item.ItemID, item.Description, item.Weighting, item.BonusItem, item.Goals }), Reviews.ConfirmCriteria)
            };
        }
    }

    [WebService(Namespace = Reviews.Ns)]
    [WebServiceBinding(Name = "EmployeeReviews_VerifyCriteria_VerifyCriteriaPortSoap", Namespace = Reviews.Ns)]
    public class VerifyCriteriaService : WebService
    {
        /// <summary>The employee confirms or HR agrees the criteria, or either disputes them: the employee's reason becomes
        /// the review's employee comments, HR's is kept as its HR comments.</summary>
        [WebMethod]
        [return: XmlElement("reviewConfirmation", Namespace = Data.HRSystemNamespace)]
        [SoapDocumentMethod(Reviews.Ns + "EmployeeReviews_VerifyCriteria_VerifyCriteriaPort/VerifyCriteria", RequestNamespace = Reviews.Ns, ResponseNamespace = Reviews.Ns)]
        public Ellavio.SOA.ServiceAgent.BluePrintVerifyCriteria.reviewConfirmation VerifyCriteria([XmlElement(Namespace = Data.HRSystemNamespace)] Ellavio.SOA.ServiceAgent.BluePrintVerifyCriteria.verifyCriteria verifyCriteria)
        {
            bool disputed = verifyCriteria.CriteriaReview == Ellavio.SOA.ServiceAgent.BluePrintVerifyCriteria.ReviewActionEnum.Disputed;
            int status = disputed ? Reviews.CriteriaDisputed : verifyCriteria.EmployeeIDSpecified ? Reviews.CriteriaConfirmed : Reviews.CriteriaAgreed;
            return new Ellavio.SOA.ServiceAgent.BluePrintVerifyCriteria.reviewConfirmation
            {
                ReviewID = disputed ? Reviews.Set(verifyCriteria.ReviewID, status, verifyCriteria.EmployeeIDSpecified ? "EmployeeComments" : "HRComments", verifyCriteria.DisputeReason) : Reviews.Set(verifyCriteria.ReviewID, status)
            };
        }
    }

    [WebService(Namespace = Reviews.Ns)]
    [WebServiceBinding(Name = "EmployeeReviews_RateReview_RateReviewPortSoap", Namespace = Reviews.Ns)]
    public class RateReviewService : WebService
    {
        /// <summary>The manager's rating and comments per item, and comments on the whole review.</summary>
        [WebMethod]
        [return: XmlElement("reviewConfirmation", Namespace = Data.HRSystemNamespace)]
        [SoapDocumentMethod(Reviews.Ns + "EmployeeReviews_RateReview_RateReviewPort/RateReview", RequestNamespace = Reviews.Ns, ResponseNamespace = Reviews.Ns)]
        public Ellavio.SOA.ServiceAgent.BluePrintRateReview.reviewConfirmation RateReview([XmlElement(Namespace = "http://EmployeeReviews.rateReview")] Ellavio.SOA.ServiceAgent.BluePrintRateReview.rateReview rateReview)
        {
            lock (Data.Root)
            {
                foreach (Ellavio.SOA.ServiceAgent.BluePrintRateReview.rateReviewItem rating in rateReview.Items ?? new Ellavio.SOA.ServiceAgent.BluePrintRateReview.rateReviewItem[0])
                {
                    XElement item = Reviews.Item(rateReview.ReviewID, rating.ID);
                    item.SetAttributeValue("Rating", rating.Rating);
                    item.SetAttributeValue("ManagerComments", rating.ManagerComments);
                }
                return new Ellavio.SOA.ServiceAgent.BluePrintRateReview.reviewConfirmation { ReviewID = Reviews.Set(rateReview.ReviewID, Reviews.Rated, "ManagerComments", rateReview.Manager.Comments) };
            }
        }
    }

    [WebService(Namespace = Reviews.Ns)]
    [WebServiceBinding(Name = "EmployeeReviews_VerifyRating_VerifyRatingPortSoap", Namespace = Reviews.Ns)]
    public class VerifyRatingService : WebService
    {
        /// <summary>The employee confirms or disputes the ratings, with comments per item; a dispute's reason becomes the
        /// review's employee comments.</summary>
        [WebMethod]
        [return: XmlElement("reviewConfirmation", Namespace = Data.HRSystemNamespace)]
        [SoapDocumentMethod(Reviews.Ns + "EmployeeReviews_VerifyRating_VerifyRatingPort/VerifyRating", RequestNamespace = Reviews.Ns, ResponseNamespace = Reviews.Ns)]
        public Ellavio.SOA.ServiceAgent.BluePrintVerifyRating.reviewConfirmation VerifyRating([XmlElement(Namespace = "http://EmployeeReviews.verifyRating")] Ellavio.SOA.ServiceAgent.BluePrintVerifyRating.verifyRating verifyRating)
        {
            bool disputed = verifyRating.RatingReview == Ellavio.SOA.ServiceAgent.BluePrintVerifyRating.RatingReviewEnum.Disputed;
            lock (Data.Root)
            {
                foreach (Ellavio.SOA.ServiceAgent.BluePrintVerifyRating.verifyRatingItem item in verifyRating.Items ?? new Ellavio.SOA.ServiceAgent.BluePrintVerifyRating.verifyRatingItem[0])
                    Reviews.Item(verifyRating.ReviewID, item.ID).SetAttributeValue("EmployeeComments", item.EmployeeComments);
                return new Ellavio.SOA.ServiceAgent.BluePrintVerifyRating.reviewConfirmation
                {
                    ReviewID = Reviews.Set(verifyRating.ReviewID, disputed ? Reviews.RatingsDisputed : Reviews.RatingsConfirmed, "EmployeeComments", disputed ? verifyRating.DisputeReason : verifyRating.Employee?.Comments)
                };
            }
        }
    }

    [WebService(Namespace = Reviews.Ns)]
    [WebServiceBinding(Name = "EmployeeReviews_ProcessReview_ProcessReviewPortSoap", Namespace = Reviews.Ns)]
    public class ProcessReviewService : WebService
    {
        /// <summary>HR hands the review to payroll with the salary change and bonus granted.</summary>
        [WebMethod]
        [return: XmlElement("reviewConfirmation", Namespace = Data.HRSystemNamespace)]
        [SoapDocumentMethod(Reviews.Ns + "EmployeeReviews_ProcessReview_ProcessReviewPort/ProcessReview", RequestNamespace = Reviews.Ns, ResponseNamespace = Reviews.Ns)]
        public Ellavio.SOA.ServiceAgent.BluePrintProcessReview.reviewConfirmation ProcessReview([XmlElement(Namespace = Data.HRSystemNamespace)] Ellavio.SOA.ServiceAgent.BluePrintProcessReview.processReview processReview)
        {
            return new Ellavio.SOA.ServiceAgent.BluePrintProcessReview.reviewConfirmation
            {
                ReviewID = Reviews.Set(processReview.ID, Reviews.Processing, "HRRepID", processReview.HRRepID, "SalaryChange", processReview.SalaryChangeSpecified ? (object)processReview.SalaryChange : null,
                    "BonusPayment", processReview.BonusPaymentSpecified ? (object)processReview.BonusPayment : null)
            };
        }
    }
}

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
using GRs = Ellavio.SOA.ServiceAgent.BluePrintGetReviews;
using GR = Ellavio.SOA.ServiceAgent.BluePrintGetReview;
using SR = Ellavio.SOA.ServiceAgent.BluePrintSaveReview;
using SU = Ellavio.SOA.ServiceAgent.BluePrintSubmitReview;
using VC = Ellavio.SOA.ServiceAgent.BluePrintVerifyCriteria;
using RR = Ellavio.SOA.ServiceAgent.BluePrintRateReview;
using VR = Ellavio.SOA.ServiceAgent.BluePrintVerifyRating;
using PR = Ellavio.SOA.ServiceAgent.BluePrintProcessReview;

namespace BluePrintServer
{
    public static class Reviews
    {
        public const string Ns = "http://Ellavio.EmployeeReviews/", Hr = "http://EllaVio.HRSystem";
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
            string system = (string)Data.All("Systems").Single(s => (string)s.Attribute("Name") == "ReviewSystem").Attribute("ID");
            XElement e = Data.Find("Employees", employeeId);
            return e != null && e.Elements("Role").Any(r => (string)r.Attribute("SystemID") == system && (string)r.Attribute("RoleID") == "3");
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
                    review = new XElement("Review", new XAttribute("ID", Data.All("Reviews").Select(r => (int)r.Attribute("ID")).DefaultIfEmpty(0).Max() + 1));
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
                int n = 0;
                foreach (object[] i in items) // ItemID (a new item has none: its position), Description, Weighting, BonusItem, Goals
                {
                    n++;
                    review.Add(new XElement("Item", new XAttribute("ItemID", (int)i[0] > 0 ? (int)i[0] : n), new XAttribute("Description", i[1] ?? ""),
                        new XAttribute("Weighting", i[2]), new XAttribute("BonusItem", i[3]), new XAttribute("Goals", i[4] ?? "")));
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
            return Find(reviewId).Elements("Item").Single(i => (int)i.Attribute("ItemID") == itemId);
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
        public GRs.listOfReviews GetReviews([XmlElement(Namespace = "http://EllaVio.com/HRSystem")] GRs.getReviews getReviews)
        {
            GRs.getReviews q = getReviews;
            string by = q.UserIDType == GRs.EmployeeTypeEnum.Employee ? "EmployeeID" : "ManagerID";
            bool hr = q.UserIDType == GRs.EmployeeTypeEnum.HR, isHR = hr && Reviews.IsHR(q.UserID);
            return new GRs.listOfReviews
            {
                Reviews = Data.All("Reviews").Where(r => hr ? isHR : (int)r.Attribute(by) == q.UserID)
                    .Select(r => new GRs.getReviewsItem
                    {
                        ID = (int)r.Attribute("ID"), SatusText = Reviews.Text(r),
                        Employee = new GRs.GetReviewsEmployee { ID = (int)r.Attribute("EmployeeID"), FirstName = (string)r.Attribute("FirstName"), LastName = (string)r.Attribute("LastName") },
                        BonusReview = (bool)r.Attribute("BonusReview"), StartDate = (DateTime)r.Attribute("StartDate"), StartDateSpecified = true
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
        [return: XmlElement("singleReview", Namespace = Reviews.Hr)]
        [SoapDocumentMethod(Reviews.Ns + "EmployeeReviews_GetReview_GetReviewPort/GetReview", RequestNamespace = Reviews.Ns, ResponseNamespace = Reviews.Ns, ParameterStyle = SoapParameterStyle.Bare)]
        public GR.singleReview GetReview([XmlElement(Namespace = "http://EllaVio.com/HRSystem")] GR.getReview getReview)
        {
            XElement r = Reviews.Find(getReview.ReviewID);
            XElement[] items = r.Elements("Item").ToArray();
            bool rated = items.Length > 0 && items.All(i => i.Attribute("Rating") != null) && items.Sum(i => (int)i.Attribute("Weighting")) > 0;
            return new GR.singleReview
            {
                ReviewID = getReview.ReviewID,
                Status = new GR.Status { StatusID = (int)r.Attribute("StatusID"), StatusText = Reviews.Text(r) },
                Employee = new GR.Employee { EmployeeID = (int)r.Attribute("EmployeeID"), FirstName = (string)r.Attribute("FirstName"), LastName = (string)r.Attribute("LastName") },
                Dates = new GR.Dates { StartDate = (DateTime)r.Attribute("StartDate") },
                BonusReview = (bool)r.Attribute("BonusReview"),
                Comments = Data.Read<GR.Comments>(r),
                OverallRating = rated ? Math.Round((decimal)items.Sum(i => (int)i.Attribute("Rating") * (int)i.Attribute("Weighting")) / items.Sum(i => (int)i.Attribute("Weighting")), 2) : 0,
                OverallRatingSpecified = rated,
                Items = items.Select(i =>
                {
                    GR.Item item = Data.Read<GR.Item>(i);
                    item.RatingSpecified = i.Attribute("Rating") != null;
                    item.Comments = Data.Read<GR.Comments>(i);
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
        [return: XmlElement("reviewConfirmation", Namespace = Reviews.Hr)]
        [SoapDocumentMethod(Reviews.Ns + "EmployeeReviews_SaveReview_SaveReviewPort/SaveReview", RequestNamespace = Reviews.Ns, ResponseNamespace = Reviews.Ns)]
        public SR.reviewConfirmation SaveReview([XmlElement(Namespace = Reviews.Hr)] SR.saveReview saveReview)
        {
            SR.saveReview s = saveReview;
            return new SR.reviewConfirmation
            {
                ReviewID = Reviews.Store(s.ReviewIDSpecified ? s.ReviewID : (int?)null, s.Employee.EmployeeID, s.Employee.FirstName, s.Employee.LastName,
                    s.ManagerID, s.Dates, s.BonusReview, s.ManagerComments,
                    (s.Items ?? new SR.ShortItem[0]).Select(i => new object[] { i.ItemID, i.Description, i.Weighting, i.BonusItem, i.Goals }), Reviews.Saved)
            };
        }
    }

    [WebService(Namespace = Reviews.Ns)]
    [WebServiceBinding(Name = "EmployeeReviews_SubmitReview_SubmitReviewPortSoap", Namespace = Reviews.Ns)]
    public class SubmitReviewService : WebService
    {
        /// <summary>Saves the criteria and hands them to the employee to confirm.</summary>
        [WebMethod]
        [return: XmlElement("reviewConfirmation", Namespace = Reviews.Hr)]
        [SoapDocumentMethod(Reviews.Ns + "EmployeeReviews_SubmitReview_SubmitReviewPort/SubmitReview", RequestNamespace = Reviews.Ns, ResponseNamespace = Reviews.Ns)]
        public SU.reviewConfirmation SubmitReview([XmlElement(Namespace = Reviews.Hr)] SU.submitReview submitReview)
        {
            SU.submitReview s = submitReview;
            return new SU.reviewConfirmation
            {
                ReviewID = Reviews.Store(s.ReviewIDSpecified ? s.ReviewID : (int?)null, s.Employee.EmployeeID, s.Employee.FirstName, s.Employee.LastName,
                    s.ManagerID, s.Dates.StartDate, s.BonusReview, null,
                    (s.Items ?? new SU.submitReviewItem[0]).Select(i => new object[] { i.ItemID, i.Description, i.Weighting, i.BonusItem, i.Goals }), Reviews.ConfirmCriteria)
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
        [return: XmlElement("reviewConfirmation", Namespace = Reviews.Hr)]
        [SoapDocumentMethod(Reviews.Ns + "EmployeeReviews_VerifyCriteria_VerifyCriteriaPort/VerifyCriteria", RequestNamespace = Reviews.Ns, ResponseNamespace = Reviews.Ns)]
        public VC.reviewConfirmation VerifyCriteria([XmlElement(Namespace = Reviews.Hr)] VC.verifyCriteria verifyCriteria)
        {
            VC.verifyCriteria v = verifyCriteria;
            bool disputed = v.CriteriaReview == VC.ReviewActionEnum.Disputed;
            int status = disputed ? Reviews.CriteriaDisputed : v.EmployeeIDSpecified ? Reviews.CriteriaConfirmed : Reviews.CriteriaAgreed;
            return new VC.reviewConfirmation
            {
                ReviewID = disputed ? Reviews.Set(v.ReviewID, status, v.EmployeeIDSpecified ? "EmployeeComments" : "HRComments", v.DisputeReason) : Reviews.Set(v.ReviewID, status)
            };
        }
    }

    [WebService(Namespace = Reviews.Ns)]
    [WebServiceBinding(Name = "EmployeeReviews_RateReview_RateReviewPortSoap", Namespace = Reviews.Ns)]
    public class RateReviewService : WebService
    {
        /// <summary>The manager's rating and comments per item, and comments on the whole review.</summary>
        [WebMethod]
        [return: XmlElement("reviewConfirmation", Namespace = Reviews.Hr)]
        [SoapDocumentMethod(Reviews.Ns + "EmployeeReviews_RateReview_RateReviewPort/RateReview", RequestNamespace = Reviews.Ns, ResponseNamespace = Reviews.Ns)]
        public RR.reviewConfirmation RateReview([XmlElement(Namespace = "http://EmployeeReviews.rateReview")] RR.rateReview rateReview)
        {
            lock (Data.Root)
            {
                foreach (RR.rateReviewItem i in rateReview.Items ?? new RR.rateReviewItem[0])
                {
                    XElement item = Reviews.Item(rateReview.ReviewID, i.ID);
                    item.SetAttributeValue("Rating", i.Rating);
                    item.SetAttributeValue("ManagerComments", i.ManagerComments);
                }
                return new RR.reviewConfirmation { ReviewID = Reviews.Set(rateReview.ReviewID, Reviews.Rated, "ManagerComments", rateReview.Manager.Comments) };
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
        [return: XmlElement("reviewConfirmation", Namespace = Reviews.Hr)]
        [SoapDocumentMethod(Reviews.Ns + "EmployeeReviews_VerifyRating_VerifyRatingPort/VerifyRating", RequestNamespace = Reviews.Ns, ResponseNamespace = Reviews.Ns)]
        public VR.reviewConfirmation VerifyRating([XmlElement(Namespace = "http://EmployeeReviews.verifyRating")] VR.verifyRating verifyRating)
        {
            VR.verifyRating v = verifyRating;
            bool disputed = v.RatingReview == VR.RatingReviewEnum.Disputed;
            lock (Data.Root)
            {
                foreach (VR.verifyRatingItem i in v.Items ?? new VR.verifyRatingItem[0])
                    Reviews.Item(v.ReviewID, i.ID).SetAttributeValue("EmployeeComments", i.EmployeeComments);
                return new VR.reviewConfirmation
                {
                    ReviewID = Reviews.Set(v.ReviewID, disputed ? Reviews.RatingsDisputed : Reviews.RatingsConfirmed, "EmployeeComments", disputed ? v.DisputeReason : v.Employee?.Comments)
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
        [return: XmlElement("reviewConfirmation", Namespace = Reviews.Hr)]
        [SoapDocumentMethod(Reviews.Ns + "EmployeeReviews_ProcessReview_ProcessReviewPort/ProcessReview", RequestNamespace = Reviews.Ns, ResponseNamespace = Reviews.Ns)]
        public PR.reviewConfirmation ProcessReview([XmlElement(Namespace = Reviews.Hr)] PR.processReview processReview)
        {
            PR.processReview p = processReview;
            return new PR.reviewConfirmation
            {
                ReviewID = Reviews.Set(p.ID, Reviews.Processing, "HRRepID", p.HRRepID, "SalaryChange", p.SalaryChangeSpecified ? (object)p.SalaryChange : null,
                    "BonusPayment", p.BonusPaymentSpecified ? (object)p.BonusPayment : null)
            };
        }
    }
}

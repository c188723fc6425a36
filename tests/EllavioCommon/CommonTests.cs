using System;
using System.Data;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;
using Ellavio.Common;
using Ellavio.Services.CommandLib;
using Xunit;

namespace Ellavio.Common.Tests
{
    public class CommonTests
    {
        [Fact]
        public void UpdateUrlTakesSchemeHostAndPortFromTheServerAndKeepsThePath()
        {
            string proxyDefault = "http://hrserver.example/Employee Services/FindEmployeeService.asmx";

            Assert.Equal("https://localhost:8080/Employee Services/FindEmployeeService.asmx",
                UrlConverter.UpdateUrl(proxyDefault, new Uri("https://localhost:8080/")));
            Assert.Equal(proxyDefault, UrlConverter.UpdateUrl(proxyDefault, null));
        }

        [Fact]
        public void ServiceAgentExceptionKeepsItsTypeThroughSerialization()
        {
            BinaryFormatter formatter = new BinaryFormatter();
            MemoryStream stream = new MemoryStream();
            formatter.Serialize(stream, new ServiceAgentException("Invalid Role", null, ServiceAgentExceptionType.NotAuthenticated));
            stream.Position = 0;

            ServiceAgentException copy = (ServiceAgentException)formatter.Deserialize(stream);

            Assert.Equal(ServiceAgentExceptionType.InvalidRole, copy.ExceptionType);
            Assert.Equal("Invalid Role", copy.Message);
        }

        [Fact]
        public void ADataSetKeepsItsNestedRowsThroughSerialization()
        {
            CurrentEmployeeInfo info = new CurrentEmployeeInfo();
            CurrentEmployeeInfo.RolesRow roles = info.Roles.AddRolesRow(info.SAOSystem.AddSAOSystemRow(2, "Review", ""));
            info.Role.AddRoleRow((int)EmployeeRole.Manager, "Manager", "", roles);
            BinaryFormatter formatter = new BinaryFormatter();
            MemoryStream stream = new MemoryStream();
            formatter.Serialize(stream, info);
            stream.Position = 0;

            CurrentEmployeeInfo copy = (CurrentEmployeeInfo)formatter.Deserialize(stream);

            Assert.Equal(2, copy.Role[0].RolesRow.SAOSystemRow.Id);
        }

        [Fact]
        public void NamesTheCodeComparesHaveEqualNumbers()
        {
            Assert.Equal((int)ReviewSubAction.DisputeCriteria, (int)ActionEnum.VerifyReviewCriteriaDispute);
            Assert.Equal((int)ReviewSubAction.DisputeReviewRating, (int)ActionEnum.VerifyReviewRatingDispute);
            Assert.Equal(RequestAction.Create, RequestAction.InsertRow);
            Assert.Equal(RequestAction.Modify, RequestAction.UpdateRow);
            Assert.Equal(RequestAction.RequestData, RequestAction.View);
            Assert.Equal(RequestCategory.Connection, RequestCategory.Operation);
            Assert.Equal(RequestCategory.Session, RequestCategory.Login);
        }

        [Fact]
        public void ReviewInfoGoesToXmlInItsNamespaceAndBack()
        {
            ReviewInfo reviews = new ReviewInfo();
            ReviewInfo.ReviewListRow list = reviews.ReviewList.AddReviewListRow();
            ReviewInfo.ReviewRow review = reviews.Review.NewReviewRow();
            review.ReviewListRow = list;
            review.ReviewId = 7;
            review.Status = (int)ReviewStatus.Saved;
            review.StatusText = "Saved";
            review.StartDate = new DateTime(2005, 3, 1);
            reviews.Review.AddReviewRow(review);
            ReviewInfo.ItemListRow items = reviews.ItemList.NewItemListRow();
            items.ReviewRow = review;
            reviews.ItemList.AddItemListRow(items);
            ReviewInfo.ReviewItemRow item = reviews.ReviewItem.NewReviewItemRow();
            item.ItemListRow = items;
            item.ItemId = 3;
            item.Goals = "Ship it";
            reviews.ReviewItem.AddReviewItemRow(item);

            XmlDocument xml = new XmlDocument();
            xml.LoadXml(reviews.GetXml());
            XmlNamespaceManager ns = new XmlNamespaceManager(xml.NameTable);
            ns.AddNamespace("r", "http://Ellavio/ReviewInfo.xsd");
            Assert.Equal("Ship it", xml.SelectSingleNode("/r:ReviewInfo/r:ReviewList/r:Review[r:ReviewId='7']/r:ItemList/r:ReviewItem/r:Goals", ns).InnerText);

            ReviewInfo copy = new ReviewInfo();
            copy.ReadXml(new StringReader(xml.OuterXml));
            ReviewInfo.ReviewRow read = copy.Review[0];
            Assert.Equal(7, read.ReviewId);
            Assert.True(read.IsCompletionDateNull());
            Assert.Equal(3, read.GetItemListRows()[0].GetReviewItemRows()[0].ItemId);
        }

        [Fact]
        public void ExpenseReportInfoGoesToXmlInItsNamespaceAndBack()
        {
            ExpenseReportInfo reports = new ExpenseReportInfo();
            ExpenseReportInfo.ExpenseReportsRow all = reports.ExpenseReports.AddExpenseReportsRow();
            ExpenseReportInfo.ReportRow report = reports.Report.NewReportRow();
            report.ExpenseReportsRow = all;
            report.Id = 5;
            report.Title = "Trip";
            reports.Report.AddReportRow(report);
            ExpenseReportInfo.ItemsRow items = reports.Items.NewItemsRow();
            items.ReportRow = report;
            reports.Items.AddItemsRow(items);
            ExpenseReportInfo._ItemRow item = reports._Item.New_ItemRow();
            item.ItemsRow = items;
            item.Total = 12.5m;
            reports._Item.Add_ItemRow(item);

            XmlDocument xml = new XmlDocument();
            xml.LoadXml(reports.GetXml());
            XmlNamespaceManager ns = new XmlNamespaceManager(xml.NameTable);
            ns.AddNamespace("c", "http://Ellavio/ExpenseReport.xsd");
            Assert.Equal("12.5", xml.SelectSingleNode("/c:ExpenseReportInfo/c:ExpenseReports/c:Report[c:Id='5']/c:Items/c:Item/c:Total", ns).InnerText);

            ExpenseReportInfo copy = new ExpenseReportInfo();
            copy.ReadXml(new StringReader(xml.OuterXml));
            Assert.Equal("Trip", copy.Report[0].Title);
            Assert.Equal(12.5m, copy.Report[0].GetItemsRows()[0].GetItemRows()[0].Total);
            // The Outlook Today page adds these columns to the report table it shows.
            foreach (string column in new[] { "EmployeeId", "Amount", "StatusCode", "StatusText", "Submitted" })
                copy.Report.Columns.Add(column, typeof(string));
        }

        [Fact]
        public void ConfigurationRowsAreFoundBySystemId()
        {
            ServiceAgentConfiguration config = new ServiceAgentConfiguration();
            config.SystemInfo.AddSystemInfoRow(DefaultSystemIndentifiers.ReviewSystem, "localhost", 8080);
            config.CacheInfo.AddCacheInfoRow(DefaultSystemIndentifiers.ReviewSystem, 10);

            Assert.Equal(8080, config.SystemInfo.FindBySystemId(DefaultSystemIndentifiers.ReviewSystem).Port);
            Assert.Equal(10, config.CacheInfo.FindBySystemId(DefaultSystemIndentifiers.ReviewSystem).CacheExpiration);
            Assert.Null(config.SystemInfo.FindBySystemId(DefaultSystemIndentifiers.TaskSystem));
        }

        [Fact]
        public void ACategoryIdCanBeAddedOnlyOnce()
        {
            CategoryInfo categories = new CategoryInfo();
            categories.Category.AddCategoryRow("1", "Bikes", "", "", "", categories.CategoryList.AddCategoryListRow());

            Assert.Throws<ConstraintException>(() =>
                categories.Category.AddCategoryRow("1", "Bikes", "", "", "", categories.CategoryList[0]));
        }
    }
}

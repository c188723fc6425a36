/*
 * Runs the server side of expense reports for the offline block by calling WSE services on the
 * expense report servers. Reads take a ReferenceCacheDataPayload, put a typed dataset into the
 * RequestInfo of its data definition, and return it through UpdateDataToReturn. Writes (save,
 * submit, authorize) take the RequestInfo from RequestData and send the first report of
 * Arguments[0]. They then read that report back through AsOnServer, so both Results and
 * Arguments[0] show the server's state. GetReportsForRole and AsOnServer share AddReport, which
 * turns one server report into linked rows. Prepare readies every client, and Value<T> reads
 * nullable columns.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Globalization;

using Microsoft.ApplicationBlocks.SmartClient.Offline;

using Ellavio.Common;

namespace Ellavio.SOA.ServiceAgent
{
	/// <summary>
	/// Online methods for expense reports, run by the offline block for ExpenseReportServiceAgent.
	/// Each one records its outcome in the RequestInfo instead of throwing.
	/// </summary>
	public class ExpenseReportOnlineProxy
	{
		/// <summary>
		/// The user id and token are used by Prepare and by every request naming the employee;
		/// config supplies server addresses.
		/// </summary>
		private UserLogin loginInstance;
		private SystemConfigurationInfo config;

		public ExpenseReportOnlineProxy()
		{
			loginInstance = UserLogin.Instance;
			config = SystemConfigurationInfo.Instance;
		}

		public Payload GetExpenseReportItemTypes(Payload refPayload)
		{
			ReferenceCacheDataPayload cachePayload = refPayload as ReferenceCacheDataPayload;
			RequestInfo request = (RequestInfo)cachePayload.DataDefinition.AssociatedRequestData;

			try
			{
				BluePrintGetExpenseReportItemTypes.ExpenseReportOrchestration_GetItemTypes_WSGetItemTypesPortWse service = new BluePrintGetExpenseReportItemTypes.ExpenseReportOrchestration_GetItemTypes_WSGetItemTypesPortWse();
				// Item types come from the item system's server; every other call here goes to
				// ExpenseReportSystem.
				Prepare(service, DefaultSystemIndentifiers.ExpenseReportItemSystem);
				BluePrintGetExpenseReportItemTypes.listOfItemTypes response = service.GetItemTypes(new BluePrintGetExpenseReportItemTypes.getItemTypes());

				ExpReportItemTypes results = new ExpReportItemTypes();
				// A null ItemTypes list gives an empty table and still counts as a success.
				if (response.ItemTypes != null)
				{
					foreach (BluePrintGetExpenseReportItemTypes.ItemType type in response.ItemTypes)
						results.ItemType.AddItemTypeRow(type.ID, type.Name);
				}

				request.Results = results;
				request.Success = true;
			}
			catch (Exception e)
			{
				Trace.WriteLine("GetExpenseReportItemTypes Proxy exiting with failure: " + e.Message);
				request.Success = false;
				request.FailureReason = e.Message;
			}

			cachePayload.UpdateDataToReturn(request);
			return cachePayload;
		}

		/// <summary>
		/// The logged-in employee's payroll transactions of the last three months.
		/// </summary>
		public Payload GetExpenseReportTransactions(Payload refPayload)
		{
			ReferenceCacheDataPayload cachePayload = refPayload as ReferenceCacheDataPayload;
			RequestInfo request = (RequestInfo)cachePayload.DataDefinition.AssociatedRequestData;

			try
			{
				BluePrintGetTransactions.GetTransactionsServiceWse service = new BluePrintGetTransactions.GetTransactionsServiceWse();
				Prepare(service, DefaultSystemIndentifiers.ExpenseReportSystem);
				BluePrintGetTransactions.GetTransactionsRequest transactionsRequest = new BluePrintGetTransactions.GetTransactionsRequest();
				transactionsRequest.Employee = new BluePrintGetTransactions.GetTransactionsRequestEmployee();
				transactionsRequest.Employee.ID = loginInstance.UserId;
				transactionsRequest.Dates = new BluePrintGetTransactions.GetTransactionsRequestDates();
				// From is midnight of the same day three months back, and To is the current time.
				// A call at 10:30 therefore covers that midnight up to 10:30 today.
				transactionsRequest.Dates.From = DateTime.Today.AddMonths(-3);
				transactionsRequest.Dates.To = DateTime.Now;
				BluePrintGetTransactions.GetTransactionsResponseTransaction[] response = service.GetTransactions(transactionsRequest);

				ExpReportTransactionInfo results = new ExpReportTransactionInfo();
				// The service returns the transactions array itself, so a null answer gives an
				// empty table, not a failure.
				if (response != null)
				{
					foreach (BluePrintGetTransactions.GetTransactionsResponseTransaction transaction in response)
						results.Transaction.AddTransactionRow(transaction.Date, transaction.Description, transaction.Amount);
				}

				request.Results = results;
				request.Success = true;
			}
			catch (Exception e)
			{
				Trace.WriteLine("GetExpenseReportTransactions Proxy exiting with failure: " + e.Message);
				request.Success = false;
				request.FailureReason = e.Message;
			}

			cachePayload.UpdateDataToReturn(request);
			return cachePayload;
		}

		/// <summary>
		/// The user's own reports, then those the user must act on as a manager or an accountant,
		/// each with its items and a Role row naming the role it is listed under.
		/// </summary>
		public Payload GetExpenseReports(Payload refPayload)
		{
			ReferenceCacheDataPayload cachePayload = refPayload as ReferenceCacheDataPayload;
			RequestInfo request = (RequestInfo)cachePayload.DataDefinition.AssociatedRequestData;

			try
			{
				ExpenseReportInfo reportInfo = new ExpenseReportInfo();
				// Always present: the agent hangs reports saved later under the first one.
				ExpenseReportInfo.ExpenseReportsRow listRow = reportInfo.ExpenseReports.AddExpenseReportsRow();

				// The Employee role is always queried. Manager and Accountant are queried only
				// when the cached roles hold a row whose Id is that enum value cast to int. A null
				// roles table yields just the user's own reports.
				CurrentEmployeeInfo.RoleDataTable roles = CurrentEmployeeAgent.GetCurrentRoles();
				foreach (EmployeeRole role in new EmployeeRole[] {EmployeeRole.Employee, EmployeeRole.Manager, EmployeeRole.Accountant})
				{
					if (role == EmployeeRole.Employee || (roles != null && roles.Select("Id = " + (int)role).Length > 0))
						GetReportsForRole(reportInfo, listRow, role);
				}

				request.Results = reportInfo;
				request.Success = true;
			}
			catch (Exception e)
			{
				Trace.WriteLine("GetExpenseReports Proxy exiting with failure: " + e.Message);
				request.Success = false;
				request.FailureReason = e.Message;
			}

			cachePayload.UpdateDataToReturn(request);
			return cachePayload;
		}

		public Payload SaveReport(Payload refDataPayload)
		{
			// DateTime.MinValue is the marker SendReport reads as "not submitted".
			return SendReport(refDataPayload, DateTime.MinValue);
		}

		/// <summary>
		/// A submit is a SaveReport whose SubmittedDate is the time of submitting (a save sends
		/// DateTime.MinValue): the server marks a report with a SubmittedDate Submitted, else Saved.
		/// </summary>
		public Payload SubmitExpenseReport(Payload refDataPayload)
		{
			return SendReport(refDataPayload, DateTime.Now);
		}

		/// <summary>
		/// Arguments {report, reason, EmployeeRole}: the manager's or the accountant's approval, or
		/// refusal with the reason, as the sub action says.
		/// </summary>
		public Payload AuthorizeExpenseReport(Payload refDataPayload)
		{
			// Writes read the RequestInfo from RequestData, not from the data definition, and
			// return it in the payload's Results.
			RequestInfo request = (RequestInfo)refDataPayload.RequestData;

			try
			{
				ExpenseReportInfo reportInfo = (ExpenseReportInfo)request.Arguments[0];
				// Only the first Report row is sent. Its items are every row of the dataset's
				// _Item table.
				ExpenseReportInfo.ReportRow reportRow = reportInfo.Report[0];

				BluePrintAuthorizeReport.authorizeReport authorizeRequest = new BluePrintAuthorizeReport.authorizeReport();
				authorizeRequest.ID = reportRow.Id;
				authorizeRequest.Title = Value<string>(reportRow, "Title");
				// The report owner is taken from the report's first Employee row, while the
				// authorizer is the logged-in user.
				authorizeRequest.EmployeeID = reportRow.GetEmployeeRows()[0].Id;
				authorizeRequest.Authorization = new BluePrintAuthorizeReport.Authorization();
				authorizeRequest.Authorization.EmployeeID = loginInstance.UserId;
				// The EmployeeRole in Arguments[2] is converted by name, so its name must also
				// exist in the service's EmployeeTypeEnum. It is cast back to EmployeeRole further
				// down.
				authorizeRequest.Authorization.EmployeeIDType = (BluePrintAuthorizeReport.EmployeeTypeEnum)Enum.Parse(typeof(BluePrintAuthorizeReport.EmployeeTypeEnum), request.Arguments[2].ToString());
				// Only the two Authorize sub actions approve; every other sub action declines.
				bool approved = request.RequestSubAction == (int)ExpenseReportModifyActionType.AuthorizeFromManager
					|| request.RequestSubAction == (int)ExpenseReportModifyActionType.AuthorizeFromAccounting;
				authorizeRequest.Authorization.Status = approved ? BluePrintAuthorizeReport.ReportStatusEnum.Approved : BluePrintAuthorizeReport.ReportStatusEnum.Declined;
				// The reason in Arguments[1] is sent on approvals too.
				authorizeRequest.Authorization.DeclinationReason = (string)request.Arguments[1];

				authorizeRequest.Items = new BluePrintAuthorizeReport.AuthorizeReportItem[reportInfo._Item.Count];
				for (int i = 0; i < reportInfo._Item.Count; i++)
				{
					authorizeRequest.Items[i] = new BluePrintAuthorizeReport.AuthorizeReportItem();
					authorizeRequest.Items[i].ID = Value<int>(reportInfo._Item[i], "Id");
					// With several receipts rows the last one decides ReceiptsVerified. With none
					// it stays false.
					foreach (ExpenseReportInfo.ReceiptsRow receiptsRow in reportInfo._Item[i].GetReceiptsRows())
						authorizeRequest.Items[i].ReceiptsVerified = Value<bool>(receiptsRow, "Verified");
				}

				BluePrintAuthorizeReport.ExpenseReportOrchestration_AuthorizeReport_WSAuthorizeReportPortWse service = new BluePrintAuthorizeReport.ExpenseReportOrchestration_AuthorizeReport_WSAuthorizeReportPortWse();
				Prepare(service, DefaultSystemIndentifiers.ExpenseReportSystem);
				request.NewId = service.AuthorizeReport(authorizeRequest).ID;

				request.Success = true;
				// Cleared so a success never carries a FailureReason set on this request earlier.
				request.FailureReason = null;
				// The same dataset object becomes both the result and the new Arguments[0].
				request.Arguments[0] = request.Results = AsOnServer(reportRow.Id, (int)request.NewId, (EmployeeRole)request.Arguments[2]);
			}
			catch (Exception e)
			{
				Trace.WriteLine("AuthorizeExpenseReport Proxy exiting with failure: " + e.Message);
				request.Success = false;
				request.FailureReason = e.Message;
			}

			// The request goes back in the payload on both success and failure.
			refDataPayload.Results = request;
			return refDataPayload;
		}

		/// <summary>
		/// Saves the first report of Arguments[0] with its items; an id of zero or below (new or
		/// made offline) makes a new report, whose id comes back in NewId. Arguments[0] then holds the
		/// report as the server has it (AsOnServer), as after an authorization.
		/// </summary>
		private Payload SendReport(Payload refDataPayload, DateTime submitted)
		{
			RequestInfo request = (RequestInfo)refDataPayload.RequestData;

			try
			{
				ExpenseReportInfo reportInfo = (ExpenseReportInfo)request.Arguments[0];
				ExpenseReportInfo.ReportRow reportRow = reportInfo.Report[0];

				BluePrintSaveReport.saveReport saveRequest = new BluePrintSaveReport.saveReport();
				saveRequest.ID = reportRow.Id;
				// An id of zero or below leaves IDSpecified false, so the serializer omits ID. For
				// example, a report made offline with id -3 goes out with no ID.
				saveRequest.IDSpecified = saveRequest.ID > 0;
				saveRequest.Title = Value<string>(reportRow, "Title");
				saveRequest.EmployeeID = loginInstance.UserId;
				saveRequest.SubmittedDate = submitted;
				// On submit the local Dates row takes the submit time before sending, so the
				// queued report shows it even if the send fails. Saves leave it as it was.
				if (submitted != DateTime.MinValue && reportRow.GetDatesRows().Length > 0)
					reportRow.GetDatesRows()[0].Submitted = submitted;

				saveRequest.Items = new BluePrintSaveReport.SaveReportItem[reportInfo._Item.Count];
				for (int i = 0; i < reportInfo._Item.Count; i++)
				{
					ExpenseReportInfo._ItemRow itemRow = reportInfo._Item[i];
					BluePrintSaveReport.SaveReportItem item = new BluePrintSaveReport.SaveReportItem();
					item.ID = Value<int>(itemRow, "Id");
					item.Description = Value<string>(itemRow, "Description");
					item.DailyRate = Value<decimal>(itemRow, "DailyRate");
					// Value gives 0 for a null DailyRate, but the Specified flag follows the null,
					// so the rate is omitted rather than sent as 0. Prepaid and the item's To date
					// work the same way.
					item.DailyRateSpecified = !itemRow.IsDailyRateNull();
					item.Total = Value<decimal>(itemRow, "Total");
					item.Justification = Value<string>(itemRow, "Justification");
					item.Prepaid = Value<decimal>(itemRow, "Prepaid");
					item.PrepaidSpecified = !itemRow.IsPrepaidNull();
					// When several child rows exist, the last one wins. With none, TypeID stays 0
					// and Dates, Receipts or Mileage stay null.
					foreach (ExpenseReportInfo.ItemTypeRow typeRow in itemRow.GetItemTypeRows())
						item.TypeID = Value<int>(typeRow, "Id");
					foreach (ExpenseReportInfo.ItemDatesRow datesRow in itemRow.GetItemDatesRows())
					{
						item.Dates = new BluePrintSaveReport.Dates();
						item.Dates.From = Value<DateTime>(datesRow, "From");
						item.Dates.To = Value<DateTime>(datesRow, "To");
						item.Dates.ToSpecified = !datesRow.IsToNull();
						item.Dates.Days = Value<int>(datesRow, "Days");
					}
					foreach (ExpenseReportInfo.ReceiptsRow receiptsRow in itemRow.GetReceiptsRows())
					{
						item.Receipts = new BluePrintSaveReport.Receipts();
						item.Receipts.Required = Value<bool>(receiptsRow, "Required");
						item.Receipts.Available = Value<bool>(receiptsRow, "Available");
					}
					foreach (ExpenseReportInfo.MileageRow mileageRow in itemRow.GetMileageRows())
					{
						item.Mileage = new BluePrintSaveReport.Mileage();
						item.Mileage.Miles = Value<int>(mileageRow, "Miles");
						item.Mileage.Rate = Value<decimal>(mileageRow, "Rate");
					}
					saveRequest.Items[i] = item;
				}

				BluePrintSaveReport.ExpenseReportOrchestration_SaveRepot_WSSaveReportPortWse service = new BluePrintSaveReport.ExpenseReportOrchestration_SaveRepot_WSSaveReportPortWse();
				Prepare(service, DefaultSystemIndentifiers.ExpenseReportSystem);
				request.NewId = service.SaveReport(saveRequest).ID;

				request.Success = true;
				request.FailureReason = null;
				// A save or submit always reads the report back under the Employee role.
				request.Arguments[0] = request.Results = AsOnServer(reportRow.Id, (int)request.NewId, EmployeeRole.Employee);
			}
			catch (Exception e)
			{
				Trace.WriteLine("SaveReport Proxy exiting with failure: " + e.Message);
				request.Success = false;
				request.FailureReason = e.Message;
			}

			refDataPayload.Results = request;
			return refDataPayload;
		}

		/// <summary>
		/// Lists the reports for the user in this role and reads each one whole: the server answers
		/// every part of singleReport (Employee, Status, ReportDates, Payment, each item's Dates,
		/// Receipts and Mileage), as the clients read one row of each.
		/// </summary>
		private void GetReportsForRole(ExpenseReportInfo reportInfo, ExpenseReportInfo.ExpenseReportsRow listRow, EmployeeRole role)
		{
			BluePrintGetExpenseReports.ExpenseReportOrchestration_GetReports_WSGetReportsPortWse service = new BluePrintGetExpenseReports.ExpenseReportOrchestration_GetReports_WSGetReportsPortWse();
			Prepare(service, DefaultSystemIndentifiers.ExpenseReportSystem);
			BluePrintGetExpenseReports.getReports reportsRequest = new BluePrintGetExpenseReports.getReports();
			reportsRequest.EmployeeID = loginInstance.UserId;
			// The role name must match a name in the service's EmployeeTypeEnum, or Enum.Parse
			// throws and the whole GetExpenseReports request fails.
			reportsRequest.EmployeeIDType = (BluePrintGetExpenseReports.EmployeeTypeEnum)Enum.Parse(typeof(BluePrintGetExpenseReports.EmployeeTypeEnum), role.ToString());
			BluePrintGetExpenseReports.listOfReports list = service.GetReports(reportsRequest);
			// No list means no reports for this role, not a failure.
			if (list == null || list.Reports == null)
				return;

			foreach (BluePrintGetExpenseReports.Report listed in list.Reports)
				AddReport(reportInfo, listRow, listed.ID, role);
		}

		/// <summary>
		/// A written report as the server now has it (ids, status, dates, payment), under the id it
		/// was sent with, which the agent's cache update replaces by NewId.
		/// </summary>
		private ExpenseReportInfo AsOnServer(int sentId, int id, EmployeeRole role)
		{
			ExpenseReportInfo reportInfo = new ExpenseReportInfo();
			AddReport(reportInfo, reportInfo.ExpenseReports.AddExpenseReportsRow(), id, role);
			// With a sent id of -5 and a server id of 812, the report is read as 812 but its row
			// carries -5.
			reportInfo.Report[0].Id = sentId;
			return reportInfo;
		}

		private void AddReport(ExpenseReportInfo reportInfo, ExpenseReportInfo.ExpenseReportsRow listRow, int id, EmployeeRole role)
		{
			BluePrintGetExpenseReport.ExpenseReportOrchestration_GetExpenseReport_WSGetExpenseReportPortWse reportService = new BluePrintGetExpenseReport.ExpenseReportOrchestration_GetExpenseReport_WSGetExpenseReportPortWse();
			Prepare(reportService, DefaultSystemIndentifiers.ExpenseReportSystem);
			BluePrintGetExpenseReport.getExpenseReport reportRequest = new BluePrintGetExpenseReport.getExpenseReport();
			reportRequest.ID = id;
			BluePrintGetExpenseReport.singleReport report = reportService.GetExpenseReport(reportRequest);

			// listRow is the ExpenseReports parent every report row hangs from.
			ExpenseReportInfo.ReportRow reportRow = reportInfo.Report.AddReportRow(report.ID, report.Title, listRow);
			reportInfo.Status.AddStatusRow(report.Status.ID, report.Status.StatusText, reportRow);
			BluePrintGetExpenseReport.ReportDates dates = report.ReportDates;
			// The service's unspecified dates arrive as default values, so the next checks turn
			// them into nulls. Submitted has no such flag and is stored as it came.
			ExpenseReportInfo.DatesRow datesRow = reportInfo.Dates.AddDatesRow(dates.Submitted, dates.ManagerApproved, dates.AccountingApproved, dates.Paid, reportRow);
			if (!dates.ManagerApprovedSpecified)
				datesRow.SetManagerApprovedNull();
			if (!dates.AccountingApprovedSpecified)
				datesRow.SetAccountingApprovedNull();
			if (!dates.PaidSpecified)
				datesRow.SetPaidNull();
			reportInfo.Payment.AddPaymentRow(report.Payment.ReferenceNumber, report.Payment.Amount, reportRow);
			reportInfo.Employee.AddEmployeeRow(report.Employee.ID, report.Employee.Name, reportRow);
			// Records the role the report was listed under, with the enum's int value and its
			// name.
			reportInfo.Role.AddRoleRow((int)role, role.ToString(), reportRow);

			// The Items row is added even when the report has no items, so every report has
			// exactly one.
			ExpenseReportInfo.ItemsRow itemsRow = reportInfo.Items.AddItemsRow(reportRow);
			if (report.Items == null)
				return;
			foreach (BluePrintGetExpenseReport.SingleReportItem item in report.Items)
			{
				// Items sit in the _Item table under the report's Items row; SendReport and
				// AuthorizeExpenseReport read them back from there.
				ExpenseReportInfo._ItemRow itemRow = reportInfo._Item.Add_ItemRow(item.ID, item.Description, item.DailyRate, item.Justification, item.Prepaid, item.Total, itemsRow);
				reportInfo.ItemType.AddItemTypeRow(item.TypeID, item.TypeText, itemRow);
				ExpenseReportInfo.ItemDatesRow itemDatesRow = reportInfo.ItemDates.AddItemDatesRow(item.Dates.Days, item.Dates.From, item.Dates.To, itemRow);
				// An item's To date the server left unset becomes null, not a default date.
				if (!item.Dates.ToSpecified)
					itemDatesRow.SetToNull();
				reportInfo.Receipts.AddReceiptsRow(item.Receipts.Verified, item.Receipts.Required, item.Receipts.Available, itemRow);
				reportInfo.Mileage.AddMileageRow(item.Mileage.Miles, item.Mileage.Rate, itemRow);
			}
		}

		/// <summary>
		/// The server system's address and the user's id and auth token as the username token.
		/// </summary>
		private void Prepare(Microsoft.Web.Services2.WebServicesClientProtocol service, string systemId)
		{
			// The client's URL is rewritten with the configured server address of systemId.
			service.Url = UrlConverter.UpdateUrl(service.Url, config.GetServerUrl(systemId));
			loginInstance.AddToken(service);
		}

		/// <summary>
		/// A column's value, or the type's default when it is null.
		/// </summary>
		private static T Value<T>(DataRow row, string column)
		{
			// Unboxing needs the column's exact type, so Value<int> on a decimal column throws
			// InvalidCastException.
			return row.IsNull(column) ? default(T) : (T)row[column];
		}
	}
}

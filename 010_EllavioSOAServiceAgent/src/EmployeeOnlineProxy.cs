/*
 * Looks up employees in the employee directory service and the logged-in user's roles in the admin
 * system's roles service, and turns the answers into typed datasets for the offline block's
 * reference cache. Each public method takes the RequestInfo that rides on the payload's data
 * definition and fills in its Results, Success and FailureReason. It then hands the request back
 * through UpdateDataToReturn. Every directory lookup goes through FindEmployee, which builds a
 * fresh client against the configured server with the user's token. The login and configuration
 * singletons are taken once, at construction.
 */
using System;
using System.Diagnostics;
using System.Globalization;

using Microsoft.ApplicationBlocks.SmartClient.Offline;

using Ellavio.Common;
using Ellavio.SOA.ServiceAgent.BluePrintFindEmployee;
using Ellavio.SOA.ServiceAgent.BluePrintGetPossibleRolesService;

namespace Ellavio.SOA.ServiceAgent
{
	/// <summary>
	/// Online methods for the employee directory and the current employee, run by the offline
	/// block. Each one records its outcome in the RequestInfo instead of throwing.
	/// </summary>
	public class EmployeeOnlineProxy
	{
		/// <summary>
		/// Supplies the current user's id and the token attached to every service call.
		/// </summary>
		private UserLogin loginInstance;
		/// <summary>
		/// Supplies the server address of each system the calls are sent to.
		/// </summary>
		private SystemConfigurationInfo config;

		public EmployeeOnlineProxy()
		{
			loginInstance = UserLogin.Instance;
			config = SystemConfigurationInfo.Instance;
		}

		/// <summary>
		/// Always asks for the whole directory: the agent caches the full list and filters it by
		/// the name in Arguments[0] itself.
		/// </summary>
		public Payload FindEmployees(Payload refPayload)
		{
			ReferenceCacheDataPayload cachePayload = refPayload as ReferenceCacheDataPayload;
			// The payload must be a ReferenceCacheDataPayload whose data definition carries the
			// RequestInfo as its AssociatedRequestData.
			RequestInfo request = (RequestInfo)cachePayload.DataDefinition.AssociatedRequestData;

			try
			{
				FindEmployeeResponse response = FindEmployee("");

				EmployeeSummaryInfo results = new EmployeeSummaryInfo();
				// The directory answers either with an Employees array or with a single Employee,
				// and both shapes become rows. When neither is set, the table stays empty and the
				// call still counts as a success.
				if (response.Employees != null)
				{
					foreach (FindEmployeeResponseEmployees employee in response.Employees)
						results.Employee.AddEmployeeRow(employee.ID, employee.FirstName, employee.LastName);
				}
				else if (response.Employee != null)
					results.Employee.AddEmployeeRow(response.Employee.ID, response.Employee.FirstName, response.Employee.LastName);

				// Results and Success are set only after every row is built, so an exception part
				// way through leaves Results untouched and Success false.
				request.Results = results;
				request.Success = true;
			}
			catch (Exception e)
			{
				Trace.WriteLine("FindEmployees Proxy exiting with failure: " + e.Message);
				request.Success = false;
				request.FailureReason = e.Message;
			}

			// Sits outside the try, so the payload carries the request back whether the call
			// succeeded or failed.
			cachePayload.UpdateDataToReturn(request);
			return cachePayload;
		}

		/// <summary>
		/// The employee whose id is Arguments[0], with the manager and department.
		/// </summary>
		public Payload GetEmployee(Payload refPayload)
		{
			ReferenceCacheDataPayload cachePayload = refPayload as ReferenceCacheDataPayload;
			RequestInfo request = (RequestInfo)cachePayload.DataDefinition.AssociatedRequestData;

			try
			{
				// Arguments[0] must be a boxed int; any other type throws here and ends as a
				// failure. The invariant culture keeps the id string the same whatever the user's
				// locale.
				int employeeId = (int)request.Arguments[0];
				FindEmployeeResponseEmployee employee = FindEmployee(employeeId.ToString(CultureInfo.InvariantCulture)).Employee;
				// An unknown id becomes a failure whose reason reads, for example, "Employee 42
				// not found".
				if (employee == null)
					throw new ApplicationException("Employee " + employeeId + " not found");

				EmployeeDetailInfo results = new EmployeeDetailInfo();
				// The returned row is the parent that links the Manager and Department rows to
				// this employee.
				EmployeeDetailInfo.EmployeeRow row = results.Employee.AddEmployeeRow(employee.ID, employee.Title, employee.FirstName, employee.LastName, employee.Email, employee.BusinessPhone);
				if (employee.Manager != null)
					results.Manager.AddManagerRow(employee.Manager.ID, employee.Manager.Name, row);
				if (employee.Department != null)
				{
					FindEmployeeResponseEmployeeDepartment department = employee.Department;
					results.Department.AddDepartmentRow(department.ID, department.Name, department.CostCenter, department.StreetAddress1,
						department.StreetAddress2, department.City, department.State, department.Zip, row);
				}

				request.Results = results;
				request.Success = true;
			}
			catch (Exception e)
			{
				Trace.WriteLine("GetEmployee Proxy exiting with failure: " + e.Message);
				request.Success = false;
				request.FailureReason = e.Message;
			}

			cachePayload.UpdateDataToReturn(request);
			return cachePayload;
		}

		/// <summary>
		/// The logged-in employee and the roles the employee holds in each system.
		/// </summary>
		public Payload GetCurrentEmployee(Payload refPayload)
		{
			ReferenceCacheDataPayload cachePayload = refPayload as ReferenceCacheDataPayload;
			RequestInfo request = (RequestInfo)cachePayload.DataDefinition.AssociatedRequestData;

			try
			{
				// Any null Employee in the answer only surfaces when employee.ID is read further
				// down; the exception is caught and the request ends as a failure.
				FindEmployeeResponseEmployee employee = FindEmployee(loginInstance.UserId.ToString(CultureInfo.InvariantCulture)).Employee;

				GetPossibleRolesServiceWse service = new GetPossibleRolesServiceWse();
				// Built like the client in FindEmployee, but pointed at the admin system's server.
				service.Url = UrlConverter.UpdateUrl(service.Url, config.GetServerUrl(DefaultSystemIndentifiers.AdminSystem));
				loginInstance.AddToken(service);
				GetPossibleRolesRequest rolesRequest = new GetPossibleRolesRequest();
				rolesRequest.ID = loginInstance.UserId;
				GetPossibleRolesResponse roles = service.GetPossibleRoles(rolesRequest);

				CurrentEmployeeInfo results = new CurrentEmployeeInfo();
				results.EmployeeInfo.AddEmployeeInfoRow(employee.ID, employee.FirstName, employee.LastName);
				if (roles.Systems != null)
				{
					foreach (GetPossibleRolesResponseSystem system in roles.Systems)
					{
						// Each system gets one SAOSystem row and one Roles row under it, and that
						// system's roles hang from the Roles row. A system with no roles keeps an
						// empty Roles row.
						CurrentEmployeeInfo.SAOSystemRow systemRow = results.SAOSystem.AddSAOSystemRow(system.ID, system.Name, system.Description);
						CurrentEmployeeInfo.RolesRow rolesRow = results.Roles.AddRolesRow(systemRow);
						if (system.SystemRoles != null)
						{
							foreach (GetPossibleRolesResponseSystemRole role in system.SystemRoles)
								results.Role.AddRoleRow(role.ID, role.Name, role.Description, rolesRow);
						}
					}
				}

				request.Results = results;
				request.Success = true;
			}
			catch (Exception e)
			{
				Trace.WriteLine("GetCurrentEmployee Proxy exiting with failure: " + e.Message);
				request.Success = false;
				request.FailureReason = e.Message;
			}

			cachePayload.UpdateDataToReturn(request);
			return cachePayload;
		}

		/// <summary>
		/// A new client is made on every call. nameOrId is either an id formatted as text or an
		/// empty string.
		/// </summary>
		private FindEmployeeResponse FindEmployee(string nameOrId)
		{
			FindEmployeeServiceWse service = new FindEmployeeServiceWse();
			service.Url = UrlConverter.UpdateUrl(service.Url, config.GetServerUrl(DefaultSystemIndentifiers.EmployeeDirectorySystem));
			loginInstance.AddToken(service);

			FindEmployeeRequest findRequest = new FindEmployeeRequest();
			findRequest.NameOrID = nameOrId;
			return service.FindEmployee(findRequest);
		}
	}
}

' The script of the Ellavio folder's Today pages. On load it fills each list the page has from the
' add-in's wrapper (the body's id names the page); the lists' links open the review or expense
' report solution on the item clicked.
Dim wrapper
Set wrapper = CreateObject("EllavioOutlookAddInToday.ServiceAgentProxyClientWrapper")

Sub window_onload
	Dim id, page, list
	id = wrapper.EmployeeId
	page = document.body.id
	For Each list In document.getElementsByTagName("div")
		Select Case list.id
			Case "tasks": list.innerHTML = wrapper.GetTasksAsHtml()
			Case "reviews": list.innerHTML = wrapper.GetReviewsAsHtml(id, False, page)
			Case "employee-reviews": list.innerHTML = wrapper.GetReviewsAsHtml(id, True, page)
			Case "expenses": list.innerHTML = wrapper.GetExpenseReportsAsHtml(id, False, page)
			Case "employee-expenses": list.innerHTML = wrapper.GetExpenseReportsAsHtml(id, True, page)
		End Select
	Next
End Sub

Sub OpenReview(reviewId)
	wrapper.ReviewId = reviewId
	OpenSolution wrapper.ReviewSolutionPath
End Sub

Sub OpenExpenseReport(expenseReportId)
	wrapper.ExpenseReportId = expenseReportId
	OpenSolution wrapper.ExpenseReportSolutionPath
End Sub

Sub OpenExcelExpenseReportSolution(expenseReportId)
	wrapper.ExpenseReportId = expenseReportId
	OpenSolution wrapper.ExpenseReportExcelSolutionPath
End Sub

Sub OpenSolution(path)
	CreateObject("WScript.Shell").Run """" & path & """"
End Sub

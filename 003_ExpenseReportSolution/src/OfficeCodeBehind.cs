/*
 * Runs an Excel expense-report review workbook. When the workbook opens, it fetches expense
 * reports as XML from a service proxy, runs them through an XSLT by way of files beside the
 * workbook, and imports them through XML maps into three places: a header list on the Review
 * sheet, one detail sheet per report, and a hidden Data sheet that feeds the Analysis pivot table.
 * The property setters attach and detach the workbook and button handlers, so _Startup must assign
 * the workbook before its Open event can reach thisWorkbook_Open. The report XML and the proxy are
 * loaded on Open and reused by the later hyperlink and button handlers. Most steps unprotect a
 * sheet, reprotect it in a finally block, and report failures in message boxes instead of
 * rethrowing.
 */
namespace ExpenseReportSolution
{
    using Microsoft.Office.Interop.Excel;
    using Ellavio.Common;
    using Ellavio.ServiceAgent.Client;
    using System.Xml;
    using System.Reflection;
    using Microsoft.Vbe.Interop.Forms;
    using System.Windows.Forms;
    using Microsoft.VisualBasic;
    using System;
    using System.IO;
    using System.Xml.Schema;
    using System.Xml.Xsl;
    using System.Runtime.CompilerServices;
    
    public class OfficeCodeBehind
    {
        [AccessedThroughProperty("dataWorksheet")]
        private Worksheet _dataWorksheet;
        
        [AccessedThroughProperty("thisApplication")]
        private Microsoft.Office.Interop.Excel.Application _thisApplication;
        
        [AccessedThroughProperty("mainWorksheet")]
        private Worksheet _mainWorksheet;

        [AccessedThroughProperty("approvalbutton")]
        private CommandButton _approvalbutton;
        
        [AccessedThroughProperty("thisWorkbook")]
        private Workbook _thisWorkbook;

        [AccessedThroughProperty("pivotWorksheet")]
        private Worksheet _pivotWorksheet;
        /// <summary>
        /// The map built from the report schema with root ExpenseReportInfo. Its first five header
        /// list columns on Review are bound to it.
        /// </summary>
        private XmlMap xmlMapHeader;
        /// <summary>
        /// Holds the transformed report XML once thisWorkbook_Open has run. ImportAllReportData and
        /// AddWorksheetTab import from it later.
        /// </summary>
        private XmlDocument xmlReportData;
        /// <summary>
        /// The folder of the open workbook. The schema, the XSLT and the intermediate XML files are
        /// all found by appending to it.
        /// </summary>
        private string workbookPath;
        /// <summary>
        /// Passed as the namespace argument to every XPath.SetValue call that binds list columns
        /// and cells to a map.
        /// </summary>
        private const string EXPENSEREPORT_SCHEMA = "xmlns:my='http://Ellavio/ExpenseReport.xsd'";
        /// <summary>
        /// Appended to workbookPath. Both the header map and every per-sheet detail map are created
        /// from this schema.
        /// </summary>
        private const string REPORTSCHEMA_PATH = "\\Data\\ExpenseReportInfo.xsd";
        private const string XMLDATA_SOURCE = "\\Data\\TestData.xml";
        private ExpenseReportInfo expenseReportInfo;
        /// <summary>
        /// Created and initialized in thisWorkbook_Open. It fetches the reports there and later
        /// sends manager decisions from approvalbutton_Click.
        /// </summary>
        private ServiceAgentProxy proxy;

        /// <summary>
        /// The setter removes the four handlers from the previous workbook before storing the new
        /// one and adding them to it. Reassigning the property therefore never leaves a handler
        /// attached twice, and assigning null just detaches everything.
        /// </summary>
        internal virtual Workbook thisWorkbook
        {
            get
            {
                return _thisWorkbook;
            }
            // Synchronized makes the unhook-store-hook sequence run under a lock on this instance,
            // so two assignments cannot interleave.
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if ((_thisWorkbook != null))
                {
                    _thisWorkbook.Open -= new WorkbookEvents_OpenEventHandler(thisWorkbook_Open);
                    _thisWorkbook.SheetFollowHyperlink -= new WorkbookEvents_SheetFollowHyperlinkEventHandler(thisWorkbook_SheetFollowHyperlink);
                    _thisWorkbook.BeforeXmlImport -= new WorkbookEvents_BeforeXmlImportEventHandler(thisWorkbook_BeforeXmlImport);
                    _thisWorkbook.BeforeClose -= new WorkbookEvents_BeforeCloseEventHandler(thisWorkbook_BeforeClose);
                }
                _thisWorkbook = value;
                if ((_thisWorkbook != null))
                {
                    _thisWorkbook.Open += new WorkbookEvents_OpenEventHandler(thisWorkbook_Open);
                    _thisWorkbook.SheetFollowHyperlink += new WorkbookEvents_SheetFollowHyperlinkEventHandler(thisWorkbook_SheetFollowHyperlink);
                    _thisWorkbook.BeforeXmlImport += new WorkbookEvents_BeforeXmlImportEventHandler(thisWorkbook_BeforeXmlImport);
                    _thisWorkbook.BeforeClose += new WorkbookEvents_BeforeCloseEventHandler(thisWorkbook_BeforeClose);
                }
            }
        }
        
        /// <summary>
        /// The setter only stores the value. No application events are attached.
        /// </summary>
        internal virtual Microsoft.Office.Interop.Excel.Application thisApplication
        {
            get
            {
                return _thisApplication;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if ((_thisApplication != null))
                {
                }
                _thisApplication = value;
                if ((_thisApplication != null))
                {
                }
            }
        }
        
        internal virtual Worksheet mainWorksheet
        {
            get
            {
                return _mainWorksheet;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if ((_mainWorksheet != null))
                {
                }
                _mainWorksheet = value;
                if ((_mainWorksheet != null))
                {
                }
            }
        }
        
        internal virtual Worksheet dataWorksheet
        {
            get
            {
                return _dataWorksheet;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if ((_dataWorksheet != null))
                {
                }
                _dataWorksheet = value;
                if ((_dataWorksheet != null))
                {
                }
            }
        }

        internal virtual Worksheet pivotWorksheet
        {
            get
            {
                return _pivotWorksheet;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if ((_pivotWorksheet != null))
                {
                }
                _pivotWorksheet = value;
                if ((_pivotWorksheet != null))
                {
                }
            }
        }

        /// <summary>
        /// Follows the same detach-then-attach pattern for the Click handler. If FindControl
        /// returned null in thisWorkbook_Open, the field is null and no handler is attached.
        /// </summary>
        internal virtual CommandButton approvalbutton
        {
            get
            {
                return _approvalbutton;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if ((_approvalbutton != null))
                {
                    _approvalbutton.Click -= new CommandButtonEvents_ClickEventHandler(approvalbutton_Click);
                }
                _approvalbutton = value;
                if ((_approvalbutton != null))
                {
                    _approvalbutton.Click += new CommandButtonEvents_ClickEventHandler(approvalbutton_Click);
                }
            }
        }
        
        /// <summary>
        /// Assigning thisWorkbook here is what subscribes thisWorkbook_Open. If either cast fails,
        /// the message is shown and the properties keep their previous values.
        /// </summary>
        public void _Startup(object application, object workbook)
        {
            try
            {

                this.thisApplication = ((Microsoft.Office.Interop.Excel.Application)(application));
                this.thisWorkbook = ((Workbook)(workbook));

            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
        }

        /// <summary>
        /// Setting thisWorkbook to null runs its setter, which unhooks the Open, hyperlink, XML
        /// import and close handlers.
        /// </summary>
        public void _Shutdown()
        {

            thisApplication = null;
            thisWorkbook = null;
        }

        /// <summary>
        /// Searches the active sheet. In thisWorkbook_Open this is called just after Review is
        /// activated, so the button is looked up on Review.
        /// </summary>
        public object FindControl(string name)
        {
            return this.FindControl(name, ((Worksheet)(this.thisWorkbook.ActiveSheet)));
        }

        /// <summary>
        /// Returns the ActiveX object inside the named OLE object. It returns null for any failure,
        /// such as a missing name or a cast error.
        /// </summary>
        public object FindControl(string name, Worksheet sheet)
        {
            
            try
            {
                return ((OLEObject)(sheet.OLEObjects(name))).Object;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        
        /// <summary>
        /// Builds the whole review workbook on open. The order matters: Review must be active for
        /// the button lookup, the header list must exist before data is imported into it, and the
        /// header rows must be filled before CreateWorksheets reads them.
        /// </summary>
        private void thisWorkbook_Open()
        {
            try
            {
                // Screen updating stays off while sheets are built. The finally block turns it
                // back on.
                thisApplication.ScreenUpdating = false;
                workbookPath = this.thisWorkbook.Path;
                expenseReportInfo = new ExpenseReportInfo();
                proxy = new ServiceAgentProxy();
                // The proxy must be initialized before GetExpenseReports is called further down.
                proxy.Initialize("Excel.ExpenseReport", false);
                // Review is activated first because FindControl(name) searches the active sheet.
                // ImportDataToMap also unprotects the active sheet.
                this.mainWorksheet = ((Worksheet)(this.thisWorkbook.Worksheets["Review"]));
                this.mainWorksheet.Activate();
                this.pivotWorksheet = ((Worksheet)(this.thisWorkbook.Worksheets["Analysis"]));
                this.dataWorksheet = ((Worksheet)(this.thisWorkbook.Worksheets["Data"]));
                this.approvalbutton = ((CommandButton)(this.FindControl("approveButton")));
                // Review is unprotected so the XML map, list object and hyperlinks can be added.
                // CreateListObject reprotects it in its finally block, and ImportDataToMap
                // unprotects the active sheet again.
                this.mainWorksheet.Unprotect(Missing.Value);
                string rootElementName = "ExpenseReportInfo";
                // If AddSchema fails it returns null, so the Name assignment below throws and
                // control jumps to the catch block of this method.
                this.xmlMapHeader = this.AddSchema((this.workbookPath + OfficeCodeBehind.REPORTSCHEMA_PATH), rootElementName, "ExpenseHeader_Map");
                this.xmlMapHeader.Name = "ExpenseHeader_Map";
                // B8:I8 spans eight columns, matching the eight list columns that CreateListObject
                // names, from Id through Mgr Comments.
                ListObject reportHeaderList = this.CreateListObject(xmlMapHeader, this.mainWorksheet.get_Range("B8:I8", Missing.Value));
                this.xmlReportData = new XmlDocument();
                this.xmlReportData = this.proxy.GetExpenseReports();
                
                // The raw service XML is written to a file because cleanupXMLDates takes a file
                // path and its XSLT step transforms from file to file.
                StreamWriter writer = new StreamWriter(this.workbookPath + "\\expenseReportData.xml");	
                writer.Write(this.xmlReportData.OuterXml);
                writer.Close();

                // If cleanupXMLDates fails it returns null. ImportDataToMap then throws on
                // NameTable before its own try block, and the error ends up in the catch block
                // here.
                this.xmlReportData = this.cleanupXMLDates(this.workbookPath + "\\expenseReportData.xml");
                // With reportDetails false, the whole document is imported into the header map and
                // the Total Amount column is then filled by summing each report's item totals.
                this.ImportDataToMap(xmlMapHeader, this.xmlReportData, false, null);
                this.FormatListObject(reportHeaderList);
                // Field 4 of the list is Status. Rows whose status is ManagerApproved or Declined
                // are hidden, so only reports still awaiting review are shown.
                reportHeaderList.Range.AutoFilter(4, "<>ManagerApproved", XlAutoFilterOperator.xlAnd, "<>Declined", Missing.Value);
                // Column 7 is Mgr Approved. Its cells are colored when the value is YES or NO.
                Microsoft.Office.Interop.Excel.Range approvedColumn = reportHeaderList.ListColumns[7].Range;
                this.ConditionalFormatting(ref approvedColumn);
                // Creates one detail sheet per header row, including rows hidden by the filter,
                // and links each employee cell to its sheet.
                this.CreateWorksheets();
                // Fills the hidden Data sheet and refreshes the Analysis pivot table. Both of
                // these activate other sheets, so Review is reactivated afterwards.
                this.ImportAllReportData(this.dataWorksheet);
                this.mainWorksheet.Activate();
            }
            catch (Exception e)
            {
                // The message joins the exception source, message and stack trace. The finally
                // block still reprotects Review after it is shown.
                string errorMessage = ("An unhandled exception has occured.\r\n" + (e.Source + ("\r\n" + (e.Message + "\r\n"))));
                errorMessage = (errorMessage + e.StackTrace);
                Interaction.MsgBox(errorMessage, MsgBoxStyle.OkOnly, null);
            }
            finally
            {

                // Protecting the sheet would otherwise lock the totals row. This runs in finally,
                // so it also runs after a failed load, when the header list may not exist yet.
                if (this.mainWorksheet.ListObjects.Count > 0)
                    this.mainWorksheet.ListObjects[1].TotalsRowRange.Locked = false;
                // Protect's seventh, fourteenth and fifteenth arguments are true, so users of the
                // protected Review sheet can still format columns, sort and filter.
                this.mainWorksheet.Protect(Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, true, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, true, true, Missing.Value);
                thisApplication.ScreenUpdating = true;
            }
        }

        /// <summary>
        /// Sets Cancel to false so the workbook always closes when asked.
        /// </summary>
        private void thisWorkbook_BeforeClose(ref bool Cancel)
        {

            Cancel = false;
        }

        /// <summary>
        /// Adds an XML map from the schema file for the given root element and names it. On any
        /// failure it shows the error and returns null, and callers use the result without checking
        /// it.
        /// </summary>
        private XmlMap AddSchema(string filePath, string rootElementName, string mapName)
        {
            try
            {
                XmlMap schemaMap = this.thisWorkbook.XmlMaps.Add(filePath, rootElementName);
                schemaMap.Name = mapName;
                return schemaMap;
            }
            catch (Exception ex)
            {
                Interaction.MsgBox(("Error adding XML Map:\r\n" + ex.ToString()), MsgBoxStyle.OkOnly, null);
                return null;
            }
        }

        /// <summary>
        /// Builds the Review header list. The first five columns are bound to report fields through
        /// the map, and the last three are left for code to fill: Total Amount from
        /// ImportDataToMap, and Mgr Approved and Mgr Comments from the hyperlink handler.
        /// </summary>
        private ListObject CreateListObject(XmlMap xmlMapObject, Range targetRange)
        {

            try
            {
                // ListObjects.Add is called with no source range, so the target range is selected
                // first to make it the current selection.
                targetRange.Select();
                ListObject xlList = this.mainWorksheet.ListObjects.Add(XlListObjectSourceType.xlSrcRange, Missing.Value, Missing.Value, XlYesNoGuess.xlGuess, Missing.Value);
                xlList.Name = "ReportHeaders_List";
                // The ns1 prefix in these paths refers to the report schema namespace. Each column
                // repeats once per Report element.
                string xPath = "/ns1:ExpenseReportInfo/ns1:ExpenseReports/ns1:Report/";
                xlList.ListColumns[1].XPath.SetValue(xmlMapObject, (xPath + "ns1:Id"), OfficeCodeBehind.EXPENSEREPORT_SCHEMA, true);
                xlList.ListColumns[2].XPath.SetValue(xmlMapObject, (xPath + "ns1:Employee/ns1:Name"), OfficeCodeBehind.EXPENSEREPORT_SCHEMA, true);
                xlList.ListColumns[3].XPath.SetValue(xmlMapObject, (xPath + "ns1:Title"), OfficeCodeBehind.EXPENSEREPORT_SCHEMA, true);
                xlList.ListColumns[4].XPath.SetValue(xmlMapObject, (xPath + "ns1:Status/ns1:StatusText"), OfficeCodeBehind.EXPENSEREPORT_SCHEMA, true);
                xlList.ListColumns[5].XPath.SetValue(xmlMapObject, (xPath + "ns1:Dates/ns1:Submitted"), OfficeCodeBehind.EXPENSEREPORT_SCHEMA, true);
                xlList.ListColumns[1].Name = "Id";
                xlList.ListColumns[2].Name = "Employee";
                xlList.ListColumns[3].Name = "Title";
                xlList.ListColumns[4].Name = "Status";
                xlList.ListColumns[5].Name = "Submit Date";
                xlList.ListColumns[6].Name = "Total Amount";
                xlList.ListColumns[7].Name = "Mgr Approved";
                xlList.ListColumns[8].Name = "Mgr Comments";
                // The totals row counts titles in column 3 and sums Total Amount in column 6.
                // thisWorkbook_Open unlocks this row before protecting the sheet.
                xlList.ShowTotals = true;
                xlList.ListColumns[3].TotalsCalculation = XlTotalsCalculation.xlTotalsCalculationCount;
                xlList.ListColumns[6].TotalsCalculation = XlTotalsCalculation.xlTotalsCalculationSum;
                xlList.ListColumns[8].TotalsCalculation = XlTotalsCalculation.xlTotalsCalculationNone;
                xlList.ListColumns[6].Range.Style = "Currency";
                return xlList;
            }
            catch (Exception ex)
            {
                MessageBox.Show(("Error creating list object.\r\n" + ex.Message));
            }
            finally
            {
                // Runs whether or not the list was created. The seventh and eighth arguments allow
                // formatting columns and rows, and the fourteenth and fifteenth allow sorting and
                // filtering.
                this.mainWorksheet.Protect(Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, true, true, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, true, true, Missing.Value);
            }

            // Reached only after the catch block has run, so callers receive null when the list
            // could not be built.
            return null;
        }

        /// <summary>
        /// Imports every report into the list on targetSheet and points the Analysis pivot table at
        /// that list. The map is fetched by name rather than created, so the workbook must already
        /// contain ExpenseReportInfo_Map bound to a list on targetSheet.
        /// </summary>
        private void ImportAllReportData(Worksheet targetSheet)
        {
            
            PivotTable currentPivotTable = null;
            try
            {
                this.pivotWorksheet.Activate();
                XmlMap allReportsMap = this.thisWorkbook.XmlMaps["ExpenseReportInfo_Map"];
                allReportsMap.ImportXml(this.xmlReportData.OuterXml, Missing.Value);
                // The first list on the target sheet is renamed so the pivot source below can look
                // it up by name.
                targetSheet.ListObjects[1].Name = "AllData_List";
                currentPivotTable = ((PivotTable)(this.pivotWorksheet.PivotTables(1)));
                // The pivot cache source is set to the list's A1-style address and then refreshed,
                // so the pivot reflects the rows just imported.
                currentPivotTable.PivotCache().SourceData = targetSheet.ListObjects["AllData_List"].Range.get_Address(Missing.Value, Missing.Value, XlReferenceStyle.xlA1, Missing.Value, Missing.Value);
                currentPivotTable.PivotCache().Refresh();
                // The Data sheet is hidden only after a successful import and refresh.
                targetSheet.Visible = XlSheetVisibility.xlSheetHidden;
            }
            catch (Exception exc)
            {
                Interaction.MsgBox(("Error importing report data\r\n" + exc.Message), MsgBoxStyle.OkOnly, null);
                // When the import fails, the pivot table is still refreshed against whatever
                // source it already had.
                if (currentPivotTable != null)
                    currentPivotTable.PivotCache().Refresh();
            }
        }

        /// <summary>
        /// Imports XML into a map in one of two modes. In detail mode it imports only the Report
        /// whose Id equals reportId and copies the expense total into C9. In header mode it imports
        /// the whole document and writes each report's summed item totals into column 6 of the
        /// Review list.
        /// </summary>
        private void ImportDataToMap(XmlMap targetMap, XmlDocument sourceXMLDoc, bool reportDetails, string reportId)
        {
            // The prefix c is bound to the report namespace for the XPath queries below, which
            // must match namespaced elements.
            XmlNamespaceManager namespaceManager = new XmlNamespaceManager(sourceXMLDoc.NameTable);
            namespaceManager.AddNamespace("c", "http://Ellavio/ExpenseReport.xsd");
            try
            {
                ((Worksheet)(targetMap.Application.ActiveSheet)).Unprotect(Missing.Value);
                if (reportDetails)
                {
                    // The Id is placed inside the XPath predicate. For example, reportId "17"
                    // selects Report[c:Id='17']. If no report matches, reportNode is null, and the
                    // import throws into the catch block.
                    XmlNode reportNode = sourceXMLDoc.SelectSingleNode(("/c:ExpenseReportInfo/c:ExpenseReports/c:Report[c:Id='" + (reportId + "']")), namespaceManager);
                    targetMap.ImportXml(reportNode.OuterXml, Missing.Value);
                    Worksheet activeSheet = ((Worksheet)(this.thisWorkbook.ActiveSheet));
                    // Copies the totals-row value of column 7, the Expense Amt sum, into C9 of the
                    // active detail sheet.
                    activeSheet.get_Range("C9", Missing.Value).set_Value(Missing.Value, ((Range)(activeSheet.ListObjects[1].TotalsRowRange[1, 7])).get_Value(Missing.Value));
                }

                else
                {
                    targetMap.ImportXml(sourceXMLDoc.OuterXml, Missing.Value);
                    ListObject reportHeaders = this.mainWorksheet.ListObjects[1];
                    // With no data rows there is nothing to sum, so the method returns right after
                    // the import.
                    if(reportHeaders.DataBodyRange.Rows.Count < 1)
                    {
                        return;
                    }
                    string itemTotal;
                    decimal reportTotal;
                    // For each header row, the report Id in column 1 selects that report's Item
                    // nodes, and their Total values are summed into column 6. For example, totals
                    // of 12.50 and 7.25 write 19.75.
                    for(int i = 1; i <= reportHeaders.DataBodyRange.Rows.Count; i++)
                    {
                        reportId = Convert.ToString(((Range)(reportHeaders.DataBodyRange[i, 1])).get_Value(Missing.Value));
                        XmlNodeList reportLines = sourceXMLDoc.SelectNodes(("/c:ExpenseReportInfo/c:ExpenseReports/c:Report[c:Id='" + (reportId + "']/c:Items/c:Item")), namespaceManager);
                        reportTotal = 0;
                        for (int j = 0; (j <= (reportLines.Count - 1)); j++)
                        {
                            XmlNode reportLine = reportLines[j];
                            // A missing Total element or a value decimal.Parse rejects throws into
                            // the catch block. That stops the loop, and later rows get no total.
                            itemTotal = reportLine["Total", "http://Ellavio/ExpenseReport.xsd"].InnerText;
                            // Each item total is added to the running total as a decimal.
                            reportTotal = reportTotal + decimal.Parse(itemTotal);
                        }
                        ((Range)(reportHeaders.DataBodyRange[i, 6])).set_Value(Missing.Value, reportTotal);
                    }
                }
            }
            catch (Exception ex)
            {
                Interaction.MsgBox(("Error importing XML data\r\n" + ex.Message), MsgBoxStyle.OkOnly, null);
            }
        }

        /// <summary>
        /// Ensures each header row has a detail sheet named from its employee and Id, and turns the
        /// employee cell into a link to that sheet. For example, employee text A with Id 17 gives
        /// the sheet name A_17.
        /// </summary>
        private void CreateWorksheets()
        {
            string employeeName;
            string reportId;
            string sheetName;
            try
            {
                this.thisApplication.ScreenUpdating = false;
                ListObject reportHeaders = mainWorksheet.ListObjects[1];

                for (int i = 1; (i <= reportHeaders.ListRows.Count); i++)
                {
                    employeeName = Convert.ToString(((Range)(reportHeaders.DataBodyRange[i, 2])).get_Value(Missing.Value));
                    reportId = Convert.ToString(((Range)(reportHeaders.DataBodyRange[i, 1])).get_Value(Missing.Value));
                    sheetName = (employeeName + ("_" + reportId));

                    // An existing sheet with the same name is reused, and only missing sheets are
                    // copied from the template. The hyperlink is still added for every row.
                    bool sheetExists = false;
                    foreach (Worksheet workSheet in this.thisWorkbook.Sheets)
                    {
                        if(workSheet.Name == sheetName)
                        {
                            sheetExists = true;
                            break;
                        }
                    }
                    if (!sheetExists)
                        this.AddWorksheetTab(sheetName, reportId);
                    // The address is empty and the sub-address points to A1 of the sheet, quoted
                    // so names with spaces still resolve. The link text is the employee name, so
                    // the hyperlink handler ignores clicks on it.
                    this.mainWorksheet.Hyperlinks.Add(reportHeaders.DataBodyRange[i, 2], "", ("\'" + (sheetName + "\'!A1")), Missing.Value, Missing.Value);
                }
            }
            catch (Exception ex)
            {
                Interaction.MsgBox(("Error creating worksheets!\r\n" + ex.Message), MsgBoxStyle.OkOnly, null);
            }
            finally
            {
                this.thisApplication.ScreenUpdating = true;
            }
        }

        /// <summary>
        /// Creates one detail sheet by copying the Template sheet and giving it its own XML map and
        /// item list, then fills it with a single report. The copy becomes the active sheet, which
        /// is how it is obtained and which sheet ImportDataToMap unprotects.
        /// </summary>
        private void AddWorksheetTab(string worksheetName, string reportId)
        {
            Worksheet currentWorksheet = null;
            try
            {
                int tabCount = this.thisWorkbook.Sheets.Count;
                Worksheet templateSheet = ((Worksheet)(this.thisWorkbook.Worksheets["Template"]));
                templateSheet.Visible = XlSheetVisibility.xlSheetVisible;
                // The first argument of Copy is Before, so the copy is inserted in front of the
                // sheet that is currently last. The template is shown only for the copy and hidden
                // again right after.
                templateSheet.Copy(this.thisWorkbook.Sheets[tabCount], Missing.Value);
                templateSheet.Visible = XlSheetVisibility.xlSheetHidden;
                currentWorksheet = ((Worksheet)(this.thisWorkbook.ActiveSheet));
                currentWorksheet.Unprotect(Missing.Value);
                currentWorksheet.Name = worksheetName;
                string mapName = ("ExpenseDetail_Map_" + worksheetName);
                // Each detail sheet gets a separate map rooted at Report, named after the sheet,
                // so the maps do not collide.
                XmlMap currentMap = this.AddSchema((this.workbookPath + OfficeCodeBehind.REPORTSCHEMA_PATH), "Report", mapName);
                // B13:H13 spans seven columns, matching the seven item columns that
                // CreateListObjectDetail binds.
                ListObject currentListObject = this.CreateListObjectDetail(currentMap, currentWorksheet.get_Range("B13:H13", Missing.Value), currentWorksheet);
                // A separate copy of the report XML is parsed from its text with no XmlResolver,
                // so loading does not fetch external resources.
                XmlDocument singleReportDoc = new XmlDocument();
                singleReportDoc.XmlResolver = null;
                singleReportDoc.LoadXml(this.xmlReportData.OuterXml);
                this.ImportDataToMap(currentMap, singleReportDoc, true, reportId);
                this.FormatListObject(currentListObject);
            }
            catch (Exception exc)
            {
                Interaction.MsgBox(exc.Message, MsgBoxStyle.OkOnly, null);
            }
            finally
            {
                // Reprotects the new sheet with only the fourteenth and fifteenth arguments true,
                // allowing sorting and filtering.
                currentWorksheet.Protect(Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, true, true, Missing.Value);
            }
        }

        /// <summary>
        /// Binds a detail sheet's list to the Items of one Report and maps single cells to
        /// report-level fields. Column 2 holds the report Id, which the hyperlink handler reads
        /// from the first data row.
        /// </summary>
        private ListObject CreateListObjectDetail(XmlMap xmlMapObject, Range targetRange, Worksheet thisWorksheet)
        {
            try
            {
                targetRange.Select();
                ListObject xlList = thisWorksheet.ListObjects.Add(XlListObjectSourceType.xlSrcRange, Missing.Value, Missing.Value, XlYesNoGuess.xlGuess, Missing.Value);
                xlList.Name = ("ReportDetail_" + thisWorksheet.Name);
                string xPath = "/ns1:Report/";
                string listXPath = (xPath + "ns1:Items/ns1:Item/");
                xlList.ListColumns[1].XPath.SetValue(xmlMapObject, (listXPath + "ns1:Id"), OfficeCodeBehind.EXPENSEREPORT_SCHEMA, true);
                xlList.ListColumns[2].XPath.SetValue(xmlMapObject, (xPath + "ns1:Id"), OfficeCodeBehind.EXPENSEREPORT_SCHEMA, true);
                xlList.ListColumns[3].XPath.SetValue(xmlMapObject, (listXPath + "ns1:ItemType/ns1:TypeText"), OfficeCodeBehind.EXPENSEREPORT_SCHEMA, true);
                xlList.ListColumns[4].XPath.SetValue(xmlMapObject, (listXPath + "ns1:Description"), OfficeCodeBehind.EXPENSEREPORT_SCHEMA, true);
                xlList.ListColumns[5].XPath.SetValue(xmlMapObject, (listXPath + "ns1:Justification"), OfficeCodeBehind.EXPENSEREPORT_SCHEMA, true);
                xlList.ListColumns[6].XPath.SetValue(xmlMapObject, (listXPath + "ns1:Prepaid"), OfficeCodeBehind.EXPENSEREPORT_SCHEMA, true);
                xlList.ListColumns[7].XPath.SetValue(xmlMapObject, (listXPath + "ns1:Total"), OfficeCodeBehind.EXPENSEREPORT_SCHEMA, true);
                xlList.ListColumns[1].Name = "Item Id";
                xlList.ListColumns[2].Name = "Report Id";
                xlList.ListColumns[3].Name = "Type";
                xlList.ListColumns[4].Name = "Description";
                xlList.ListColumns[5].Name = "Justification";
                xlList.ListColumns[6].Name = "Prepaid Amt";
                xlList.ListColumns[7].Name = "Expense Amt";
                // Header fields are mapped with the repeating flag false, so each cell shows one
                // value from the single imported Report.
                thisWorksheet.get_Range("D5", Missing.Value).XPath.SetValue(xmlMapObject, (xPath + "ns1:Employee/ns1:Name"), OfficeCodeBehind.EXPENSEREPORT_SCHEMA, false);
                thisWorksheet.get_Range("C7", Missing.Value).XPath.SetValue(xmlMapObject, (xPath + "ns1:Title"), OfficeCodeBehind.EXPENSEREPORT_SCHEMA, false);
                thisWorksheet.get_Range("C8", Missing.Value).XPath.SetValue(xmlMapObject, (xPath + "ns1:Payment/ns1:Amount"), OfficeCodeBehind.EXPENSEREPORT_SCHEMA, false);
                thisWorksheet.get_Range("G7", Missing.Value).XPath.SetValue(xmlMapObject, (xPath + "ns1:Status/ns1:StatusText"), OfficeCodeBehind.EXPENSEREPORT_SCHEMA, false);
                thisWorksheet.get_Range("G8", Missing.Value).XPath.SetValue(xmlMapObject, (xPath + "ns1:Dates/ns1:Submitted"), OfficeCodeBehind.EXPENSEREPORT_SCHEMA, false);
                thisWorksheet.get_Range("G9", Missing.Value).XPath.SetValue(xmlMapObject, (xPath + "ns1:Dates/ns1:ManagerApproved"), OfficeCodeBehind.EXPENSEREPORT_SCHEMA, false);
                xlList.ShowTotals = true;
                xlList.ListColumns[6].TotalsCalculation = XlTotalsCalculation.xlTotalsCalculationSum;
                xlList.ListColumns[7].TotalsCalculation = XlTotalsCalculation.xlTotalsCalculationSum;
                xlList.ListColumns[6].Range.Style = "Currency";
                xlList.ListColumns[7].Range.Style = "Currency";
                // Activating A1 moves the selection off the list after it was selected for
                // creation.
                thisWorksheet.get_Range("A1", Missing.Value).Activate();
                return xlList;
            }
            catch (Exception ex)
            {
                Interaction.MsgBox((("Error mapping schema to worksheet " + (thisWorksheet.Name + "\r\n")) 
                                + ex.Message), MsgBoxStyle.OkOnly, null);
            }

            // Reached only after the catch block has run, so the caller gets null and its later
            // formatting call fails into its own catch block.
            return null;
        }

        /// <summary>
        /// Records a manager decision from a detail sheet. It acts on YES links, and on NO links
        /// only outside Review. It reads the report Id from column 2 of the sheet's first list,
        /// writes the link text and the Manager_Comments value into columns 7 and 8 of the matching
        /// Review row, and for YES restyles the clicked cell.
        /// </summary>
        private void thisWorkbook_SheetFollowHyperlink(object Sh, Hyperlink Target)
        {
            try
            {
                thisApplication.ScreenUpdating = false;
                Microsoft.Office.Interop.Excel.Range origRange = Target.Range;
                if ((Target.TextToDisplay == "YES") 
                            || ((Target.TextToDisplay == "NO") && !(((Worksheet)(Sh)).Name == "Review")))
                {
                    Worksheet singleReport = ((Worksheet)(Sh));
                    int reportId;
                    // On Review, column 2 of the first list holds the employee name, so this check
                    // fails there and the handler returns. The finally block still reprotects
                    // Review.
                    if(Microsoft.VisualBasic.Information.IsNumeric(((Range)(singleReport.ListObjects[1].DataBodyRange[1, 2])).get_Value(Missing.Value)))
                    {
                        reportId = Convert.ToInt32(((Range)(singleReport.ListObjects[1].DataBodyRange[1, 2])).get_Value(Missing.Value));
                    }
                    
                    else
                    {
                        return;
                    }

                    string managerComments = Convert.ToString(singleReport.get_Range("Manager_Comments", Missing.Value).get_Value(Missing.Value));
                    
                    string buttonValue = Target.TextToDisplay;
                    ListObject reportHeaders = this.mainWorksheet.ListObjects[1];
                    this.mainWorksheet.Unprotect(Missing.Value);
                    // Only the first Review row whose Id matches is updated. If no row matches,
                    // nothing on Review changes.
                    for (int i = 1; (i <= reportHeaders.ListRows.Count); i++)
                    {
                        if((Convert.ToInt32(((Range)(reportHeaders.DataBodyRange[i, 1])).get_Value(Missing.Value)) == reportId))
                        {
                            ((Range)(reportHeaders.DataBodyRange[i, 7])).set_Value(Missing.Value, buttonValue);
                            ((Range)(reportHeaders.DataBodyRange[i, 8])).set_Value(Missing.Value, managerComments);
                            break;
                        }
                    }
                    singleReport.Unprotect(Missing.Value);
                    singleReport.Activate();
                    // Only a YES click removes its link, styles the cell, clears the cell below
                    // and deletes two shapes. A NO click keeps its link, so the choice can still
                    // be changed.
                    if((Target.TextToDisplay == "YES"))
                    {
                        Target.TextToDisplay = "YES";
                        Target.Range.Hyperlinks.Delete();
                        origRange.Font.Bold = true;
                        origRange.Font.ColorIndex = 2;
                        origRange.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                        origRange.Interior.ColorIndex = 50;
                        origRange.get_Offset(1, 0).Clear();
                        singleReport.Shapes.Item("Picture 1").Delete();
                        singleReport.Shapes.Item("Picture 2").Delete();
                    }
                    // The detail sheet is reprotected with default permissions, unlike Review,
                    // which allows sorting and filtering.
                    singleReport.Protect(Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value);
                    this.mainWorksheet.Activate();
                }
            }
            catch (Exception ex)
            {
                Interaction.MsgBox(ex.Message, MsgBoxStyle.OkOnly, null);
            }
            finally
            {
                this.mainWorksheet.Protect(Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, true, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, true, true, Missing.Value);
                thisApplication.ScreenUpdating = true;
            }
        }

        /// <summary>
        /// Colors the header row and gives the list a thin border. Any failure is shown in a
        /// message box.
        /// </summary>
        private void FormatListObject(ListObject listObjectItem)
        {
            try
            {
                listObjectItem.HeaderRowRange.Interior.ColorIndex = 53;
                listObjectItem.HeaderRowRange.Font.ColorIndex = 2;
                Microsoft.Office.Interop.Excel.Border listBorder;
                // The loop runs over the XlBordersIndex values from xlEdgeLeft to
                // xlInsideHorizontal: the four outer edges plus both inside borders. The diagonals
                // fall before xlEdgeLeft and are left alone.
                int i = (int)XlBordersIndex.xlEdgeLeft;
                for (; (i <= (int)XlBordersIndex.xlInsideHorizontal); i++)
                {
                    listBorder = listObjectItem.Range.Borders[((Microsoft.Office.Interop.Excel.XlBordersIndex)(i))];
                    listBorder.Weight = Microsoft.Office.Interop.Excel.XlBorderWeight.xlThin;
                    listBorder.ColorIndex = 15;
                }
            }
            catch (Exception ex)
            {
                Interaction.MsgBox(("Error formatting list object!\r\n" + ex.Message), MsgBoxStyle.OkOnly, null);
            }
        }

        /// <summary>
        /// Adds two cell-value conditions to the range, one for "NO" and one for "YES".
        /// FormatConditions[1] and [2] refer to these only when the range had no conditions before.
        /// </summary>
        private void ConditionalFormatting(ref Microsoft.Office.Interop.Excel.Range formatRange)
        {
            formatRange.FormatConditions.Add(XlFormatConditionType.xlCellValue, XlFormatConditionOperator.xlEqual, "=\"NO\"", Missing.Value);
            formatRange.FormatConditions[1].Font.ColorIndex = 2;
            formatRange.FormatConditions[1].Interior.ColorIndex = 3;
            formatRange.FormatConditions.Add(XlFormatConditionType.xlCellValue, XlFormatConditionOperator.xlEqual, "=\"YES\"", Missing.Value);
            formatRange.FormatConditions[2].Font.ColorIndex = 2;
            formatRange.FormatConditions[2].Interior.ColorIndex = 50;
        }
        
        /// <summary>
        /// Runs before every XML import into any map in the workbook. It keeps column widths as
        /// laid out and hides validation error dialogs. Cancel is left unchanged, so the import
        /// proceeds.
        /// </summary>
        private void thisWorkbook_BeforeXmlImport(XmlMap Map, string Url, bool IsRefresh, ref bool Cancel)
        {
            Map.AdjustColumnWidth = false;
            Map.ShowImportExportValidationErrors = false;
        }

        /// <summary>
        /// Sends pending decisions from the Review list to the service. A row is submitted only
        /// when column 7 reads YES or NO in any letter case and its Status is neither
        /// ManagerApproved nor Declined. A NO also needs a comment.
        /// </summary>
        private void approvalbutton_Click()
        {
            try
            {
                bool approved = false;
                string comment;
                string approval;
                string status = "";
                int approveCount = 0;
                ListObject reportHeaders = this.mainWorksheet.ListObjects[1];
                if(reportHeaders.DataBodyRange.Rows.Count < 1)
                {
                    Interaction.MsgBox("There are no reports to approve!", MsgBoxStyle.OkOnly, null);
                    return;
                }

                this.mainWorksheet.Unprotect(Missing.Value);
                // Loops over every data row, including rows hidden by the filter.
                for (int i = 1; (i <= reportHeaders.DataBodyRange.Rows.Count); i++)
                {
                    string reportId = Convert.ToString(((Range)(reportHeaders.DataBodyRange[i, 1])).get_Value(Missing.Value));
                    approval = Convert.ToString(((Range)(reportHeaders.DataBodyRange[i, 7])).get_Value(Missing.Value));
                    status = Convert.ToString(((Range)(reportHeaders.DataBodyRange[i, 4])).get_Value(Missing.Value));
                    if ((approval != null))
                    {
                        if (((approval.ToUpper() == "YES") 
                                    || (approval.ToUpper() == "NO")))
                        {
                            if(((status == "ManagerApproved") || (status == "Declined")))
                            {
                                Interaction.MsgBox("Report Id#"+ reportId+" has already been reviewed.", MsgBoxStyle.OkOnly, null);
                            }
                            
                            else
                            {
                                comment = Convert.ToString(((Range)(reportHeaders.DataBodyRange[i, 8])).get_Value(Missing.Value));
                                if (approval.ToUpper() == "YES")
                                {
                                    approved = true;
                                    status = "ManagerApproved";
                                }
                                else
                                {
                                    approved = false;
                                    status = "Declined";
                                }

                                // For example, a row marked no with an empty comment shows this
                                // prompt and is not sent.
                                if((((comment == null) || (comment.Length == 0)) && !approved))
                                {
                                    Interaction.MsgBox("You need to supply comments for report Id#" + reportId + "!", MsgBoxStyle.OkOnly, null);
                                }
                        
                                else
                                {
                                    // If this call throws, the loop ends in the catch block and
                                    // the count message is skipped, even when earlier rows were
                                    // already sent.
                                    this.proxy.ManagerAuthorizeReport(Convert.ToInt32(reportId), approved, comment);
                                    // Column 7 is overwritten with the new status text. A later
                                    // click then skips the row, because the value is no longer YES
                                    // or NO.
                                    approveCount = approveCount + 1;
                                    ((Range)(reportHeaders.DataBodyRange[i, 7])).set_Value(Missing.Value, status);
                                }
                            }
                        }
                    }
                }

                if(approveCount > 0)
                    Interaction.MsgBox(approveCount.ToString() + " expense report approvals were submitted to the server!", MsgBoxStyle.OkOnly, null);
            }
            catch (Exception ex)
            {
                Interaction.MsgBox(ex.Message, MsgBoxStyle.OkOnly, null);
            }
            finally
            {
                this.mainWorksheet.Protect(Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, true, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, true, true, Missing.Value);
            }
        }

        /// <summary>
        /// Loads the XML file, applies datetransform.xslt from the workbook folder, writes the
        /// result to transformedDoc.xml and loads it into a new document with no XmlResolver. On
        /// any failure it shows the error and returns null.
        /// </summary>
        private XmlDocument cleanupXMLDates(string xmlDocPath)
        {
            try
            {
                XmlDocument xDoc = new XmlDocument();
                xDoc.XmlResolver = null;
                xDoc.Load(xmlDocPath);
                XslTransform xSLT = new XslTransform();
                xSLT.Load((workbookPath + "\\datetransform.xslt"), null);
                xSLT.Transform(xmlDocPath, (this.workbookPath + "\\transformedDoc.xml"), null);
                XmlDocument reportDoc = new XmlDocument();
                reportDoc.XmlResolver = null;
                reportDoc.Load(this.workbookPath + "\\transformedDoc.xml");
                return reportDoc;
            }

            catch (Exception ex)
            {
                Interaction.MsgBox(ex.Message, MsgBoxStyle.OkOnly, null);
            }

            return null;
        }
    }
}

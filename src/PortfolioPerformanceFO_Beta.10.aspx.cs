using System;
using System.Collections;
using System.Data;

public partial class Reports_PortfolioPerformanceFO_Beta : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState, System.Web.UI.ICallbackEventHandler
{
    private void htmltable_rpttypecleintwise_detail(string clientId, string clientName, string groupId, string groupName) { throw new NotImplementedException(); }
    private void htmltable_rpttypecleintwise_detail1(string clientId, string clientName, string groupId, string groupName) { throw new NotImplementedException(); }
    private void htmltable_rpttypecleintwise_detail2(string clientId, string clientName, string groupId, string groupName) { throw new NotImplementedException(); }
    private void htmltable_rpttypescripwise_detail(string scripId, string scripName, string assetId, string assetName) { throw new NotImplementedException(); }
    private void htmltable_rpttypeclientwise_summary() { throw new NotImplementedException(); }
    private void htmltable_rpttypescripwise_summary() { throw new NotImplementedException(); }
    private void ExcelExportDistCopy(string[] kinds, string[] precisions, string[] widths, ArrayList kindList, ArrayList precisionList, ArrayList widthList, DataTable[] tables, string[] names) { throw new NotImplementedException(); }
}

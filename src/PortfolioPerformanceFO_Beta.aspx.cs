using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using DevExpress.Web.ASPxEditors;
using DevExpress.Web.ASPxCallbackPanel;
using BusinessLogicLayer;
using System.Text;
using System.Web.Configuration;
using System.Data.SqlClient;
using Ionic.Zip;
using System.Drawing.Imaging;
using System.Net.Mail;

public partial class Reports_PortfolioPerformanceFO_Beta : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState, System.Web.UI.ICallbackEventHandler
{
    #region Private Variables

    DataSet DsGrpBrnch = new DataSet();
    byte[] logoinByte;
    int RelKeyCounter = 1;
    string[,] emails;
    string data;
    int pageindex;
    #endregion

    #region ContentPlaceHolderID

    ///<summary>
    /// Head1 control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

    ///<summary>
    /// ScriptManager1 control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.ScriptManager ScriptManager1;

    ///<summary>
    /// cmbExport control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.DropDownList cmbExport;

    ///<summary>
    /// ddldate control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.DropDownList ddldate;

    ///<summary>
    /// dtfor control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::DevExpress.Web.ASPxEditors.ASPxDateEdit dtfor;

    ///<summary>
    /// dtfrom control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::DevExpress.Web.ASPxEditors.ASPxDateEdit dtfrom;

    ///<summary>
    /// dtto control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::DevExpress.Web.ASPxEditors.ASPxDateEdit dtto;

    ///<summary>
    /// ChkBFQty control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.CheckBox ChkBFQty;

    ///<summary>
    /// ChkBFPositionValue control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.CheckBox ChkBFPositionValue;

    ///<summary>
    /// ddlrptview control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.DropDownList ddlrptview;

    ///<summary>
    /// ddlrpttype control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.DropDownList ddlrpttype;

    ///<summary>
    /// ddlGroup control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.DropDownList ddlGroup;

    ///<summary>
    /// rdbranchAll control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.RadioButton rdbranchAll;

    ///<summary>
    /// rdbranchSelected control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.RadioButton rdbranchSelected;

    ///<summary>
    /// ddlgrouptype control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.DropDownList ddlgrouptype;

    ///<summary>
    /// UpdatePanel3 control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.UpdatePanel UpdatePanel3;

    ///<summary>
    /// rdddlgrouptypeAll control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.RadioButton rdddlgrouptypeAll;

    ///<summary>
    /// rdddlgrouptypeSelected control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.RadioButton rdddlgrouptypeSelected;

    ///<summary>
    /// rdbClientALL control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.RadioButton rdbClientALL;

    ///<summary>
    /// radPOAClient control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.RadioButton radPOAClient;

    ///<summary>
    /// rdbClientSelected control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.RadioButton rdbClientSelected;

    ///<summary>
    /// rdbTerminalAll control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.RadioButton rdbTerminalAll;

    ///<summary>
    /// rdbTerminalSpecific control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.RadioButton rdbTerminalSpecific;

    ///<summary>
    /// txtTerminal control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.TextBox txtTerminal;

    ///<summary>
    /// txtTerminal_hidden control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.TextBox txtTerminal_hidden;

    ///<summary>
    /// rdbunderlyingall control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.RadioButton rdbunderlyingall;

    ///<summary>
    /// rdbunderlyingselected control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.RadioButton rdbunderlyingselected;

    ///<summary>
    /// rdbExpiryAll control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.RadioButton rdbExpiryAll;

    ///<summary>
    /// rdbExpirySelected control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.RadioButton rdbExpirySelected;

    ///<summary>
    /// chkinstrutype control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.CheckBoxList chkinstrutype;

    ///<summary>
    /// ChkConsolidatedSpot control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.CheckBox ChkConsolidatedSpot;

    ///<summary>
    /// ddlmtmcalbasis control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.DropDownList ddlmtmcalbasis;

    ///<summary>
    /// rdbnetclientboth control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.RadioButton rdbnetclientboth;

    ///<summary>
    /// rdbnetclientrecivabel control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.RadioButton rdbnetclientrecivabel;

    ///<summary>
    /// rdbnetclientpayabel control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.RadioButton rdbnetclientpayabel;

    ///<summary>
    /// chkopen control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.CheckBox chkopen;

    ///<summary>
    /// chkclosepricezero control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.CheckBox chkclosepricezero;

    ///<summary>
    /// chkopenbfpositive control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.CheckBox chkopenbfpositive;

    ///<summary>
    /// chknetpremium control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.CheckBox chknetpremium;

    ///<summary>
    /// chkMktValue control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.CheckBox chkMktValue;

    ///<summary>
    /// chkSpotExp control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.CheckBox chkSpotExp;

    ///<summary>
    /// ddlGeneration control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.DropDownList ddlGeneration;

    ///<summary>
    /// CHKLOGOPRINT control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.CheckBox CHKLOGOPRINT;

    ///<summary>
    /// ChkDISTRIBUTION control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.CheckBox ChkDISTRIBUTION;

    ///<summary>
    /// chkOpenPosition control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.CheckBox chkOpenPosition;

    ///<summary>
    /// ddloptionformail control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.DropDownList ddloptionformail;

    ///<summary>
    /// ddlExcelEmail control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.DropDownList ddlExcelEmail;

    ///<summary>
    /// btnshow control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.Button btnshow;

    ///<summary>
    /// btnprint control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.Button btnprint;

    ///<summary>
    /// btnExcel control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.Button btnExcel;

    ///<summary>
    /// btnmail control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.Button btnmail;

    ///<summary>
    /// btnexportmf control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::DevExpress.Web.ASPxEditors.ASPxButton btnexportmf;

    ///<summary>
    /// btnexportmfgrp control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::DevExpress.Web.ASPxEditors.ASPxButton btnexportmfgrp;

    ///<summary>
    /// btnsendemail control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::DevExpress.Web.ASPxEditors.ASPxButton btnsendemail;

    ///<summary>
    /// btnsendemailgrp control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::DevExpress.Web.ASPxEditors.ASPxButton btnsendemailgrp;

    ///<summary>
    /// txtSelectionID control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.TextBox txtSelectionID;

    ///<summary>
    /// cmbsearchOption control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.DropDownList cmbsearchOption;

    ///<summary>
    /// lstSlection control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.ListBox lstSlection;

    ///<summary>
    /// txtSelectionID_hidden control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.TextBox txtSelectionID_hidden;

    ///<summary>
    /// btnhide control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.Button btnhide;

    ///<summary>
    /// HiddenField_Group control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.HiddenField HiddenField_Group;

    ///<summary>
    /// HiddenField_Branch control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.HiddenField HiddenField_Branch;

    ///<summary>
    /// HiddenField_Client control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.HiddenField HiddenField_Client;

    ///<summary>
    /// HiddenField_Product control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.HiddenField HiddenField_Product;

    ///<summary>
    /// HiddenField_Expiry control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.HiddenField HiddenField_Expiry;

    ///<summary>
    /// HiddenField_emmail control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.HiddenField HiddenField_emmail;

    ///<summary>
    /// UpdateProgress1 control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.UpdateProgress UpdateProgress1;

    ///<summary>
    /// GnrcCallBackPanel control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::DevExpress.Web.ASPxCallbackPanel.ASPxCallbackPanel GnrcCallBackPanel;

    ///<summary>
    /// BbtnExportMF control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.Button BbtnExportMF;

    ///<summary>
    /// BbtnExportMFGRP control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.Button BbtnExportMFGRP;

    ///<summary>
    /// EbtnSendEmail control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.Button EbtnSendEmail;

    ///<summary>
    /// EbtnSendEmailGRP control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.Button EbtnSendEmailGRP;

    ///<summary>
    /// cmbclient control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.DropDownList cmbclient;

    ///<summary>
    /// hiddencount control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.HiddenField hiddencount;

    ///<summary>
    /// DIVdisplayPERIOD control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl DIVdisplayPERIOD;

    ///<summary>
    /// lnkPrev control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.LinkButton lnkPrev;

    ///<summary>
    /// cmbgroup control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.DropDownList cmbgroup;

    ///<summary>
    /// lnkNext control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.LinkButton lnkNext;

    ///<summary>
    /// updatepanel_trprevnext control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.UpdatePanel updatepanel_trprevnext;

    ///<summary>
    /// ASPxFirst control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.LinkButton ASPxFirst;

    ///<summary>
    /// ASPxPrevious control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.LinkButton ASPxPrevious;

    ///<summary>
    /// ASPxNext control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.LinkButton ASPxNext;

    ///<summary>
    /// ASPxLast control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.LinkButton ASPxLast;

    ///<summary>
    /// listRecord control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.Label listRecord;

    ///<summary>
    /// tblpage control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlTable tblpage;

    ///<summary>
    /// display control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl display;

    ///<summary>
    /// TotalGrp control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.WebControls.HiddenField TotalGrp;

    ///<summary>
    /// UpdatePanel1 control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.UpdatePanel UpdatePanel1;

    ///<summary>
    /// form1 control.
    ///</summary>
    ///<remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    ///</remarks>
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    #endregion


    #region AspxPage Parameters

    protected System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }
    protected ASP.global_asax ApplicationInstance
    {
        get
        {
            return ((ASP.global_asax)(this.Context.ApplicationInstance));
        }
    }

    #endregion
    #region  Page Actions
    /// <summary>
    /// A missing userid in session only queues the client SignOff script. The rest of the load
    /// still runs in this request.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (HttpContext.Current.Session["userid"] == null)
        {
            Page.ClientScript.RegisterStartupScript(GetType(), "SighOff", "<script>SignOff();</script>");
        }
        if (!IsPostBack)
        {
            Page.ClientScript.RegisterStartupScript(GetType(), "JScript", "<script language='javascript'>Page_Load();</script>");
            date();
        }
        ddldate.Focus();
        // Registers CallServer(arg, context) on the client. It routes to RaiseCallbackEvent and
        // returns the reply to ReceiveServerData.
        string cbReference = Page.ClientScript.GetCallbackEventReference(this, "arg", "ReceiveServerData", "context");
        string callbackScript = "function CallServer(arg, context)" +
            "{ " + cbReference + ";}";
        Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "CallServer",
            callbackScript, true);
    }
    /// <summary>
    /// The page index is kept in ViewState so it survives postbacks. When no value has been stored,
    /// it defaults to 0, the first page.
    /// </summary>
    public int CurrentPage
    {

        get
        {
            // look for current page in ViewState
            object o = this.ViewState["CurrentPage"];
            if (o == null)
                return 0;   // default to showing the first page   

            // The value is read back through Convert.ToInt16. A stored value above 32767
            // overflows, even though the property type is int.
            return Convert.ToInt16(o.ToString());
        }
        set { this.ViewState["CurrentPage"] = value; }
    }
    /// <summary>
    /// Same storage rule as CurrentPage. When no value has been stored, LastPage is 0.
    /// </summary>
    public int LastPage
    {

        get
        {
            // look for current page in ViewState
            object o = this.ViewState["LastPage"];
            if (o == null)
                return 0;   // default to showing the first page   

            return Convert.ToInt16(o.ToString());
        }
        set { this.ViewState["LastPage"] = value; }
    }
    /// <summary>
    /// Handles the client-side CallServer callback. The argument is "Kind~item,item,...", where
    /// each item is "id;name". Kind is one of Clients, Expiry, Product, Group, Branch or
    /// MAILEMPLOYEE. The reply, stored in data, is "Kind~idlist". An argument without a "~" throws
    /// at strValue[1]. An item without a ";" throws at strSep[1] in the non-Clients/Expiry branch.
    /// </summary>
    void ICallbackEventHandler.RaiseCallbackEvent(string eventArgument)
    {
        string str = eventArgument.ToString();

        string[] strValue = str.Split('~');
        string[] strObject = strValue[1].Split(',');
        string strID, strName;
        strID = "";
        strName = "";

        // strName is built alongside strID, but only strID is returned to the client.
        for (int i = 0; i < strObject.Length; i++)
        {
            // Only Clients and Expiry take the quoted path below. Product, Group, Branch and
            // MAILEMPLOYEE items keep their id unquoted, so the id list is numeric-style, e.g.
            // "3;North,7;South" gives "3,7".
            if (strValue[0] != "Clients" && strValue[0] != "Expiry")
            {
                string[] strSep = strObject[i].Split(';');
                if (strID == "")
                {
                    strID = strSep[0];
                    strName = strSep[0] + ";" + strSep[1];
                }
                else
                {
                    strID = strID + "," + strSep[0];
                    strName = strName + "," + strSep[0] + ";" + strSep[1];
                }
            }
            else
            {
                // Clients and Expiry ids are trimmed at the first '-' and wrapped in single quotes
                // so the list can sit inside a SQL IN (...). For example, "CL001-A;Smith" gives
                // "'CL001'".
                string[] strSep = strObject[i].Split(';');
                string[] strSym = strSep[0].Split('-');
                if (strID == "")
                {
                    // The MAILEMPLOYEE test can never be true here, because this branch runs only
                    // for Clients or Expiry. The quoted form is the one that always applies.
                    if (strValue[0] == "MAILEMPLOYEE")
                    {
                        strID = strSym[0];
                    }
                    else
                    {
                        strID = "'" + strSym[0] + "'";
                        strName = "'" + strSym[0] + "';" + strSep[1];
                    }

                }
                else
                {
                    if (strValue[0] == "MAILEMPLOYEE")
                    {
                        strID = strID + "," + strSym[0];
                    }
                    else
                    {
                        strID = strID + ",'" + strSym[0] + "'";
                        strName = strName + ",'" + strSym[0] + "';" + strSep[1];
                    }

                }
            }
        }

        // If Kind matches none of these values, data is left as it was from earlier in this
        // request. GetCallbackResult then returns that value, which may be null.
        if (strValue[0] == "Clients")
        {
            data = "Clients~" + strID;
        }
        else if (strValue[0] == "Expiry")
        {
            data = "Expiry~" + strID;
        }
        else if (strValue[0] == "Product")
        {
            data = "Product~" + strID;
        }
        else if (strValue[0] == "Group")
        {
            data = "Group~" + strID;
        }
        else if (strValue[0] == "Branch")
        {
            data = "Branch~" + strID;
        }
        else if (strValue[0] == "MAILEMPLOYEE")
        {
            data = "MAILEMPLOYEE~" + strID;
        }
    }
    /// <summary>
    /// Called by ASP.NET after RaiseCallbackEvent within the same callback request, so data holds
    /// the value just built.
    /// </summary>
    string ICallbackEventHandler.GetCallbackResult()
    {
        return data;
    }
    /// <summary>
    /// Sets the default period to the day after the second-latest equity_effectuntil in the current
    /// year, up to the latest one. Month is not after the current month. For example, if the two
    /// latest are 15-Mar and 15-Apr, the period is 16-Mar to 15-Apr. If fewer than two dates exist,
    /// both ends fall back to the database's current date.
    /// </summary>
    private void date()
    {
        dtfor.EditFormatString = oconverter.GetDateFormat("Date");
        dtfrom.EditFormatString = oconverter.GetDateFormat("Date");
        dtto.EditFormatString = oconverter.GetDateFormat("Date");

        System.Data.DataTable dtdate = new System.Data.DataTable();
        dtdate = oDBEngine.GetDataTable("master_equity", " DISTINCT top 2 equity_effectuntil", "  month(equity_effectuntil)<=month(getdate()) and year(equity_effectuntil)=year(getdate())", " equity_effectuntil desc");
      
        if (dtdate.Rows.Count == 2)
        {
            // The date is rebuilt from year, month and day to drop any time part before adding a
            // day.
            dtfrom.Value = Convert.ToDateTime(new DateTime(Convert.ToDateTime(dtdate.Rows[1][0].ToString()).Year, Convert.ToDateTime(dtdate.Rows[1][0].ToString()).Month, Convert.ToDateTime(dtdate.Rows[1][0].ToString()).Day).AddDays(1).ToString());
            dtto.Value = Convert.ToDateTime(dtdate.Rows[0][0].ToString());

        }
        else
        {
            dtfrom.Value = Convert.ToDateTime(oDBEngine.GetDate().ToString());
            dtto.Value = Convert.ToDateTime(oDBEngine.GetDate().ToString());
        }
        // dtfor is parsed from the third standard format string of the database date. Its meaning
        // depends on the server culture's format ordering.
        string[] format = oDBEngine.GetDate().GetDateTimeFormats();
        dtfor.Value = Convert.ToDateTime(format[2]);
    }
    /// <summary>
    /// Loads the group types only when grouping by group (value "1") and no group has been picked
    /// yet. This avoids rebinding over an existing selection.
    /// </summary>
    protected void btnhide_Click(object sender, EventArgs e)
    {
        if (ddlGroup.SelectedItem.Value.ToString() == "1" && HiddenField_Group.Value.ToString().Trim() == "")
        {
            BindGroup();
        }
    }
    /// <summary>
    /// Keeps only digits, commas and spaces from a client-posted id list, so the value can be
    /// inserted into an IN (...) clause as numbers. For example, "12, 7x;--" gives "12, 7". A null
    /// input stays null. An input with no kept characters gives "null", so "in(null)" matches
    /// nothing.
    /// </summary>
    private string fn_IdList(string value)
    {
        if (value == null)
        {
            return value;
        }
        StringBuilder idList = new StringBuilder();
        foreach (char ch in value)
        {
            if ((ch >= '0' && ch <= '9') || ch == ',' || ch == ' ')
            {
                idList.Append(ch);
            }
        }
        return idList.Length > 0 ? idList.ToString() : "null";
    }
    /// <summary>
    /// Builds the quoted, comma-separated list of client ids ('CL...') for the chosen scope. The
    /// scope is either all clients or only clients with POA flag 1. It is further limited by group
    /// type, by the selected groups, by the user's branch hierarchy, or by the selected branches.
    /// </summary>
    private void fn_Client()
    {
        string strclient = null;

        // With "selected clients" chosen, neither branch runs. HiddenField_Client keeps the ids
        // set by the client-side picker.
        if (rdbClientALL.Checked == true)
        {
            if (ddlGroup.SelectedItem.Value.ToString() == "1")
            {
                if (rdddlgrouptypeAll.Checked == true)
                {
                    // The "0" value is the "Select GroupType" placeholder inserted by BindGroup.
                    // While it is selected, no list is built.
                    if (ddlgrouptype.SelectedItem.Value.ToString() != "0")
                    {
                        System.Data.DataTable dt = new System.Data.DataTable();
                        // Apostrophes in the group type are doubled because the text is inserted
                        // inside a SQL string literal.
                        dt = oDBEngine.GetDataTable("tbl_master_contact", "cnt_internalID", " cnt_internalId like 'CL%' and cnt_internalid in(select grp_contactid from tbl_trans_group where  grp_groupmaster in(select gpm_id from tbl_master_groupmaster where gpm_type='" + ddlgrouptype.SelectedItem.Text.ToString().Replace("'", "''") + "'))");
                        if (dt.Rows.Count > 0)
                        {
                            for (int i = 0; i < dt.Rows.Count; i++)
                            {
                                if (strclient == null)
                                {
                                    strclient = "'" + dt.Rows[i][0].ToString() + "'";
                                }
                                else
                                {
                                    strclient = strclient + ",'" + dt.Rows[i][0].ToString() + "'";
                                }

                            }
                        }
                    }
                }
                else
                {
                    System.Data.DataTable dt = new System.Data.DataTable();
                    dt = oDBEngine.GetDataTable("tbl_master_contact", "cnt_internalID", " cnt_internalId like 'CL%' and cnt_internalid in(select grp_contactid from tbl_trans_group where grp_groupmaster in(" + fn_IdList(HiddenField_Group.Value) + "))");
                    if (dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            if (strclient == null)
                            {
                                strclient = "'" + dt.Rows[i][0].ToString() + "'";
                            }
                            else
                            {
                                strclient = strclient + ",'" + dt.Rows[i][0].ToString() + "'";
                            }
                        }
                    }
                }
            }
            else if (rdbranchAll.Checked == true)
            {
                System.Data.DataTable dt = new System.Data.DataTable();
                // userbranchHierarchy comes from session and is inserted as-is into the IN (...)
                // clause. It must already be a comma-separated id list. A missing session value
                // throws here.
                dt = oDBEngine.GetDataTable("tbl_master_contact", "cnt_internalID", " cnt_internalId like 'CL%'  and cnt_branchid in(" + Session["userbranchHierarchy"].ToString() + ")");
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        if (strclient == null)
                        {
                            strclient = "'" + dt.Rows[i][0].ToString() + "'";
                        }
                        else
                        {
                            strclient = strclient + ",'" + dt.Rows[i][0].ToString() + "'";
                        }
                    }
                }
            }
            else
            {
                System.Data.DataTable dt = new System.Data.DataTable();
                dt = oDBEngine.GetDataTable("tbl_master_contact", "cnt_internalID", " cnt_internalId like 'CL%' and cnt_branchid in(" + fn_IdList(HiddenField_Branch.Value) + ")");
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        if (strclient == null)
                        {
                            strclient = "'" + dt.Rows[i][0].ToString() + "'";
                        }
                        else
                        {
                            strclient = strclient + ",'" + dt.Rows[i][0].ToString() + "'";
                        }
                    }
                }
            }
        }
        else if (radPOAClient.Checked == true)
        {
            if (ddlGroup.SelectedItem.Value.ToString() == "1")
            {
                if (rdddlgrouptypeAll.Checked == true)
                {
                    if (ddlgrouptype.SelectedItem.Value.ToString() != "0")
                    {
                        System.Data.DataTable dt = new System.Data.DataTable();
                        dt = oDBEngine.GetDataTable("tbl_master_contact", "cnt_internalID", " cnt_internalId like 'CL%' and cnt_internalid in (select dpd_cntID from tbl_master_contactdpdetails where dpd_POA=1) and cnt_internalid in(select grp_contactid from tbl_trans_group where  grp_groupmaster in(select gpm_id from tbl_master_groupmaster where gpm_type='" + ddlgrouptype.SelectedItem.Text.ToString().Replace("'", "''") + "'))");
                        if (dt.Rows.Count > 0)
                        {
                            for (int i = 0; i < dt.Rows.Count; i++)
                            {
                                if (strclient == null)
                                {
                                    strclient = "'" + dt.Rows[i][0].ToString() + "'";
                                }
                                else
                                {
                                    strclient = strclient + ",'" + dt.Rows[i][0].ToString() + "'";
                                }

                            }
                        }
                    }
                }
                else
                {
                    System.Data.DataTable dt = new System.Data.DataTable();
                    dt = oDBEngine.GetDataTable("tbl_master_contact", "cnt_internalID", " cnt_internalId like 'CL%' and cnt_internalid in (select dpd_cntID from tbl_master_contactdpdetails where dpd_POA=1) and cnt_internalid in(select grp_contactid from tbl_trans_group where grp_groupmaster in(" + fn_IdList(HiddenField_Group.Value) + "))");
                    if (dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            if (strclient == null)
                            {
                                strclient = "'" + dt.Rows[i][0].ToString() + "'";
                            }
                            else
                            {
                                strclient = strclient + ",'" + dt.Rows[i][0].ToString() + "'";
                            }
                        }
                    }
                }
            }
            else if (rdbranchAll.Checked == true)
            {
                System.Data.DataTable dt = new System.Data.DataTable();
                dt = oDBEngine.GetDataTable("tbl_master_contact", "cnt_internalID", " cnt_internalId like 'CL%'  and cnt_internalid in (select dpd_cntID from tbl_master_contactdpdetails where dpd_POA=1) and cnt_branchid in(" + Session["userbranchHierarchy"].ToString() + ")");
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        if (strclient == null)
                        {
                            strclient = "'" + dt.Rows[i][0].ToString() + "'";
                        }
                        else
                        {
                            strclient = strclient + ",'" + dt.Rows[i][0].ToString() + "'";
                        }
                    }
                }
            }
            else
            {
                System.Data.DataTable dt = new System.Data.DataTable();
                dt = oDBEngine.GetDataTable("tbl_master_contact", "cnt_internalID", " cnt_internalId like 'CL%' and cnt_internalid in (select dpd_cntID from tbl_master_contactdpdetails where dpd_POA=1) and cnt_branchid in(" + fn_IdList(HiddenField_Branch.Value) + ")");
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        if (strclient == null)
                        {
                            strclient = "'" + dt.Rows[i][0].ToString() + "'";
                        }
                        else
                        {
                            strclient = strclient + ",'" + dt.Rows[i][0].ToString() + "'";
                        }
                    }
                }
            }
        }

        // With the all or POA scope the hidden field takes the list found, empty when no client
        // matched; with selected clients it keeps the picker's ids.
        if (strclient != null || rdbClientALL.Checked == true || radPOAClient.Checked == true)
        {
            this.HiddenField_Client.Value = strclient;
        }
    }
    private void fn_segment()
    {
        // Appends each CM-segment exchange id to ViewState["segment"], each preceded by a comma.
        // Starting from null, two ids 5 and 9 give ",5,9". Calling this method again on the same
        // page appends the ids once more.
        System.Data.DataTable dt = oDBEngine.GetDataTable("tbl_master_companyexchange", "EXCH_INTERNALID", "exch_segmentid like 'CM%'", null);
        if (dt.Rows.Count > 0)
        {
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                ViewState["segment"] = ViewState["segment"] + "," + dt.Rows[i][0].ToString();
            }
        }

    }
    /// <summary>
    /// Refills the group-type dropdown with distinct gpm_Type values. "Select GroupType" with value
    /// "0" is always placed at index 0, including when the table is empty. fn_Client relies on that
    /// "0" value.
    /// </summary>
    public void BindGroup()
    {
        string strTable = null, strFieldName = null, strWhereClause = null;
        ddlgrouptype.Items.Clear();
        strTable = "tbl_master_groupmaster";
        strFieldName = "distinct gpm_Type";
        strWhereClause = null;
        System.Data.DataTable dt = oDBEngine.GetDataTable(strTable, strFieldName, strWhereClause);
        if (dt.Rows.Count > 0)
        {
            ddlgrouptype.DataSource = dt;
            ddlgrouptype.DataTextField = "gpm_Type";
            ddlgrouptype.DataValueField = "gpm_Type";
            ddlgrouptype.DataBind();
            ddlgrouptype.Items.Insert(0, new ListItem("Select GroupType", "0"));
            dt.Dispose();
        }
        else
        {
            ddlgrouptype.Items.Insert(0, new ListItem("Select GroupType", "0"));
        }
    }
    protected void btnshow_Click(object sender, EventArgs e)
    {
        procedure();

    }
    /// <summary>
    /// Renders the results once "YES" has been returned. At that point ViewState["dataset"] must
    /// hold a DataSet with at least one table. An empty first table renders nothing.
    /// </summary>
    private void htmlbind(string result)
    {

        if (result == "YES")
        {
            ds = (DataSet)ViewState["dataset"];

            if (ds.Tables[0].Rows.Count > 0)
            {
                // ddlrptview "0" gives the client-wise view. Any other value gives the instrument
                // (scrip/asset) view. Within each view, ddlrpttype "0" gives the detailed paged
                // output, otherwise the summary.
                if (ddlrptview.SelectedItem.Value.ToString() == "0")
                {
                    ddlbandforgroup();
                    if (ddlrpttype.SelectedItem.Value.ToString().Trim() == "0")
                    {
                        // The detailed view always restarts at the first page when it is rebuilt.
                        CurrentPage = 0;
                        ddlbandforClient();
                    }
                    else
                    {
                        htmltable_rpttypeclientwise_summary();
                    }
                }
                else
                {
                    ddlbandforasset();
                    if (ddlrpttype.SelectedItem.Value.ToString().Trim() == "0")
                    {
                        CurrentPage = 0;
                        ddlbandforScrip();
                    }
                    else
                    {
                        htmltable_rpttypescripwise_summary();
                    }


                }
            }


        }
        // "NO" and "SEECTION" are checked against that exact spelling. They show the client's
        // NORECORD message with codes 1 and 2. Any other result value leaves the page unchanged.
        if (result == "NO")
        {
            ScriptManager.RegisterStartupScript(this, GetType(), "NORECORD3", "NORECORD(1);", true);
        }
        if (result == "SEECTION")
        {
            ScriptManager.RegisterStartupScript(this, GetType(), "NORECORD3", "NORECORD(2);", true);
        }
    }
    #endregion
}

/*
 * Builds the portfolio performance report text for every client of every group in the DataSet kept
 * in ViewState, then mails it either as one mail per group or as one combined mail to typed-in
 * addresses. Both methods rebind cmbgroup and cmbclient to distinct groups and clients, call
 * htmltable_rpttypecleintwise_detail2 for each client, and then read ViewState["mail"], joining
 * those values into ViewState["GRPmail"]. The strings "mail" and "UserMail" act as empty markers:
 * the first value replaces the marker and later values are appended. Send outcomes are folded into
 * ViewState["mailsendresult"], which picks the browser alert, and Page_Load() is registered to run
 * again on the client at the end.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.SessionState;
using DevExpress.Web;
using BusinessLogicLayer;
using System.Data.SqlClient;
using Ionic.Zip;

public partial class Reports_PortfolioPerformanceFO_Beta : System.Web.UI.Page, System.Web.UI.ICallbackEventHandler
{

    /// <summary>
    /// Sends one report per group, taking the groups and their clients from ViewState["dataset"],
    /// so that DataSet must be stored before this runs and its first table must have GRPID,
    /// GRPNAME, CUSTOMERID and CLIENTNAME columns.
    /// </summary>
    private void branhgroupemail()
    {
        // mailsendresult starts at "no", and if no group is sent, "no" matches none of the alert
        // checks at the end, so only the Page_Load script is registered.
        this.ViewState["GRPmail"] = "mail";
		this.ViewState["mailsendresult"] = "no";
		
        ds = (DataSet) this.ViewState["dataset"];
        DataView dv = new DataView(ds.Tables[0]);
        // ToTable(true, ...) keeps one row per distinct GRPID/GRPNAME pair, so a group appears
        // once however many client rows it has.
        dtgroupcontactid = dv.ToTable(true, "GRPID", "GRPNAME");

        if (dtgroupcontactid.Rows.Count > 0)
        {
            cmbgroup.DataSource = dtgroupcontactid;
            cmbgroup.DataValueField = "GRPID";
            cmbgroup.DataTextField = "GRPNAME";
            cmbgroup.DataBind();
        }


        for (int j = 0; j < cmbgroup.Items.Count; j++)
        {
            ds = (DataSet)this.ViewState["dataset"];
            DataView dv2 = new DataView();
            dv2 = ds.Tables[0].DefaultView;
            // The filter compares GRPID with the current combo value written as a quoted literal,
            // leaving only that group's rows.
            dv2.RowFilter = "GRPID='" + cmbgroup.Items[j].Value + "'";

            System.Data.DataTable dt1 = new DataTable();
            dt1 = dv2.ToTable();

            DataView dv1 = new DataView(dt1);
            // A client with several rows in the group is reported once.
            Distinctclient = dv1.ToTable(true, "CUSTOMERID", "CLIENTNAME");

            if (Distinctclient.Rows.Count > 0)
            {

                cmbclient.DataSource = Distinctclient;
                cmbclient.DataValueField = "CUSTOMERID";
                cmbclient.DataTextField = "CLIENTNAME";
                cmbclient.DataBind();
            }
            for (int i = 0; i < cmbclient.Items.Count; i++)
            {
                
                // The group name is read from the first filtered row, which exists because the
                // group id came from the same table, and after the call the loop takes
                // ViewState["mail"] as this client's text.
                htmltable_rpttypecleintwise_detail2(cmbclient.Items[i].Value, (cmbclient.Items[i].Text.ToString()).Trim(), (cmbgroup.Items[j].Value.ToString()).Trim(), (dt1.Rows[0]["GRPNAME"].ToString()).Trim());

                // For example, clients A and B turn "mail" into A's text and then into A's text
                // followed by B's text, with no separator between them.
                if ((this.ViewState["GRPmail"].ToString()).Trim() == "mail")
                {
                    this.ViewState["GRPmail"] = ((this.ViewState["mail"].ToString()).Trim());
                }
                else
                {
                    this.ViewState["GRPmail"] = ((this.ViewState["GRPmail"].ToString()).Trim() + (this.ViewState["mail"].ToString()).Trim());
                }

            }
            // A ddlGroup value of "1" selects SendReportBrportfoliogroup and any other value
            // selects SendReportBrportfolio, and both receive the group's combined text, group
            // name, bill date, the subject "Portfolio Performance[billdate]" and the group id.
            if ((ddlGroup.SelectedItem.Value == "1"))
            {
                if (oDBEngine.SendReportBrportfoliogroup(((this.ViewState["GRPmail"].ToString()).Trim()), (cmbgroup.Items[j].Text.ToString()).Trim(), ((this.ViewState["billdate"].ToString()).Trim()), "Portfolio Performance" + "[" + (this.ViewState["billdate"].ToString()).Trim() + "]", (cmbgroup.Items[j].Value)))
                {
					// A failure sets "errorsuccess", while a success turns "errorsuccess" into
					// "someclienterror" and any other value into "success". Traced: fail then
					// success gives "someclienterror", success then fail gives "errorsuccess", and
					// fail, success, success gives "success", so the last outcomes decide the
					// alert.
					if ((this.ViewState["mailsendresult"].ToString()).Trim() == "errorsuccess")
                    {
                        this.ViewState["mailsendresult"] = "someclienterror";
                    }
                    else
                    {
                        this.ViewState["mailsendresult"] = "success";
                    }
                }
                else
                {
                    this.ViewState["mailsendresult"] = "errorsuccess";
                }
                // Resetting to the marker keeps one group's text out of the next group's mail.
                this.ViewState["GRPmail"] = "mail";
            }
            else if (oDBEngine.SendReportBrportfolio(((this.ViewState["GRPmail"].ToString()).Trim()), (cmbgroup.Items[j].Text.ToString()).Trim(), ((this.ViewState["billdate"].ToString()).Trim()), "Portfolio Performance" + "[" + (this.ViewState["billdate"].ToString()).Trim() + "]", (cmbgroup.Items[j].Value)))
            {
				if ((this.ViewState["mailsendresult"].ToString()).Trim() == "errorsuccess")
                    {
                        this.ViewState["mailsendresult"] = "someclienterror";
                    }
                    else
                    {
                        this.ViewState["mailsendresult"] = "success";
                    }
            }
            else
            {
                this.ViewState["mailsendresult"] = "errorsuccess";
            }
            this.ViewState["GRPmail"] = "mail";
        }
		// Only one of these three values can be held, so at most one alert is shown, and each
		// alert has its own script key so the registrations do not replace one another.
		if ((this.ViewState["mailsendresult"].ToString()).Trim() == "someclienterror")
{
Page.ClientScript.RegisterStartupScript(this.GetType(), "JScript40", "<script language='javascript'>alert('Mail Sent Successfully !!'+'\\n'+'Emails not Sent For Clients Without Email-Id ...');</script>");
}
if ((this.ViewState["mailsendresult"].ToString()).Trim() =="success" )
{
Page.ClientScript.RegisterStartupScript(this.GetType(), "JScript50", "<script language='javascript'>alert('Mail Sent Successfully !!');</script>");
}
if ((this.ViewState["mailsendresult"].ToString()).Trim() == "errorsuccess")
{
Page.ClientScript.RegisterStartupScript(this.GetType(), "JScript60", "<script language='javascript'>alert('Error on sending!Try again..');</script>");
}
// This is registered whatever the outcome, so the client-side Page_Load() runs after the postback.
Page.ClientScript.RegisterStartupScript(this.GetType(), "JScript12", "<script language='javascript'>Page_Load();</script>"); 

    }


    /// <summary>
    /// Sends the report text of all groups, combined, to each address in the comma-separated
    /// HiddenField_emmail.
    /// </summary>
    private void optionforemailclient()
    {


        // When no address is given, nothing is built or sent and NORECORD(5) is registered through
        // ScriptManager instead.
        if ((HiddenField_emmail.Value.ToString()).Trim() == "")
        {
            System.Web.UI.ScriptManager.RegisterStartupScript((System.Web.UI.Page)this, this.GetType(), "NORECORD", "NORECORD(5);", true);
        }
        else
        {
            this.ViewState["GRPmail"] = "mail";
             // Usermail collects the text of every group and starts at the marker "UserMail",
             // which the first group's text replaces.
             this.ViewState["Usermail"] = "UserMail";
			 this.ViewState["mailsendresult"] = "no";

            ds = (DataSet)this.ViewState["dataset"];
            DataView dv = new DataView(ds.Tables[0]);
            dtgroupcontactid = dv.ToTable(true, "GRPID", "GRPNAME");

            if (dtgroupcontactid.Rows.Count > 0)
            {
                cmbgroup.DataSource = dtgroupcontactid;
                cmbgroup.DataValueField = "GRPID";
                cmbgroup.DataTextField = "GRPNAME";
                cmbgroup.DataBind();
            }


            for (int j = 0; j < cmbgroup.Items.Count; j++)
            {
                ds = (DataSet)this.ViewState["dataset"];
                DataView dv2 = new DataView();
                dv2 = ds.Tables[0].DefaultView;
                dv2.RowFilter = "GRPID='" + cmbgroup.Items[j].Value + "'";

                System.Data.DataTable dt1 = new DataTable();
                dt1 = dv2.ToTable();

                DataView dv1 = new DataView(dt1);
                Distinctclient = dv1.ToTable(true, "CUSTOMERID", "CLIENTNAME");

                if (Distinctclient.Rows.Count > 0)
                {

                    cmbclient.DataSource = Distinctclient;
                    cmbclient.DataValueField = "CUSTOMERID";
                    cmbclient.DataTextField = "CLIENTNAME";
                    cmbclient.DataBind();
                }
                for (int i = 0; i < cmbclient.Items.Count; i++)
                {
                    htmltable_rpttypecleintwise_detail2(cmbclient.Items[i].Value, (cmbclient.Items[i].Text.ToString()).Trim(), (cmbgroup.Items[j].Value.ToString()).Trim(), (dt1.Rows[0]["GRPNAME"].ToString()).Trim());

                    if ((this.ViewState["GRPmail"].ToString()).Trim() == "mail")
                    {
                        this.ViewState["GRPmail"] = ((this.ViewState["mail"].ToString()).Trim());
                    }
                    else
                    {
                        this.ViewState["GRPmail"] = ((this.ViewState["GRPmail"].ToString()).Trim() + (this.ViewState["mail"].ToString()).Trim());
                    }

                }
                // The same marker scheme works one level up: each group's GRPmail text is appended
                // to Usermail, and GRPmail is then reset for the next group.
                if ((this.ViewState["Usermail"].ToString()).Trim() == "UserMail")
                {
                    this.ViewState["Usermail"] = ((this.ViewState["GRPmail"].ToString()).Trim());
                }
                else
                {
                    this.ViewState["Usermail"] = ((this.ViewState["Usermail"].ToString()).Trim() + (this.ViewState["GRPmail"].ToString()).Trim());
                }
                this.ViewState["GRPmail"] = "mail";
            }
            
            string to = HiddenField_emmail.Value.ToString();
            // Each entry is trimmed and sent the same Usermail text, so a list of two addresses
            // produces two identical mails.
            string[] toarray = to.Split(',');

            for (int k = 0; k < toarray.Length; k++)
            {
                if (oDBEngine.SendReportSt(((this.ViewState["Usermail"].ToString()).Trim()), ((toarray[k]).ToString()).Trim(), ((this.ViewState["billdate"].ToString()).Trim()), "Portfolio Performance" + "[" + (this.ViewState["billdate"].ToString()).Trim() + "]"))
                {
                    // Outcomes are folded here in the same way as in branhgroupemail, but per
                    // recipient rather than per group.
                    if ((this.ViewState["mailsendresult"].ToString()).Trim() == "errorsuccess")
                    {
                        this.ViewState["mailsendresult"] = "someclienterror";
                    }
                    else
                    {
                        this.ViewState["mailsendresult"] = "success";
                    }
                }
                else
                {
                    this.ViewState["mailsendresult"] = "errorsuccess";
                }
            }


            if ((this.ViewState["mailsendresult"].ToString()).Trim() == "someclienterror")
            {
                Page.ClientScript.RegisterStartupScript(this.GetType(), "JScript10", "<script language='javascript'>alert('Mail Sent Successfully !!'+'\\n'+'Emails not Sent For Clients Without Email-Id ...');</script>");
            }
            if ((this.ViewState["mailsendresult"].ToString()).Trim() == "success")
            {
                Page.ClientScript.RegisterStartupScript(this.GetType(), "JScript20", "<script language='javascript'>alert('Mail Sent Successfully !!');</script>");
            }
            if ((this.ViewState["mailsendresult"].ToString()).Trim() == "errorsuccess")
            {
                Page.ClientScript.RegisterStartupScript(this.GetType(), "JScript30", "<script language='javascript'>alert('Error on sending!Try again..');</script>");
            }
        }

            // This sits outside the if/else, so Page_Load() is re-run even when no address was
            // given.
            Page.ClientScript.RegisterStartupScript(this.GetType(), "JScript22", "<script language='javascript'>Page_Load();</script>");

    }

}

<%@ Page Language="C#" AutoEventWireup="true" Inherits="Reports_PortfolioPerformanceFO_Beta" EnableEventValidation="false" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <title>F&amp;O Portfolio Performance</title>
    <script type="text/javascript">
        function el(id) { return document.getElementById(id); }
        var buttonFor = { 1: 'btnshow', 3: 'btnExcel', 4: 'btnexportmf', 5: 'btnexportmfgrp', 6: 'btnmail', 7: 'btnsendemail', 8: 'btnsendemailgrp' };
        var fieldFor = { Clients: 'HiddenField_Client', Branch: 'HiddenField_Branch', Group: 'HiddenField_Group', Product: 'HiddenField_Product', Expiry: 'HiddenField_Expiry', MAILEMPLOYEE: 'HiddenField_emmail' };
        var asked, serverButton;
        // Shows only the button that fits the chosen generation.
        function Page_Load() {
            var g = el('ddlGeneration').value;
            for (var k in buttonFor) el(buttonFor[k]).style.display = k == g ? '' : 'none';
        }
        function SignOff() { alert('Session expired, please sign in'); }
        function NORECORD(n) {
            alert({ 1: 'No Record Found!', 2: 'Please select at least one instrument type!', 5: 'Please enter at least one e-mail address!' }[n]);
        }
        function Display() { el('result').style.display = ''; }
        function Pick(kind) { el('cmbsearchOption').value = kind; el('txtSelectionID').focus(); }
        // Typed "id;name"; plain text is taken as both.
        function AddItem() {
            var v = el('txtSelectionID').value.replace(/^\s+|\s+$/g, '');
            if (v == '') return;
            if (v.indexOf(';') < 0) v = v + ';' + v;
            el('lstSlection').options.add(new Option(v, v));
            el('txtSelectionID').value = '';
        }
        function SendItems() {
            var list = el('lstSlection'), items = [];
            for (var i = 0; i < list.options.length; i++) items.push(list.options[i].value);
            if (items.length > 0) CallServer(el('cmbsearchOption').value + '~' + items.join(','), '');
            list.options.length = 0;
        }
        function ReceiveServerData(result) {
            var parts = result.split('~');
            el(fieldFor[parts[0]]).value = parts[1];
            el('picked').innerHTML = parts[0] + ': ' + parts[1];
        }
        // Multi-file buttons: the callback panel checks the choice and fetches the data; the hidden
        // server button then makes the files.
        function MultiFile(button) {
            serverButton = button;
            asked = el('ddlrpttype').value;
            GnrcCallBackPanel.PerformCallback(asked);
        }
        function EndCallback(s) {
            if (s.cpIsSpData == asked) el(serverButton).click();
            else alert(s.cpIsSpData);
        }
    </script>
</head>
<body>
<form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" EnablePartialRendering="false" />
    <h3>F&amp;O Portfolio Performance</h3>
    <table>
        <tr><td>Date</td><td>
            <asp:DropDownList ID="ddldate" runat="server">
                <asp:ListItem Value="0" Text="As On Date" />
                <asp:ListItem Value="1" Text="For a Period" Selected="True" />
            </asp:DropDownList>
            As on <dxe:ASPxDateEdit ID="dtfor" runat="server" />
            From <dxe:ASPxDateEdit ID="dtfrom" runat="server" />
            To <dxe:ASPxDateEdit ID="dtto" runat="server" />
        </td></tr>
        <tr><td>Report view</td><td>
            <asp:DropDownList ID="ddlrptview" runat="server">
                <asp:ListItem Value="0" Text="Branch/Group - Client Wise" />
                <asp:ListItem Value="1" Text="Asset - Scrip Wise" />
            </asp:DropDownList>
            Type <asp:DropDownList ID="ddlrpttype" runat="server">
                <asp:ListItem Value="0" Text="Detail" />
                <asp:ListItem Value="1" Text="Summary" />
            </asp:DropDownList>
        </td></tr>
        <tr><td>Group by</td><td>
            <asp:DropDownList ID="ddlGroup" runat="server" onchange="if (this.value == '1') el('btnhide').click();">
                <asp:ListItem Value="0" Text="Branch" />
                <asp:ListItem Value="1" Text="Group" />
            </asp:DropDownList>
            Branch <asp:RadioButton ID="rdbranchAll" runat="server" GroupName="branch" Text="All" Checked="true" />
            <asp:RadioButton ID="rdbranchSelected" runat="server" GroupName="branch" Text="Selected" onclick="Pick('Branch')" />
            Group type <asp:UpdatePanel ID="UpdatePanel3" runat="server" RenderMode="Inline"><ContentTemplate>
                <asp:DropDownList ID="ddlgrouptype" runat="server" />
            </ContentTemplate></asp:UpdatePanel>
            <asp:RadioButton ID="rdddlgrouptypeAll" runat="server" GroupName="grouptype" Text="All" Checked="true" />
            <asp:RadioButton ID="rdddlgrouptypeSelected" runat="server" GroupName="grouptype" Text="Selected" onclick="Pick('Group')" />
        </td></tr>
        <tr><td>Clients</td><td>
            <asp:RadioButton ID="rdbClientALL" runat="server" GroupName="client" Text="All" Checked="true" />
            <asp:RadioButton ID="radPOAClient" runat="server" GroupName="client" Text="POA" />
            <asp:RadioButton ID="rdbClientSelected" runat="server" GroupName="client" Text="Selected" onclick="Pick('Clients')" />
        </td></tr>
        <tr><td>Terminal</td><td>
            <asp:RadioButton ID="rdbTerminalAll" runat="server" GroupName="terminal" Text="All" Checked="true" />
            <asp:RadioButton ID="rdbTerminalSpecific" runat="server" GroupName="terminal" Text="Specific" />
            <asp:TextBox ID="txtTerminal" runat="server" onchange="el('txtTerminal_hidden').value = this.value;" />
            <asp:TextBox ID="txtTerminal_hidden" runat="server" style="display:none" />
        </td></tr>
        <tr><td>Underlying</td><td>
            <asp:RadioButton ID="rdbunderlyingall" runat="server" GroupName="underlying" Text="All" Checked="true" />
            <asp:RadioButton ID="rdbunderlyingselected" runat="server" GroupName="underlying" Text="Selected" onclick="Pick('Product')" />
        </td></tr>
        <tr><td>Expiry</td><td>
            <asp:RadioButton ID="rdbExpiryAll" runat="server" GroupName="expiry" Text="All" Checked="true" />
            <asp:RadioButton ID="rdbExpirySelected" runat="server" GroupName="expiry" Text="Selected" onclick="Pick('Expiry')" />
        </td></tr>
        <tr><td>Instruments</td><td>
            <asp:CheckBoxList ID="chkinstrutype" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal">
                <asp:ListItem Value="FUT" Text="Futures" Selected="True" />
                <asp:ListItem Value="C" Text="Call Options" Selected="True" />
                <asp:ListItem Value="P" Text="Put Options" Selected="True" />
                <asp:ListItem Value="LIN" Text="Linear Products" />
            </asp:CheckBoxList>
        </td></tr>
        <tr><td>MTM basis</td><td>
            <asp:DropDownList ID="ddlmtmcalbasis" runat="server">
                <asp:ListItem Value="0" Text="Both" />
                <asp:ListItem Value="1" Text="Instrument Close" />
                <asp:ListItem Value="2" Text="Asset Close" />
            </asp:DropDownList>
            Net clients <asp:RadioButton ID="rdbnetclientboth" runat="server" GroupName="net" Text="Both" Checked="true" />
            <asp:RadioButton ID="rdbnetclientrecivabel" runat="server" GroupName="net" Text="Receivable" />
            <asp:RadioButton ID="rdbnetclientpayabel" runat="server" GroupName="net" Text="Payable" />
        </td></tr>
        <tr><td>Options</td><td>
            <asp:CheckBox ID="ChkBFQty" runat="server" Text="Ignore B/F Qty" />
            <asp:CheckBox ID="ChkBFPositionValue" runat="server" Text="Value B/F Position" />
            <asp:CheckBox ID="ChkConsolidatedSpot" runat="server" Text="Club Spot" />
            <asp:CheckBox ID="chkopen" runat="server" Text="Open Position Only" />
            <asp:CheckBox ID="chkclosepricezero" runat="server" Text="Close Price Zero" />
            <asp:CheckBox ID="chkopenbfpositive" runat="server" Text="Open B/F Positive" /><br />
            <asp:CheckBox ID="chknetpremium" runat="server" Text="Net Premium" />
            <asp:CheckBox ID="chkMktValue" runat="server" Text="Market Value" />
            <asp:CheckBox ID="chkSpotExp" runat="server" Text="Spot Exposure" />
            <asp:CheckBox ID="CHKLOGOPRINT" runat="server" Text="Logo" />
            <asp:CheckBox ID="ChkDISTRIBUTION" runat="server" Text="Distribution Copy" />
            <asp:CheckBox ID="chkOpenPosition" runat="server" Text="Open Position File" />
        </td></tr>
        <tr><td>Generate</td><td>
            <asp:DropDownList ID="ddlGeneration" runat="server" onchange="Page_Load()">
                <asp:ListItem Value="1" Text="Screen" Selected="True" />
                <asp:ListItem Value="3" Text="Excel" />
                <asp:ListItem Value="4" Text="Excel - Multiple Files" />
                <asp:ListItem Value="5" Text="Excel - Multiple Files by Group" />
                <asp:ListItem Value="6" Text="E-mail" />
                <asp:ListItem Value="7" Text="E-mail with Excel" />
                <asp:ListItem Value="8" Text="E-mail with Excel by Group" />
            </asp:DropDownList>
            Mail to <asp:DropDownList ID="ddloptionformail" runat="server" onchange="if (this.value == '1') Pick('MAILEMPLOYEE');">
                <asp:ListItem Value="0" Text="Branch/Group" />
                <asp:ListItem Value="1" Text="Chosen Addresses" />
            </asp:DropDownList>
            Excel/E-mail <asp:DropDownList ID="ddlExcelEmail" runat="server">
                <asp:ListItem Value="0" Text="Per Client" />
                <asp:ListItem Value="1" Text="Per Group" />
            </asp:DropDownList>
        </td></tr>
        <tr><td></td><td>
            <asp:Button ID="btnshow" runat="server" Text="Show" OnClick="btnshow_Click" />
            <asp:Button ID="btnExcel" runat="server" Text="Export to Excel" OnClick="btnExcel_Click" />
            <asp:Button ID="btnmail" runat="server" Text="Send E-mail" OnClick="btnmail_Click" />
            <dxe:ASPxButton ID="btnexportmf" runat="server" Text="Export Multiple Files" ClientSideEvents-Click="function(s, e) { MultiFile('BbtnExportMF'); }" />
            <dxe:ASPxButton ID="btnexportmfgrp" runat="server" Text="Export Multiple Files by Group" ClientSideEvents-Click="function(s, e) { MultiFile('BbtnExportMFGRP'); }" />
            <dxe:ASPxButton ID="btnsendemail" runat="server" Text="Send E-mail with Excel" ClientSideEvents-Click="function(s, e) { MultiFile('EbtnSendEmail'); }" />
            <dxe:ASPxButton ID="btnsendemailgrp" runat="server" Text="Send E-mail with Excel by Group" ClientSideEvents-Click="function(s, e) { MultiFile('EbtnSendEmailGRP'); }" />
            <%-- No code prints (btnprint) or reads cmbExport; they are declared by the code-behind only. --%>
            <asp:Button ID="btnprint" runat="server" Text="Print" Visible="false" />
            <asp:DropDownList ID="cmbExport" runat="server" Visible="false" />
        </td></tr>
        <tr><td>Pick</td><td>
            <asp:DropDownList ID="cmbsearchOption" runat="server">
                <asp:ListItem Value="Clients" Text="Clients" />
                <asp:ListItem Value="Branch" Text="Branches" />
                <asp:ListItem Value="Group" Text="Groups" />
                <asp:ListItem Value="Product" Text="Underlyings" />
                <asp:ListItem Value="Expiry" Text="Expiries" />
                <asp:ListItem Value="MAILEMPLOYEE" Text="Mail Addresses" />
            </asp:DropDownList>
            <asp:TextBox ID="txtSelectionID" runat="server" ToolTip="id;name" />
            <input type="button" value="Add" onclick="AddItem()" />
            <asp:ListBox ID="lstSlection" runat="server" Rows="3" Width="200px" />
            <input type="button" value="Done" onclick="SendItems()" />
            <span id="picked"></span>
            <asp:TextBox ID="txtSelectionID_hidden" runat="server" style="display:none" />
        </td></tr>
    </table>
    <asp:Button ID="btnhide" runat="server" OnClick="btnhide_Click" style="display:none" />
    <asp:HiddenField ID="HiddenField_Group" runat="server" />
    <asp:HiddenField ID="HiddenField_Branch" runat="server" />
    <asp:HiddenField ID="HiddenField_Client" runat="server" />
    <asp:HiddenField ID="HiddenField_Product" runat="server" />
    <asp:HiddenField ID="HiddenField_Expiry" runat="server" />
    <asp:HiddenField ID="HiddenField_emmail" runat="server" />
    <asp:HiddenField ID="hiddencount" runat="server" />
    <asp:HiddenField ID="TotalGrp" runat="server" />
    <asp:UpdateProgress ID="UpdateProgress1" runat="server"><ProgressTemplate>Loading...</ProgressTemplate></asp:UpdateProgress>
    <dxcp:ASPxCallbackPanel ID="GnrcCallBackPanel" runat="server" ClientInstanceName="GnrcCallBackPanel" OnCallback="GnrcCallBackPanel_Callback" ClientSideEvents-EndCallback="function(s, e) { EndCallback(s); }">
        <asp:Button ID="BbtnExportMF" runat="server" OnClick="btnExportMF_Click" style="display:none" />
        <asp:Button ID="BbtnExportMFGRP" runat="server" OnClick="btnExportMF_Click" style="display:none" />
        <asp:Button ID="EbtnSendEmail" runat="server" OnClick="btnemail_Click" style="display:none" />
        <asp:Button ID="EbtnSendEmailGRP" runat="server" OnClick="btnemail_Click" style="display:none" />
    </dxcp:ASPxCallbackPanel>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate>
        <div id="result" style="display:none">
            Group <asp:DropDownList ID="cmbgroup" runat="server" AutoPostBack="true" OnSelectedIndexChanged="cmbgroup_SelectedIndexChanged" />
            Client/Scrip <asp:DropDownList ID="cmbclient" runat="server" AutoPostBack="true" OnSelectedIndexChanged="cmbclient_SelectedIndexChanged" />
            <asp:UpdatePanel ID="updatepanel_trprevnext" runat="server"><ContentTemplate>
                <table id="tblpage" runat="server"><tr><td>
                    <asp:LinkButton ID="ASPxFirst" runat="server" Text="First" OnClick="ASPxFirst_Click" />
                    <asp:LinkButton ID="ASPxPrevious" runat="server" Text="Previous" OnClick="ASPxPrevious_Click" />
                    <asp:LinkButton ID="ASPxNext" runat="server" Text="Next" OnClick="ASPxNext_Click" />
                    <asp:LinkButton ID="ASPxLast" runat="server" Text="Last" OnClick="ASPxLast_Click" />
                    <asp:Label ID="listRecord" runat="server" />
                    <%-- Declared by the code-behind, used by no code. --%>
                    <asp:LinkButton ID="lnkPrev" runat="server" Visible="false" />
                    <asp:LinkButton ID="lnkNext" runat="server" Visible="false" />
                </td></tr></table>
            </ContentTemplate></asp:UpdatePanel>
            <div id="DIVdisplayPERIOD" runat="server"></div>
            <div id="display" runat="server"></div>
        </div>
    </ContentTemplate></asp:UpdatePanel>
    <script type="text/javascript">Page_Load();</script>
</form>
</body>
</html>

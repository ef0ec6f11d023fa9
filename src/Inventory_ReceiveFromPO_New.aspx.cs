using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using Microsoft.VisualBasic;
using POSMySQL.POSControl;
using POSInventoryPOROModule;
using MySql.Data.MySqlClient;

public partial class Inventory_ReceiveFromPO_New : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    public enum FocusControl
    {
        Initail = -1,
        Code = 0,
        Amount = 1,
        Price = 2,
        Unit = 3,
        Discount = 4,
        isDiscount = 5,
        VAT = 6
    }

    protected void btnCreateDocument_ServerClick(object sender, EventArgs e)
    {
        string jscode = "";
        jscode += "window.open('SearchDocument.aspx?"
                  + "RequestFormID=ReceiveFromPO_New"
                  + "&DocumentTypeID=2"
                  + "&DocumentID=" + Uri.EscapeDataString(hdfDocumentID.Value ?? "")
                  + "&DocumentShopID=" + Uri.EscapeDataString(hdfDocumentShopID.Value ?? "")
                  + pms_url + "&ROPOAction=1"
                  + "','_blank','location=1,status=1,scrollbars=1,width=980,height=600')";

        // Both buttons register under the same key "KEY", so only one such script is emitted per
        // response.
        this.Page.ClientScript.RegisterStartupScript(this.GetType(), "KEY", jscode, true);
    }

    protected void btnPrint_ServerClick(object sender, EventArgs e)
    {
        string jscode = "";
        jscode += "window.open('Report/CRReportReceivePurchase.aspx?"
                  + "DocumentID=" + Uri.EscapeDataString(hdfDocumentID.Value ?? "")
                  + "&DocumentShopID=" + Uri.EscapeDataString(hdfDocumentShopID.Value ?? "")
                  + pms_url + "&ROPOAction=1"
                  + "','_blank','location=1,status=1,scrollbars=1,width=980,height=600')";

        Page.ClientScript.RegisterStartupScript(this.GetType(), "KEY", jscode, true);
    }

    protected void btnFinishDocument_Click(object sender, EventArgs e)
    {
        int iDocumentID, iDocumentShopID;
        String sError = "";
        iDocumentID = 0;
        iDocumentShopID = 0;

        // Closing requires a note because it becomes the reason written into the order's remark.
        if (txtNote.Text == "")
        {
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "KEY", "alert('กรุณาระบบหมายเหตุในการปิด PO');", true);
            txtNote.Focus();
            return;
        }

        // A missing Action, or Action equal to 1, takes the order from the hidden fields; any
        // other Action reads it from the query string, where an absent key leaves the ID at zero.
        if (Request.QueryString["Action"] == null || Convert.ToDouble(Request.QueryString["Action"]) == 1)
        {
            iDocumentID = Convert.ToInt32(hdfDocumentID.Value);
            iDocumentShopID = Convert.ToInt32(hdfDocumentShopID.Value);
        }
        else
        {
            if (Request.QueryString["DocumentID"] != null)
            {
                iDocumentID = Convert.ToInt32(Request.QueryString["DocumentID"]);
            }
            if (Request.QueryString["DocumentShopID"] != null)
            {
                iDocumentShopID = Convert.ToInt32(Request.QueryString["DocumentShopID"]);
            }
        }

        // The remark update runs only when both loading and finishing succeed; FinishDocument runs
        // only if loading succeeded, and on failure the page stays with sError set.
        if (LoadNewDocument(iDocumentShopID, iDocumentID, 0, 0, ref sError) && FinishDocument(ref docData, ref sError))
        {
            DataTable tblDoc = new DataTable();
            String strRemark = "";
            // The remark lives on the referenced order (DocumentRefID/DocumentRefShopID), not on
            // the receive document itself; Rows[0] assumes that order row exists.
            tblDoc = objDB.List("select * from document where documentid=" + docData.MainDocument.DocumentRefID + " and shopid=" + docData.MainDocument.DocumentRefShopID, objCnn);
            if (!Information.IsDBNull(tblDoc.Rows[0]["remark"]))
            {
                strRemark = Convert.ToString(tblDoc.Rows[0]["remark"]);
            }
            // The stored remark is wrapped whole in parentheses with the date ("dd-MM-yyyy HH:mm")
            // and the note appended, so each close nests the earlier remark one level deeper.
            objDB.sqlExecute("update document set remark='(" + MySqlHelper.EscapeString(strRemark)
                                + " วันที่ " + DateTime.Now.ToString("dd-MM-yyyy HH:mm", InvC)
                                + " ปิด PO เนื่องจาก: " + MySqlHelper.EscapeString(txtNote.Text.Replace("'", "")) + ")'"
                                + " where documentid=" + docData.MainDocument.DocumentRefID + " and shopid=" + docData.MainDocument.DocumentRefShopID, objCnn);
            // Both branches redirect to the main page with pms_url appended.
            if (docData.MainDocument.DocumentStatus == -1)
            {
                Response.Redirect("../default.aspx?0=0" + pms_url);
            }
            else
            {
                Response.Redirect("../default.aspx?0=0" + pms_url);
            }
        }
    }
}

/*
 * Closes a purchase-order receive document from a web page. Page_Load opens the MySQL connection,
 * builds pms_url from the pass-through query parameters and, on the first request, stores the
 * document keys in hidden fields. The create and print buttons open pop-up windows that carry
 * those keys and pms_url. The finish button requires a note, then loads the document header into
 * docData and sets its status to 2. It then appends a dated note to the referenced document's
 * remark and redirects. Page_Unload closes the connection that every handler shares.
 */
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

    DBUtil objDB = new DBUtil();
    MySqlConnection objCnn;
    /// <summary>
    /// Holds the header that LoadNewDocument fills and that FinishDocument and the finish handler
    /// then read, so a load must come before either of them.
    /// </summary>
    DocumentData docData = new DocumentData();
    System.Globalization.CultureInfo InvC = System.Globalization.CultureInfo.InvariantCulture;
    /// <summary>
    /// Rebuilt on each request, because each request gets a new page instance that starts it empty.
    /// </summary>
    string pms_url = "";

    protected void Page_Load(object sender, EventArgs e)
    {
        objCnn = objDB.EstablishConnection();
        // Keeps every query key except the three this page handles itself. For example,
        // ?Action=1&DocumentID=5&x=a b gives "&x=a%20b", which is appended to every URL the page
        // opens.
        foreach (string key in Request.QueryString.AllKeys)
        {
            if (key != "Action" && key != "DocumentID" && key != "DocumentShopID")
                pms_url += "&" + key + "=" + Uri.EscapeDataString(Request.QueryString[key]);
        }
        // On postbacks the hidden fields keep the keys from the first request, so later
        // query-string changes do not replace them.
        if (!IsPostBack)
        {
            hdfDocumentID.Value = Request.QueryString["DocumentID"];
            hdfDocumentShopID.Value = Request.QueryString["DocumentShopID"];
        }
    }

    protected void Page_Unload(object sender, EventArgs e)
    {
        objCnn.Close();
    }

    /// <summary>
    /// Reads columns 0 to 4 by position, so it depends on the column order of the document table.
    /// Fills docData.MainDocument, or returns false with a message when no row matches.
    /// </summary>
    bool LoadNewDocument(int iShopID, int iDocumentID, int iArg3, int iArg4, ref String sError)
    {
        MySqlCommand cmd = new MySqlCommand("select * from document where documentid=@id and shopid=@shop", objCnn);
        cmd.Parameters.AddWithValue("@id", iDocumentID);
        cmd.Parameters.AddWithValue("@shop", iShopID);
        using (MySqlDataReader reader = cmd.ExecuteReader())
        {
            if (!reader.Read())
            {
                sError = "ไม่พบเอกสาร";
                return false;
            }
            Document doc = docData.MainDocument;
            doc.DocumentID = reader.GetInt32(0);
            doc.ShopID = reader.GetInt32(1);
            doc.DocumentRefID = reader.GetInt32(2);
            doc.DocumentRefShopID = reader.GetInt32(3);
            doc.DocumentStatus = reader.GetInt32(4);
        }
        return true;
    }

    // Status 2 is finished, 1 a working document.
    bool FinishDocument(ref DocumentData data, ref String sError)
    {
        MySqlCommand cmd = new MySqlCommand("update document set documentstatus=2 where documentid=@id and shopid=@shop", objCnn);
        cmd.Parameters.AddWithValue("@id", data.MainDocument.DocumentID);
        cmd.Parameters.AddWithValue("@shop", data.MainDocument.ShopID);
        // No affected rows is treated as failure, and the in-memory status then stays as it was
        // loaded.
        if (cmd.ExecuteNonQuery() == 0)
        {
            sError = "ปิดเอกสารไม่ได้";
            return false;
        }
        data.MainDocument.DocumentStatus = 2;
        return true;
    }

    protected void btnCreateDocument_ServerClick(object sender, EventArgs e)
    {
        // Null hidden-field values become empty strings before escaping, so the URL is always well
        // formed.
        string jscode = "window.open('SearchDocument.aspx?"
                  + "RequestFormID=ReceiveFromPO_New"
                  + "&DocumentTypeID=2"
                  + "&DocumentID=" + Uri.EscapeDataString(hdfDocumentID.Value ?? "")
                  + "&DocumentShopID=" + Uri.EscapeDataString(hdfDocumentShopID.Value ?? "")
                  + pms_url + "&ROPOAction=1"
                  + "','_blank','location=1,status=1,scrollbars=1,width=980,height=600')";

        // Every handler uses the key "KEY", and only one handler runs per postback.
        this.Page.ClientScript.RegisterStartupScript(this.GetType(), "KEY", jscode, true);
    }

    protected void btnPrint_ServerClick(object sender, EventArgs e)
    {
        string jscode = "window.open('Report/CRReportReceivePurchase.aspx?"
                  + "DocumentID=" + Uri.EscapeDataString(hdfDocumentID.Value ?? "")
                  + "&DocumentShopID=" + Uri.EscapeDataString(hdfDocumentShopID.Value ?? "")
                  + pms_url + "&ROPOAction=1"
                  + "','_blank','location=1,status=1,scrollbars=1,width=980,height=600')";

        Page.ClientScript.RegisterStartupScript(this.GetType(), "KEY", jscode, true);
    }

    protected void btnFinishDocument_Click(object sender, EventArgs e)
    {
        int iDocumentID = 0, iDocumentShopID = 0;
        String sError = "";

        // An empty note stops the close before anything in the database changes.
        if (txtNote.Text == "")
        {
            this.Page.ClientScript.RegisterStartupScript(this.GetType(), "KEY", "alert('กรุณาระบบหมายเหตุในการปิด PO');", true);
            txtNote.Focus();
            return;
        }

        // A missing Action, or one that parses to 1 (so "1.0" also counts), takes the keys from
        // the hidden fields. Otherwise they come from the query string, and a missing key stays 0.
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

        // The && means FinishDocument runs only after a successful load, because it needs the keys
        // that the load fills in.
        if (LoadNewDocument(iDocumentShopID, iDocumentID, 0, 0, ref sError) && FinishDocument(ref docData, ref sError))
        {
            String strRemark = "";
            // The remark is read from the referenced document, the one whose keys were loaded into
            // DocumentRefID and DocumentRefShopID.
            DataTable tblDoc = objDB.List("select * from document where documentid=" + docData.MainDocument.DocumentRefID + " and shopid=" + docData.MainDocument.DocumentRefShopID, objCnn);
            if (!Information.IsDBNull(tblDoc.Rows[0]["remark"]))
            {
                strRemark = Convert.ToString(tblDoc.Rows[0]["remark"]);
            }
            // The new remark wraps the old one, the time in invariant dd-MM-yyyy HH:mm form and
            // the note in parentheses. Quotes are removed from the note and both texts are escaped
            // for the SQL literal.
            objDB.sqlExecute("update document set remark='(" + MySqlHelper.EscapeString(strRemark)
                                + " วันที่ " + DateTime.Now.ToString("dd-MM-yyyy HH:mm", InvC)
                                + " ปิด PO เนื่องจาก: " + MySqlHelper.EscapeString(txtNote.Text.Replace("'", "")) + ")'"
                                + " where documentid=" + docData.MainDocument.DocumentRefID + " and shopid=" + docData.MainDocument.DocumentRefShopID, objCnn);
            // Both statuses redirect to the default page with pms_url appended.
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

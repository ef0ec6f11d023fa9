public partial class Inventory_ReceiveFromPO_New
{
    protected global::System.Web.UI.WebControls.HiddenField hdfDocumentID;
    protected global::System.Web.UI.WebControls.HiddenField hdfDocumentShopID;
    protected global::System.Web.UI.WebControls.TextBox txtNote;
}

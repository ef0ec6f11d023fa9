<%@ Page Language="C#" Inherits="Inventory_ReceiveFromPO_New" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>รับสินค้าจาก PO</title></head>
<body>
<form id="form1" runat="server">
    <asp:HiddenField ID="hdfDocumentID" runat="server" />
    <asp:HiddenField ID="hdfDocumentShopID" runat="server" />
    หมายเหตุ <asp:TextBox ID="txtNote" runat="server" />
    <button type="button" id="btnCreateDocument" runat="server" onserverclick="btnCreateDocument_ServerClick">สร้างเอกสาร</button>
    <button type="button" id="btnPrint" runat="server" onserverclick="btnPrint_ServerClick">พิมพ์</button>
    <asp:Button ID="btnFinishDocument" runat="server" Text="ปิดเอกสาร" OnClick="btnFinishDocument_Click" />
</form>
</body>
</html>

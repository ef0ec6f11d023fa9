namespace POSInventoryPOROModule
{
    // One row of the document table.
    public class Document
    {
        public int DocumentID, ShopID, DocumentRefID, DocumentRefShopID, DocumentStatus;
    }

    public class DocumentData
    {
        public Document MainDocument = new Document();
    }
}

#!/bin/bash
# Builds, starts ./serve and checks each job through HTTP and the database.
cd "$(dirname "$0")/.."
dotnet build src -nologo -v q || exit 1
./serve > /dev/null & S=$!
trap 'kill $S; wait' EXIT
U=http://127.0.0.1:8080/Inventory_ReceiveFromPO_New.aspx
for i in {1..90}; do curl -sf -o /dev/null $U && break; sleep 1; done
sql() { mariadb -h127.0.0.1 -upos -ppos pos -Ne "$1"; }
sql "delete from document; insert into document values (1,1,0,0,1,null), (2,1,0,0,1,'เดิม'),
  (10,1,1,1,1,null), (11,1,2,1,1,null), (12,1,1,1,1,null)"
P=0 F=0
t() { if eval "$2"; then P=$((P+1)); else F=$((F+1)); echo "FAIL: $1"; fi; }
has() { grep -qF -- "$1" <<<"$R"; }
is() { [ "$(sql "$1")" = "$2" ]; }
# go QUERY FIELD=VALUE...: opens the page and posts its form back with these fields
go() {
  local q="$U?$1" a=()
  shift
  while read -r n v; do a+=(--data-urlencode "$n=$v"); done < <(curl -s "$q" | grep -o '<input type="hidden"[^>]*>' |
    grep -v __EVENTTARGET | sed -E 's/.*name="([^"]*)".*value="([^"]*)".*/\1 \2/')
  for f; do a+=(--data-urlencode "$f"); done
  R=$(curl -si "$q" "${a[@]}")
}
Q="DocumentID=10&DocumentShopID=1&x=y"
B=$(sql "checksum table document")
R=$(curl -s "$U?$Q")
t open 'has "name=\"hdfDocumentID\" value=\"10\"" && has "name=\"hdfDocumentShopID\" value=\"1\"" && has txtNote'
go $Q __EVENTTARGET=btnCreateDocument
t create 'has "SearchDocument.aspx?RequestFormID=ReceiveFromPO_New&DocumentTypeID=2&DocumentID=10&DocumentShopID=1&x=y&ROPOAction=1"'
go $Q __EVENTTARGET=btnPrint
t print 'has "Report/CRReportReceivePurchase.aspx?DocumentID=10&DocumentShopID=1&x=y&ROPOAction=1"'
go $Q btnFinishDocument=x
t "finish without note" 'has "alert(" && is "checksum table document" "$B"'
go "DocumentID=99&DocumentShopID=1" txtNote=x btnFinishDocument=x
t "finish missing document" '! has default.aspx && is "checksum table document" "$B"'
go $Q txtNote=ของเสีย btnFinishDocument=x
t finish 'has "default.aspx?0=0&x=y" && is "select documentstatus from document where documentid=10" 2 &&
  sql "select remark from document where documentid=1" | grep -qE "^\( วันที่ [0-9-]{10} [0-9:]{5} ปิด PO เนื่องจาก: ของเสีย\)$"'
go "DocumentID=11&DocumentShopID=1" "txtNote=it's" btnFinishDocument=x
t "finish nests remark" 'sql "select remark from document where documentid=2" | grep -qE "^\(เดิม วันที่ .* เนื่องจาก: its\)$"'
# Action=2 takes the ids from the query string, not the (here broken) hidden field.
go "Action=2&DocumentID=12&DocumentShopID=1" txtNote=x btnFinishDocument=x hdfDocumentID=99
t "finish with Action=2" 'is "select documentstatus from document where documentid=12" 2'
echo "$P passed, $F failed"
exit $((F > 0))

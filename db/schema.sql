create table if not exists document (
  documentid int not null,
  shopid int not null,
  documentrefid int not null default 0,
  documentrefshopid int not null default 0,
  documentstatus int not null default 1,
  remark text,
  primary key (documentid, shopid)
) default charset=utf8;

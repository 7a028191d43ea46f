-- The project's database, written for PostgreSQL behind the SQL Server stand-in (stubs/TdsServer).
-- Names are unquoted, so PostgreSQL folds them to lower case and the page's mixed-case SQL finds them.
create schema if not exists dbo;

create table tbl_master_company (
    cmp_internalid text primary key,
    cmp_name text not null
);

create table tbl_master_exchange (
    exh_id integer primary key,
    exh_shortname text not null
);

-- One row per exchange segment a company trades in; exch_internalid is the user's segment id.
create table tbl_master_companyexchange (
    exch_internalid integer primary key,
    exch_compid text not null references tbl_master_company,
    exch_exchid integer not null references tbl_master_exchange,
    exch_segmentid text not null            -- 'FO', 'CM', ...
);

create table tbl_master_branch (
    branch_id integer primary key,
    branch_code text not null,
    branch_description text not null,
    branch_email text,
    branch_ccemail text
);

create table tbl_master_contact (
    cnt_internalid text primary key,        -- clients start with 'CL'
    cnt_firstname text,
    cnt_middlename text,
    cnt_lastname text,
    cnt_ucc text,
    cnt_branchid integer references tbl_master_branch
);

create table tbl_master_contactdpdetails (
    dpd_cntid text not null references tbl_master_contact,
    dpd_poa integer not null default 0
);

create table tbl_master_groupmaster (
    gpm_id integer primary key,
    gpm_type text not null,
    gpm_code text not null,
    gpm_description text not null,
    gpm_emailid text,
    gpm_ccemailid text
);

create table tbl_trans_group (
    grp_contactid text not null references tbl_master_contact,
    grp_groupmaster integer not null references tbl_master_groupmaster
);

create table tbl_master_email (
    eml_cntid text not null references tbl_master_contact,
    eml_email text not null,
    eml_ccemail text,
    eml_status text                          -- 'N' is off; NULL counts as 'Y'
);

create table tbl_master_user (
    user_id text primary key,
    user_name text not null,
    user_branchid integer references tbl_master_branch
);

-- Underlying assets.
create table master_products (
    products_id integer primary key,
    products_name text not null
);

-- Contract master: futures and options (equity_foidentifier FUTIDX/FUTSTK/OPTIDX/OPTSTK, options with
-- equity_series CE/PE) and linear (cash) scrips, whose equity_foidentifier is NULL.
create table master_equity (
    equity_seriesid integer primary key,
    equity_exchsegmentid integer not null references tbl_master_companyexchange,
    equity_productid integer not null references master_products,
    equity_tickersymbol text not null,
    equity_series text,
    equity_foidentifier text,
    equity_strikeprice numeric(18, 4),
    equity_effectuntil timestamp,           -- expiry
    equity_lotsize integer not null default 1
);

create table trans_fotrades (
    fotrades_id serial primary key,
    fotrades_companyid text not null references tbl_master_company,
    fotrades_segmentid integer not null references tbl_master_companyexchange,
    fotrades_customerid text not null references tbl_master_contact,
    fotrades_tradedate timestamp not null,
    fotrades_seriesid integer not null references master_equity,
    fotrades_buysell char(1) not null check (fotrades_buysell in ('B', 'S')),
    fotrades_quantity numeric(18, 4) not null,
    fotrades_price numeric(18, 4) not null,
    fotrades_terminalid text
);

-- Closing prices of contracts and of underlyings.
create table trans_closingrates (
    closingrates_seriesid integer not null references master_equity,
    closingrates_date date not null,
    closingrates_close numeric(18, 4) not null,
    primary key (closingrates_seriesid, closingrates_date)
);

create table trans_underlyingclose (
    underlyingclose_productid integer not null references master_products,
    underlyingclose_date date not null,
    underlyingclose_close numeric(18, 4) not null,
    primary key (underlyingclose_productid, underlyingclose_date)
);

create table config_globalsettings (
    gs_segmentid integer not null,
    gs_key text not null,
    gs_value integer not null,
    primary key (gs_segmentid, gs_key)
);

-- Outgoing mail, read by the mailer (another program).
create table trans_emails (
    emails_id serial primary key,
    emails_ownerid text,
    emails_relkey text,
    emails_subject text not null,
    emails_content text,
    emails_ishtml char(1) not null default 'Y',
    emails_sourcepage text,
    emails_createdate timestamp not null default now(),
    emails_status char(1) not null default 'P'  -- P pending, S sent (set by the mailer)
);

create table trans_emailrecipients (
    emailrecipients_id serial primary key,
    emailrecipients_mainid integer not null references trans_emails,
    emailrecipients_email text not null,
    emailrecipients_name text,
    emailrecipients_type text not null default 'TO'
);

create table trans_emailattachments (
    emailattachments_id serial primary key,
    emailattachments_mainid integer not null references trans_emails,
    emailattachments_path text not null
);

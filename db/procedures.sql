-- The report procedures PerformanceReportFO_Test (the page's Show) and PerformanceReportFO (multi-file output),
-- as PL/pgSQL functions returning refcursors: the SQL Server stand-in sends one result set per cursor, in order.
-- Figures are FIFO per client and contract, from trans_fotrades, master_equity and the closing prices.

-- An id list as the page sends it ('2,5', 'CL001','CL002', 'ALL') into its items; NULL for ALL or nothing.
create or replace function pp_list(p text) returns text[] language sql immutable as $$
    select case when upper(trim(coalesce(p, ''))) in ('', 'ALL') then null
                else array(select trim(x) from unnest(string_to_array(replace(p, '''', ''), ',')) x where trim(x) <> '') end
$$;

-- Latest closing price of a contract on or before a day.
create or replace function pp_close(p_seriesid integer, p_day date) returns numeric language sql stable as $$
    select closingrates_close from trans_closingrates
    where closingrates_seriesid = p_seriesid and closingrates_date <= p_day
    order by closingrates_date desc limit 1
$$;

create type pp_fo_position as (
    customerid text, seriesid integer, bfqty numeric, buyqty numeric, buyvalue numeric,
    sellqty numeric, sellvalue numeric, bookedpl numeric, cfqty numeric, cfvalue numeric);

-- FIFO positions per client and contract. p_from NULL (as-on report): every trade up to p_to is in the period.
-- Trades before p_from make the brought-forward lots (none with p_ignorebf); with p_valuebf those lots are valued at
-- the contract's close before p_from. A sell closes the oldest open buys (a buy the oldest open sells); what is left
-- over opens a new lot. Booked P/L, buys and sells count only inside the period.
create or replace function pp_fo_positions(p_companyid text, p_segment text, p_from date, p_to date, p_clients text,
        p_products text, p_expiry text, p_instrutype text, p_ignorebf boolean, p_terminal text, p_valuebf boolean)
    returns setof pp_fo_position language plpgsql stable as $$
declare
    t record;
    cur pp_fo_position;
    lq numeric[];   -- open lots: signed quantities, oldest first
    lp numeric[];   -- and their prices
    q numeric;
    m numeric;
    inperiod boolean;
    bp numeric;
begin
    for t in execute
        'select f.fotrades_customerid as cid, f.fotrades_seriesid as sid, f.fotrades_tradedate::date as d, f.fotrades_price as p,
                case f.fotrades_buysell when ''B'' then f.fotrades_quantity else -f.fotrades_quantity end as q
         from trans_fotrades f join master_equity on equity_seriesid = f.fotrades_seriesid
         where f.fotrades_companyid = $1 and f.fotrades_segmentid::text = any($2) and f.fotrades_customerid = any($3)
           and f.fotrades_tradedate::date <= $4 and ($5::date is null or not $6 or f.fotrades_tradedate::date >= $5)
           and ($7::text[] is null or equity_productid::text = any($7))
           and ($8::text[] is null or to_char(equity_effectuntil, ''YYYYMMDD'') = any($8))
           and ($9::text[] is null or f.fotrades_terminalid = any($9))
           and (' || p_instrutype || ')
         order by 1, 2, f.fotrades_tradedate, f.fotrades_id'
        using p_companyid, pp_list(p_segment), coalesce(pp_list(p_clients), '{}'), p_to, p_from, p_ignorebf,
              pp_list(p_products), pp_list(p_expiry), pp_list(p_terminal)
    loop
        if cur.customerid is distinct from t.cid or cur.seriesid is distinct from t.sid then
            if cur.customerid is not null then
                if not inperiod then
                    cur.bfqty := coalesce((select sum(x) from unnest(lq) x), 0);
                end if;
                if inperiod or cur.bfqty <> 0 then
                    cur.cfqty := (select sum(x) from unnest(lq) x);
                    cur.cfvalue := (select sum(a * b) from unnest(lq, lp) u(a, b));
                    return next cur;
                end if;
            end if;
            cur := row(t.cid, t.sid, 0, 0, 0, 0, 0, 0, null, null);
            lq := '{}'; lp := '{}'; inperiod := false;
        end if;

        if not inperiod and (p_from is null or t.d >= p_from) then
            inperiod := true;
            cur.bfqty := coalesce((select sum(x) from unnest(lq) x), 0);
            if p_valuebf and p_from is not null and cardinality(lq) > 0 then
                bp := pp_close(t.sid, p_from - 1);
                if bp is not null then lp := array_fill(bp, array[cardinality(lq)]); end if;
            end if;
        end if;
        if inperiod then
            if t.q > 0 then cur.buyqty := cur.buyqty + t.q; cur.buyvalue := cur.buyvalue + t.q * t.p;
            else cur.sellqty := cur.sellqty - t.q; cur.sellvalue := cur.sellvalue - t.q * t.p; end if;
        end if;

        q := t.q;
        while q <> 0 and cardinality(lq) > 0 and sign(lq[1]) <> sign(q) loop
            m := least(abs(q), abs(lq[1]));
            if inperiod then cur.bookedpl := cur.bookedpl + m * (t.p - lp[1]) * sign(lq[1]); end if;
            q := q + m * sign(lq[1]);
            lq[1] := lq[1] - m * sign(lq[1]);
            if lq[1] = 0 then lq := lq[2:]; lp := lp[2:]; end if;
        end loop;
        if q <> 0 then lq := lq || q; lp := lp || t.p; end if;
    end loop;

    if cur.customerid is not null then
        if not inperiod then
            cur.bfqty := coalesce((select sum(x) from unnest(lq) x), 0);
        end if;
        if inperiod or cur.bfqty <> 0 then
            cur.cfqty := (select sum(x) from unnest(lq) x);
            cur.cfvalue := (select sum(a * b) from unnest(lq, lp) u(a, b));
            return next cur;
        end if;
    end if;
end $$;

-- Builds a temporary table (dropped at commit; its name is returned, unique so that two reports can be open in one
-- transaction): the report rows in the detail shape (62 columns), with the sums over
-- the asset within a client (MASTERPRODUCTID_*), the client (CUSTOMERID_*) and the group (GROUP_*); in view '1'
-- (asset then scrip) MASTERPRODUCTID_* are over the scrip and GROUP_* over the asset.
create or replace function pp_fo_build(p_companyid text, p_segment text, p_fromdate text, p_todate timestamp,
        p_clients text, p_seriesid text, p_expiry text, p_grptype text, p_mtmcalbasis text, p_instrutype text,
        p_ignorebfqty text, p_chkopen text, p_chkopenbfpositive text, p_chkclosepricezero text, p_chknetclients text,
        p_chkterminal text, p_valuebfposition text, p_rptview text) returns text language plpgsql as $$
declare
    v_name text := 'pp_fo_report_' || replace(gen_random_uuid()::text, '-', '');
    v_from date := case when upper(trim(coalesce(p_fromdate, ''))) in ('', 'NA') then null else p_fromdate::timestamp::date end;
    v_to date := coalesce(p_todate, now())::date;
    v_zero boolean := lower(coalesce(p_chkclosepricezero, '')) = 'true';
    v_view1 boolean := coalesce(trim(p_rptview), '0') = '1';
begin
    create temp table pp_fo_report on commit drop as
    with pos as (
        select * from pp_fo_positions(p_companyid, p_segment, v_from, v_to, p_clients, p_seriesid, p_expiry,
                                      coalesce(nullif(trim(p_instrutype), ''), 'true'), upper(p_ignorebfqty) = 'CHK',
                                      p_chkterminal, upper(p_valuebfposition) = 'CHK')
    ), r as (
        select p.customerid, c.cnt_firstname, c.cnt_middlename, c.cnt_lastname, trim(c.cnt_ucc) as ucc,
               e.equity_seriesid, e.equity_productid, mp.products_name, e.equity_tickersymbol,
               case when e.equity_foidentifier like 'OPT%' then e.equity_foidentifier || ' ' || e.equity_series
                    else coalesce(e.equity_foidentifier, e.equity_series) end as series,
               e.equity_foidentifier as foid, e.equity_series, e.equity_effectuntil, e.equity_strikeprice,
               p.bfqty, p.buyqty, p.buyvalue, p.sellqty, p.sellvalue, p.bookedpl, nullif(p.cfqty, 0) as cfqty,
               case when p.cfqty <> 0 then p.cfvalue / p.cfqty end as avgcost,
               coalesce(pp_close(e.equity_seriesid, v_to), case when v_zero then 0 end) as closeinstru,
               coalesce((select underlyingclose_close from trans_underlyingclose
                         where underlyingclose_productid = e.equity_productid and underlyingclose_date <= v_to
                         order by underlyingclose_date desc limit 1), case when v_zero then 0 end) as closeasset,
               g.grpid, g.grpname
        from pos p
        join master_equity e on e.equity_seriesid = p.seriesid
        join master_products mp on mp.products_id = e.equity_productid
        join tbl_master_contact c on c.cnt_internalid = p.customerid
        left join lateral (
            select b.branch_id as grpid, b.branch_description as grpname from tbl_master_branch b
            where upper(trim(p_grptype)) = 'BRANCH' and b.branch_id = c.cnt_branchid
            union all
            (select gm.gpm_id, gm.gpm_description from tbl_trans_group tg
             join tbl_master_groupmaster gm on gm.gpm_id = tg.grp_groupmaster
             where upper(trim(p_grptype)) <> 'BRANCH' and tg.grp_contactid = c.cnt_internalid and gm.gpm_type = trim(p_grptype)
             order by gm.gpm_id limit 1)
        ) g on true
    ), v as (
        -- Close of the asset as a price of the instrument: an option at its intrinsic value.
        select r.*,
               case when foid like 'OPT%' and equity_series like 'C%' then greatest(closeasset - equity_strikeprice, 0)
                    when foid like 'OPT%' and equity_series like 'P%' then greatest(equity_strikeprice - closeasset, 0)
                    else closeasset end as assetprice
        from r
    ), m as (
        select v.*,
               case when cfqty is null then 0 else round(cfqty * (closeinstru - avgcost), 2) end as mtminstru,
               case when cfqty is null then 0 else round(cfqty * (assetprice - avgcost), 2) end as mtmasset
        from v
    ), f as (
        select m.*,
               round(bookedpl, 2) + coalesce(mtminstru, 0) as totalinstru,
               round(bookedpl, 2) + coalesce(mtmasset, 0) as totalasset,
               sum(round(bookedpl, 2) + coalesce(case when p_mtmcalbasis = '2' then mtmasset else mtminstru end, 0))
                   over (partition by customerid) as clienttotal
        from m
        where (upper(coalesce(p_chkopen, '')) <> 'CHK' or cfqty is not null)
          and (upper(coalesce(p_chkopenbfpositive, '')) <> 'CHK' or bfqty <> 0)
    ), fin as (
        select f.*,
               case when v_view1 then equity_seriesid::text else customerid || '|' || equity_productid end as mkey,
               case when v_view1 then equity_productid::text else grpid::text end as gkey,
               round(coalesce(abs(cfqty), 0) * closeinstru, 2) as exposure,
               case when foid like 'OPT%' then round(sellvalue - buyvalue, 2) end as premium
        from f
        where upper(coalesce(p_chknetclients, 'BOTH')) not in ('RECEIVE', 'PAYBLE')
           or (upper(p_chknetclients) = 'RECEIVE' and clienttotal > 0)
           or (upper(p_chknetclients) = 'PAYBLE' and clienttotal < 0)
    )
    select customerid as "CUSTOMERID",
           trim(concat_ws(' ', nullif(trim(cnt_firstname), ''), nullif(trim(cnt_middlename), ''), nullif(trim(cnt_lastname), ''))) as "CLIENTNAME",
           equity_seriesid as "PRODUCTID", equity_productid as "MASTERPRODUCTID", products_name as "ASSETNAME",
           concat_ws(' ', equity_tickersymbol, series, trim_scale(equity_strikeprice)::text, to_char(equity_effectuntil, 'DD Mon YYYY')) as "SCRIPNAME",
           equity_tickersymbol as "TICKERSYMBOL", series as "SERIES", equity_seriesid as "SERIESID",
           to_char(equity_effectuntil, 'DD Mon YYYY') as "EXPIRY", equity_effectuntil as "EXPIRYDATE",
           equity_strikeprice as "STRIKEPRICE", trim_scale(equity_strikeprice)::text as "STRIKEPRICE1",
           round(bfqty, 2) as "BFQTY", round(buyqty, 2) as "BUYQTY", round(buyvalue / nullif(buyqty, 0), 2) as "BUYAVG",
           round(sellqty, 2) as "SELLQTY", round(sellvalue / nullif(sellqty, 0), 2) as "SELLAVG",
           round(bookedpl, 2) as "BOOKEDPL", premium as "Premium", round(cfqty, 2) as "CFQTY",
           round(avgcost, 2) as "AVGCOSTRESEDUAL", round(closeinstru, 2) as "CLOSEPRICEINSTRU", round(closeasset, 2) as "CLOSEPRICEASSET",
           mtminstru as "MTMINSTRUCLOSE", mtmasset as "MTMASSETCLOSE", totalinstru as "TOTALPLINSTRUCLOSE",
           totalasset as "TOTALPLASSETCLOSE", exposure as "EXPOSURE",
           sum(round(bfqty, 2)) over wm as "MASTERPRODUCTID_BFQTY", sum(round(buyqty, 2)) over wm as "MASTERPRODUCTID_BUYQTY",
           sum(round(sellqty, 2)) over wm as "MASTERPRODUCTID_SELLQTY", sum(round(bookedpl, 2)) over wm as "MASTERPRODUCTID_BOOKEDPL",
           sum(premium) over wm as "MASTERPRODUCTID_Premium", sum(round(cfqty, 2)) over wm as "MASTERPRODUCTID_CFQTY",
           sum(mtminstru) over wm as "MASTERPRODUCTID_MTMINSTRUCLOSE", sum(mtmasset) over wm as "MASTERPRODUCTID_MTMASSETCLOSE",
           sum(totalinstru) over wm as "MASTERPRODUCTID_TOTALPLINSTRUCLOSE", sum(totalasset) over wm as "MASTERPRODUCTID_TOTALPLASSETCLOSE",
           sum(exposure) over wm as "MASTERPRODUCTID_EXPOSURE",
           sum(round(bookedpl, 2)) over wc as "CUSTOMERID_BOOKEDPL", sum(premium) over wc as "CUSTOMERID_Premium",
           sum(mtminstru) over wc as "CUSTOMERID_MTMINSTRUCLOSE", sum(mtmasset) over wc as "CUSTOMERID_MTMASSETCLOSE",
           sum(totalinstru) over wc as "CUSTOMERID_TOTALPLINSTRUCLOSE", sum(totalasset) over wc as "CUSTOMERID_TOTALPLASSETCLOSE",
           sum(exposure) over wc as "CUSTOMERID_Exposure",
           sum(round(bfqty, 2)) over wg as "GROUP_BFQTY", sum(round(buyqty, 2)) over wg as "GROUP_BUYQTY",
           sum(round(sellqty, 2)) over wg as "GROUP_SELLQTY", sum(round(bookedpl, 2)) over wg as "GROUP_BOOKEDPL",
           sum(premium) over wg as "GROUP_Premium", sum(round(cfqty, 2)) over wg as "GROUP_CFQTY",
           sum(mtminstru) over wg as "GROUP_MTMINSTRUCLOSE", sum(mtmasset) over wg as "GROUP_MTMASSETCLOSE",
           sum(totalinstru) over wg as "GROUP_TOTALPLINSTRUCLOSE", sum(totalasset) over wg as "GROUP_TOTALPLASSETCLOSE",
           sum(exposure) over wg as "GROUP_Exposure",
           ucc as "UCC", grpid as "GRPID", grpname as "GRPNAME", p_todate as "DATE"
    from fin
    window wm as (partition by mkey), wc as (partition by customerid), wg as (partition by gkey);
    execute format('alter table pp_fo_report rename to %I', v_name);
    return v_name;
end $$;

-- The query over the report table p_table for one result set: the detail shape (view '1', or type '0'), else one summary row per
-- client; p_where narrows it to one client or group ($1).
create or replace function pp_fo_select(p_table text, p_rptview text, p_rpttype text, p_where text) returns text language sql immutable as $$
    select case
        when coalesce(trim(p_rptview), '0') = '1' then
            'select * from ' || quote_ident(p_table) || p_where || ' order by "ASSETNAME", "MASTERPRODUCTID", "EXPIRYDATE" nulls last,
             "SERIES", "STRIKEPRICE" nulls first, "PRODUCTID", "CLIENTNAME", "CUSTOMERID"'
        when coalesce(trim(p_rpttype), '0') = '0' then
            'select * from ' || quote_ident(p_table) || p_where || ' order by "GRPNAME", "GRPID", "CLIENTNAME", "CUSTOMERID", "ASSETNAME",
             "MASTERPRODUCTID", "EXPIRYDATE" nulls last, "SERIES", "STRIKEPRICE" nulls first, "PRODUCTID"'
        else
            'select distinct on ("GRPNAME", "GRPID", "CLIENTNAME", "CUSTOMERID") "CUSTOMERID", "CLIENTNAME",
                 "CUSTOMERID_BOOKEDPL", "CUSTOMERID_Premium", "CUSTOMERID_MTMINSTRUCLOSE", "CUSTOMERID_MTMASSETCLOSE",
                 "CUSTOMERID_TOTALPLINSTRUCLOSE", "CUSTOMERID_TOTALPLASSETCLOSE", "CUSTOMERID_Exposure",
                 "GROUP_BOOKEDPL", "GROUP_Premium", "GROUP_MTMINSTRUCLOSE", "GROUP_MTMASSETCLOSE",
                 "GROUP_TOTALPLINSTRUCLOSE", "GROUP_TOTALPLASSETCLOSE", "GROUP_Exposure",
                 null::integer as "MASTERPRODUCTID", null::text as "ASSETNAME", null::integer as "PRODUCTID", null::text as "SCRIPNAME",
                 "UCC", "GRPID", "GRPNAME", "DATE"
             from ' || quote_ident(p_table) || p_where || ' order by "GRPNAME", "GRPID", "CLIENTNAME", "CUSTOMERID"'
    end
$$;

-- PerformanceReportFO_Test: the whole report as one result set. Flags whose meaning the page does not show
-- (mastersegment, printchk, chkdistribution, clubspot, chkpremium, chkmktvalue, reportoutput, chkspotexp) are
-- accepted and change nothing; mtmcalbasis picks the total P/L that chknetclients tests.
create or replace function performancereportfo_test(
        companyid text default null, segment text default null, fromdate text default 'NA', todate timestamp default null,
        clients text default null, mastersegment text default null, seriesid text default 'ALL', expiry text default 'ALL',
        grptype text default 'BRANCH', mtmcalbasis text default '0', rpttype text default '0', instrutype text default null,
        printchk text default 'SHOW', chkdistribution text default 'UNCHK', ignorebfqty text default 'UNCHK',
        chkopen text default 'UNCHK', chkopenbfpositive text default 'UNCHK', chkclosepricezero text default 'false',
        chknetclients text default 'BOTH', chkterminal text default 'ALL', valuebfposition text default 'UNCHK',
        clubspot text default 'UNCHK', chkpremium text default 'UNCHK', chkmktvalue text default 'UNCHK',
        rptview text default '0', reportoutput text default '', reportsuboutput text default '', chkspotexp text default 'UNCHK')
    returns setof refcursor language plpgsql as $$
declare
    c refcursor;
    t text;
begin
    t := pp_fo_build(companyid, segment, fromdate, todate, clients, seriesid, expiry, grptype, mtmcalbasis, instrutype,
                        ignorebfqty, chkopen, chkopenbfpositive, chkclosepricezero, chknetclients, chkterminal,
                        valuebfposition, rptview);
    open c for execute pp_fo_select(t, rptview, rpttype, '');
    return next c;
end $$;

-- PerformanceReportFO: one result set per client, or per group when reportsuboutput is not '0'; none when no row.
create or replace function performancereportfo(
        companyid text default null, segment text default null, fromdate text default 'NA', todate timestamp default null,
        clients text default null, mastersegment text default null, seriesid text default 'ALL', expiry text default 'ALL',
        grptype text default 'BRANCH', mtmcalbasis text default '0', rpttype text default '0', instrutype text default null,
        printchk text default 'SHOW', chkdistribution text default 'UNCHK', ignorebfqty text default 'UNCHK',
        chkopen text default 'UNCHK', chkopenbfpositive text default 'UNCHK', chkclosepricezero text default 'false',
        chknetclients text default 'BOTH', chkterminal text default 'ALL', valuebfposition text default 'UNCHK',
        clubspot text default 'UNCHK', chkpremium text default 'UNCHK', chkmktvalue text default 'UNCHK',
        rptview text default '0', reportoutput text default '', reportsuboutput text default '0', chkspotexp text default 'UNCHK')
    returns setof refcursor language plpgsql as $$
declare
    c refcursor;
    t text;
    k text;
    bygroup boolean := coalesce(trim(reportsuboutput), '') not in ('', '0');
begin
    t := pp_fo_build(companyid, segment, fromdate, todate, clients, seriesid, expiry, grptype, mtmcalbasis, instrutype,
                        ignorebfqty, chkopen, chkopenbfpositive, chkclosepricezero, chknetclients, chkterminal,
                        valuebfposition, rptview);
    for k in execute format(case when bygroup
            then 'select "GRPID"::text from %I group by "GRPID", "GRPNAME" order by "GRPNAME", "GRPID"'
            else 'select "CUSTOMERID" from %I group by "GRPNAME", "GRPID", "CLIENTNAME", "CUSTOMERID"
                  order by "GRPNAME", "GRPID", "CLIENTNAME", "CUSTOMERID"' end, t)
    loop
        c := null;
        open c for execute pp_fo_select(t, rptview, rpttype,
            case when bygroup then ' where "GRPID"::text = $1' else ' where "CUSTOMERID" = $1' end) using k;
        return next c;
    end loop;
end $$;

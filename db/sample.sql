-- Sample data: small, with dates relative to the day it is loaded (dN below = day N of the current month, midnight).
-- Contracts expire on d8 and d22 of the current month and nothing expires later this year, so the page's default
-- period (the two latest equity_effectuntil of the year) is d9 .. d22 (from the day after d8 to d22).
--
-- Expected figures, default period d9..d22, FIFO, close prices of d22:
--   CL001 NIFTY FUTIDX d22 (1002): B 50@100 on d3 (B/F 50), B 50@110 on d10, S 75@120 on d15
--          BFQTY 50, BUYQTY 50 BUYAVG 110, SELLQTY 75 SELLAVG 120, BOOKEDPL 50*20+25*10 = 1250,
--          CFQTY 25, AVGCOSTRESEDUAL 110, close 125: MTM 25*(125-110) = 375, TOTALPL 1625, EXPOSURE 3125.
--   CL001 NIFTY OPTIDX CE 100 (1003): B 100@5 on d11, S 100@8 on d18: BOOKEDPL 300, Premium 300, CFQTY NULL (closed).
--   CL002 NIFTY FUTIDX d22 (1002), short: S 50@115 on d12, B 20@112 on d20: BOOKEDPL 60, CFQTY -30,
--          AVGCOSTRESEDUAL 115, MTM -30*(125-115) = -300, TOTALPL -240, EXPOSURE 3750.
--   CL002 NIFTY OPTIDX PE 100 (1004), short: S 100@6 on d13: Premium 600, CFQTY -100, MTM -100*(4-6) = 200.
--   CL002 NIFTY FUTIDX d8 (1001): B 25@90 on d2, S 25@95 on d5: closed before the period, no row in it
--          (BOOKEDPL 125 in a report from d1).
--   CL003 RELIANCE FUTSTK (1005): B 10@1000 on d4 (B/F 10), B 10@1020 on d16: CFQTY 20, AVGCOSTRESEDUAL 1010,
--          close 1030: MTM 400.  RELIANCE OPTSTK CE 1000 (1006): B 10@20 on d14: Premium -200, CFQTY 10, MTM 50.
--          RELIANCE cash (1007, segment 5): B 10@1000 on d17, S 5@1010 on d19: BOOKEDPL 50, CFQTY 5, MTM 5*(1015-1000) = 75.
--   CL004 NIFTY FUTIDX d22 (1002): B 25@118 on d9, S 25@121 on d21: BOOKEDPL 75, CFQTY NULL.
--          NIFTY OPTIDX CE 100 (1003): B 50@4 on d6: BFQTY 50, CFQTY 50, AVGCOSTRESEDUAL 4, close 7: MTM 150.
--   CL005 RELIANCE FUTSTK (1005), short: S 20@1040 on d10: CFQTY -20, MTM -20*(1030-1040) = 200.
-- Terminals: T1 and T2.

insert into tbl_master_company values ('COR0000001', 'Sample Broking Ltd');
insert into tbl_master_exchange values (1, 'NSE');
insert into tbl_master_companyexchange values (2, 'COR0000001', 1, 'FO'), (5, 'COR0000001', 1, 'CM');

insert into tbl_master_branch values
    (1, 'HO', 'Head Office', 'ho@example.com', null),
    (2, 'CB', 'City Branch', 'cb@example.com', null);

insert into tbl_master_contact values
    ('CL001', 'Amit', null, 'Sharma', 'UCC001', 1),
    ('CL002', 'Priya', null, 'Rao', 'UCC002', 1),
    ('CL003', 'Ravi', null, 'Kumar', 'UCC003', 2),
    ('CL004', 'Neha', null, 'Singh', 'UCC004', 2),
    ('CL005', 'Vikram', null, 'Mehta', 'UCC005', 2);

insert into tbl_master_contactdpdetails values ('CL001', 1), ('CL002', 0), ('CL004', 0);

insert into tbl_master_groupmaster values
    (1, 'Family', 'FAM1', 'Sharma Family', 'fam1@example.com', null),
    (2, 'Family', 'FAM2', 'Rao Family', null, null);

insert into tbl_trans_group values
    ('CL001', 1), ('CL002', 2), ('CL003', 1), ('CL004', 2), ('CL005', 1);

insert into tbl_master_email values
    ('CL001', 'amit@example.com', 'amit.cc@example.com', 'Y'),
    ('CL002', 'priya@example.com', null, null),
    ('CL004', 'neha@example.com', null, 'Y'),
    ('CL005', 'vikram@example.com', null, 'N');

insert into tbl_master_user values ('1', 'admin', 1);

insert into config_globalsettings values (2, 'GS_DEBUGSTATE', 0);

insert into master_products values (1, 'NIFTY'), (2, 'RELIANCE');

-- d(n): day n of the current month at midnight.
create function pg_temp.d(n integer) returns timestamp language sql
    as $$ select date_trunc('month', now())::timestamp + (n - 1) * interval '1 day' $$;

insert into master_equity (equity_seriesid, equity_exchsegmentid, equity_productid, equity_tickersymbol,
                           equity_series, equity_foidentifier, equity_strikeprice, equity_effectuntil, equity_lotsize) values
    (1001, 2, 1, 'NIFTY', 'XX', 'FUTIDX', null, pg_temp.d(8), 50),
    (1002, 2, 1, 'NIFTY', 'XX', 'FUTIDX', null, pg_temp.d(22), 50),
    (1003, 2, 1, 'NIFTY', 'CE', 'OPTIDX', 100, pg_temp.d(22), 50),
    (1004, 2, 1, 'NIFTY', 'PE', 'OPTIDX', 100, pg_temp.d(22), 50),
    (1005, 2, 2, 'RELIANCE', 'XX', 'FUTSTK', null, pg_temp.d(22), 10),
    (1006, 2, 2, 'RELIANCE', 'CE', 'OPTSTK', 1000, pg_temp.d(22), 10),
    (1007, 5, 2, 'RELIANCE', 'EQ', null, null, null, 1);

insert into trans_fotrades (fotrades_companyid, fotrades_segmentid, fotrades_customerid, fotrades_tradedate,
                            fotrades_seriesid, fotrades_buysell, fotrades_quantity, fotrades_price, fotrades_terminalid)
select 'COR0000001', seg, cl, pg_temp.d(dy) + interval '10 hours', sid, bs, qty, px, term
from (values
    (2, 'CL001', 3, 1002, 'B', 50, 100, 'T1'),
    (2, 'CL001', 10, 1002, 'B', 50, 110, 'T1'),
    (2, 'CL001', 15, 1002, 'S', 75, 120, 'T2'),
    (2, 'CL001', 11, 1003, 'B', 100, 5, 'T1'),
    (2, 'CL001', 18, 1003, 'S', 100, 8, 'T1'),
    (2, 'CL002', 12, 1002, 'S', 50, 115, 'T1'),
    (2, 'CL002', 20, 1002, 'B', 20, 112, 'T2'),
    (2, 'CL002', 13, 1004, 'S', 100, 6, 'T2'),
    (2, 'CL002', 2, 1001, 'B', 25, 90, 'T1'),
    (2, 'CL002', 5, 1001, 'S', 25, 95, 'T1'),
    (2, 'CL003', 4, 1005, 'B', 10, 1000, 'T1'),
    (2, 'CL003', 16, 1005, 'B', 10, 1020, 'T2'),
    (2, 'CL003', 14, 1006, 'B', 10, 20, 'T1'),
    (5, 'CL003', 17, 1007, 'B', 10, 1000, 'T1'),
    (5, 'CL003', 19, 1007, 'S', 5, 1010, 'T1'),
    (2, 'CL004', 9, 1002, 'B', 25, 118, 'T2'),
    (2, 'CL004', 21, 1002, 'S', 25, 121, 'T2'),
    (2, 'CL004', 6, 1003, 'B', 50, 4, 'T2'),
    (2, 'CL005', 10, 1005, 'S', 20, 1040, 'T1')
) t(seg, cl, dy, sid, bs, qty, px, term);

-- Closing prices on d22 (period end), d8 and the load day (for as-on reports); the first one given for a day wins.
insert into trans_closingrates
select sid, day, px
from (values (1001, 8, 92), (1002, 22, 125), (1002, 8, 105), (1003, 22, 7), (1003, 8, 4.5), (1004, 22, 4), (1004, 8, 5),
             (1005, 22, 1030), (1005, 8, 1005), (1006, 22, 25), (1006, 8, 21), (1007, 22, 1015), (1007, 8, 1002)) t(sid, dy, px),
     lateral (select pg_temp.d(dy)::date as day) x
on conflict do nothing;
insert into trans_closingrates
select sid, current_date, px
from (values (1002, 118), (1003, 6), (1004, 5), (1005, 1025), (1006, 23), (1007, 1012)) t(sid, px)
on conflict do nothing;

insert into trans_underlyingclose
select pid, pg_temp.d(dy)::date, px
from (values (1, 22, 124), (1, 8, 104), (2, 22, 1028), (2, 8, 1003)) t(pid, dy, px)
on conflict do nothing;
insert into trans_underlyingclose
select pid, current_date, px from (values (1, 117), (2, 1022)) t(pid, px)
on conflict do nothing;

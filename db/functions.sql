-- Scalar functions the page calls.

-- GetGlobalSettingsValue(segment, key): the integer setting of a segment, 0 when it is not set.
-- (GS_DEBUGSTATE = 1 turns on the page's SQL trace file.)
create or replace function dbo.getglobalsettingsvalue(p_segment text, p_key text) returns integer
language sql stable as $$
    select coalesce((select gs_value from config_globalsettings
                     where gs_segmentid::text = trim(p_segment) and gs_key = p_key), 0)
$$;

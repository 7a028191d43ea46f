// Part of the SQL Server stand-in. The bits of SQL Server's dialect that the project's SQL uses, for PostgreSQL: functions and an operator
// created at start, and a text rewrite (outside literals and comments) for what PostgreSQL's grammar refuses:
// top N, [bracketed] names, the dbo. prefix.
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// Turns T-SQL text into PostgreSQL text by splitting it into tokens. Literals and comments pass
/// through unchanged, dbo. prefixes are dropped, and [names] become plain or double-quoted names. A
/// top N after select, distinct or all is stored for its parenthesis depth and written as limit N
/// before the matching ) or ;, or at the end. Setup must have run once on the database so that
/// getdate, isnull and the text + resolve.
/// </summary>
static class Dialect
{
    public const string Setup = @"
create schema if not exists dbo;
create or replace function dbo.getdate() returns timestamp language sql stable as 'select localtimestamp(3)';
create or replace function dbo.month(timestamp) returns integer language sql immutable as 'select extract(month from $1)::integer';
create or replace function dbo.year(timestamp) returns integer language sql immutable as 'select extract(year from $1)::integer';
create or replace function dbo.isnull(anycompatible, anycompatible) returns anycompatible language sql immutable as 'select coalesce($1, $2)';
do $$ begin
  if not exists (select 1 from pg_operator o join pg_namespace n on n.oid = o.oprnamespace
                 where n.nspname = 'dbo' and o.oprname = '+' and o.oprleft = 'text'::regtype and o.oprright = 'text'::regtype) then
    create operator dbo.+ (leftarg = text, rightarg = text, function = textcat);
  end if;
end $$;";

    static readonly Regex Ident = new Regex(@"^[A-Za-z_][A-Za-z0-9_]*$");

    // Splits the text into tokens: literals/comments/quoted names (kept as they are), words, numbers, spaces, single characters.
    static List<(char kind, string text)> Tokens(string s)
    {
        var list = new List<(char, string)>();
        int i = 0;
        while (i < s.Length)
        {
            char c = s[i];
            int start = i;
            if (c == '\'' || c == '"')
            {
                i++;
                while (i < s.Length && !(s[i] == c && (i + 1 >= s.Length || s[i + 1] != c))) i += s[i] == c ? 2 : 1;
                i = Math.Min(i + 1, s.Length);
                list.Add(('L', s.Substring(start, i - start)));
            }
            else if (c == '-' && i + 1 < s.Length && s[i + 1] == '-')
            {
                while (i < s.Length && s[i] != '\n') i++;
                list.Add(('L', s.Substring(start, i - start)));
            }
            else if (c == '/' && i + 1 < s.Length && s[i + 1] == '*')
            {
                int end = s.IndexOf("*/", i + 2);
                i = end < 0 ? s.Length : end + 2;
                list.Add(('L', s.Substring(start, i - start)));
            }
            else if (c == '[' && s.IndexOf(']', i) > i && !PrevIsOperand(list))
            {
                // A bracketed name ends at the first ], so a name written with ]] is cut there,
                // unlike SQL Server, where ]] stands for one ] inside the name.
                int end = s.IndexOf(']', i);
                string name = s.Substring(i + 1, end - i - 1);
                i = end + 1;
                list.Add(Ident.IsMatch(name) ? ('W', name) : ('L', "\"" + name.Replace("\"", "\"\"") + "\""));
            }
            else if (char.IsLetter(c) || c == '_')
            {
                while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '$')) i++;
                list.Add(('W', s.Substring(start, i - start)));
            }
            else if (char.IsDigit(c))
            {
                while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '.')) i++;
                list.Add(('N', s.Substring(start, i - start)));
            }
            else if (char.IsWhiteSpace(c))
            {
                while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
                list.Add(('S', s.Substring(start, i - start)));
            }
            else
            {
                i++;
                list.Add(('P', c.ToString()));
            }
        }
        return list;
    }

    // An array subscript (a[1]) follows a name or a closing bracket; a [name] does not.
    static bool PrevIsOperand(List<(char kind, string text)> list)
    {
        if (list.Count == 0) return false;
        var t = list[list.Count - 1];
        return t.kind == 'W' || t.kind == 'N' || t.text == ")" || t.text == "]";
    }

    public static string Rewrite(string sql)
    {
        var t = Tokens(sql);
        var sb = new StringBuilder();
        var limits = new Dictionary<int, string>();   // paren depth -> N of a pending top N
        int depth = 0;
        string prevWord = "";
        for (int i = 0; i < t.Count; i++)
        {
            var (kind, text) = t[i];
            if (kind == 'W' && text.Equals("dbo", StringComparison.OrdinalIgnoreCase) && i + 1 < t.Count && t[i + 1].text == ".")
            {
                i++;
                continue;
            }
            if (kind == 'W' && text.Equals("top", StringComparison.OrdinalIgnoreCase)
                && (prevWord == "select" || prevWord == "distinct" || prevWord == "all"))
            {
                int j = i + 1;
                while (j < t.Count && t[j].kind == 'S') j++;
                bool paren = j < t.Count && t[j].text == "(";
                int k = paren ? j + 1 : j;
                // Only a literal number is rewritten. top (@n) or top with an expression stays in
                // the text, although SQL Server accepts it.
                if (k < t.Count && t[k].kind == 'N' && (!paren || (k + 1 < t.Count && t[k + 1].text == ")")))
                {
                    limits[depth] = t[k].text;
                    i = paren ? k + 1 : k;
                    prevWord = "";
                    continue;
                }
            }
            if (kind == 'W') prevWord = text.ToLowerInvariant();
            if (text == "(") depth++;
            if ((text == ")" || text == ";") && limits.TryGetValue(depth, out var n))
            {
                limits.Remove(depth);
                sb.Append(" limit ").Append(n);
            }
            if (text == ")") depth--;
            sb.Append(text);
        }
        if (limits.TryGetValue(0, out var last)) sb.Append(" limit ").Append(last);
        return sb.ToString();
    }
}

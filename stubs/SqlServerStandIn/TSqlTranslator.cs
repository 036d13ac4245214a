// Stand-in for SQL Server: SQL Server can't run on these machines, so this ADO.NET provider runs the
// site's T-SQL on SQLite (Mono.Data.Sqlite). Production uses System.Data.SqlClient instead.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    /// <summary>
    /// Translates a T-SQL batch into SQLite statements: tokenizes, splits the batch into statements,
    /// rewrites T-SQL functions, TOP, date and bit literals, + concatenation and CREATE TABLE.
    /// </summary>
    public static class TSqlTranslator
    {
        enum K { Word, Quoted, Str, Num, Param, Op, Open, Close, Comma, Semi, Raw }

        sealed class Tok
        {
            public K Kind;
            public string Text;   // for Str the unquoted value
            public bool Space;    // whitespace before it
            public bool StrFn;    // starts a call that returns text (for + → ||)
            public Tok(K kind, string text, bool space) { Kind = kind; Text = text; Space = space; }
            public string U { get { return Kind == K.Word ? Text.ToUpperInvariant() : ""; } }
            public bool Is(string word) { return Kind == K.Word && string.Equals(Text, word, StringComparison.OrdinalIgnoreCase); }
        }

        static readonly Dictionary<string, string> Styles = new Dictionary<string, string>
        {
            { "101", "%m/%d/%Y" }, { "103", "%d/%m/%Y" }, { "104", "%d.%m.%Y" }, { "105", "%d-%m-%Y" },
            { "110", "%m-%d-%Y" }, { "111", "%Y/%m/%d" }, { "112", "%Y%m%d" }, { "102", "%Y.%m.%d" },
            { "23", "%Y-%m-%d" }, { "120", "%Y-%m-%d %H:%M:%S" }, { "108", "%H:%M:%S" },
        };
        static readonly HashSet<string> TextFunctions = new HashSet<string>
            { "UPPER", "LOWER", "LTRIM", "RTRIM", "TRIM", "SUBSTRING", "SUBSTR", "REPLACE", "CHAR", "STRFTIME" };
        static readonly Regex Mdy = new Regex(@"^\s*(\d{1,2})/(\d{1,2})/(\d{4})(?:\s+(\d{1,2}):(\d{2})(?::(\d{2}))?(?:\.\d+)?\s*([AaPp][Mm])?)?\s*$");
        static readonly Regex Ymd = new Regex(@"^\s*(\d{4})-(\d{1,2})-(\d{1,2})(?:[ T](\d{1,2}):(\d{2})(?::(\d{2}))?(?:\.\d+)?)?\s*$");

        /// <summary>The SQLite statements for a T-SQL batch (GO lines, ';' or a new statement keyword separate them).</summary>
        public static List<string> Translate(string sql)
        {
            var result = new List<string>();
            foreach (List<Tok> statement in Split(Tokenize(sql ?? "")))
            {
                string first = statement[0].U;
                // SET and USE statements are dropped, so options such as IDENTITY_INSERT or
                // NOCOUNT have no effect, unlike SQL Server, which applies them for the session.
                if (first == "SET" || first == "USE") continue;   // session options such as IDENTITY_INSERT
                List<Tok> t = Rewrite(statement, 0, statement.Count);
                Top(t);
                Concat(t);
                if (first == "CREATE" && statement.Count > 1 && statement[1].Is("TABLE")) result.AddRange(CreateTable(t));
                else result.Add(Render(t));
            }
            return result;
        }

        // ---- tokens ----

        static List<Tok> Tokenize(string s)
        {
            var list = new List<Tok>();
            bool space = false;
            int i = 0, n = s.Length;
            while (i < n)
            {
                char c = s[i], next = i + 1 < n ? s[i + 1] : '\0';
                int start = i;
                if (char.IsWhiteSpace(c)) { space = true; i++; continue; }
                if (c == '-' && next == '-') { while (i < n && s[i] != '\n') i++; space = true; continue; }
                if (c == '/' && next == '*')
                {
                    int end = s.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = end < 0 ? n : end + 2; space = true; continue;
                }
                Tok tok;
                if (c == '\'' || ((c == 'N' || c == 'n') && next == '\''))
                {
                    if (c != '\'') i++;
                    var sb = new StringBuilder();
                    for (i++; i < n; i++)
                    {
                        if (s[i] != '\'') sb.Append(s[i]);
                        else if (i + 1 < n && s[i + 1] == '\'') { sb.Append('\''); i++; }
                        else { i++; break; }
                    }
                    tok = new Tok(K.Str, sb.ToString(), space);
                }
                else if (c == '[' || c == '"')
                {
                    char close = c == '[' ? ']' : '"';
                    for (i++; i < n; i++)
                        if (s[i] == close) { if (i + 1 < n && s[i + 1] == close) i++; else break; }
                    i = Math.Min(i + 1, n);
                    tok = new Tok(K.Quoted, s.Substring(start, i - start), space);
                }
                else if (c == '0' && (next == 'x' || next == 'X'))
                {
                    for (i += 2; i < n && Uri.IsHexDigit(s[i]); i++) { }
                    tok = new Tok(K.Raw, "X'" + s.Substring(start + 2, i - start - 2) + "'", space);
                }
                else if (char.IsDigit(c) || (c == '.' && char.IsDigit(next)))
                {
                    while (i < n && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                    if (i < n && (s[i] == 'e' || s[i] == 'E'))
                    {
                        i++;
                        if (i < n && (s[i] == '+' || s[i] == '-')) i++;
                        while (i < n && char.IsDigit(s[i])) i++;
                    }
                    tok = new Tok(K.Num, s.Substring(start, i - start), space);
                }
                else if (c == '@' || char.IsLetter(c) || c == '_' || c == '#')
                {
                    // T-SQL names may hold @, # and $ after the first letter (Ledger_Master@2425): quote those.
                    for (i++; i < n && (char.IsLetterOrDigit(s[i]) || "_@#$".IndexOf(s[i]) >= 0); i++) { }
                    string word = s.Substring(start, i - start);
                    if (c == '@') tok = new Tok(K.Param, word, space);
                    else if (word.IndexOfAny("@#$".ToCharArray()) >= 0) tok = new Tok(K.Quoted, "\"" + word + "\"", space);
                    else if (word.Equals("GO", StringComparison.OrdinalIgnoreCase) && AloneOnLine(s, start, i)) tok = new Tok(K.Semi, ";", space);
                    else tok = new Tok(K.Word, word, space);
                }
                else
                {
                    i++;
                    string two = s.Substring(start, Math.Min(2, n - start));
                    if (two == "<=" || two == ">=" || two == "<>" || two == "!=" || two == "!<" || two == "!>" || two == "||") i++;
                    string text = s.Substring(start, i - start);
                    K kind = c == '(' ? K.Open : c == ')' ? K.Close : c == ',' ? K.Comma : c == ';' ? K.Semi : K.Op;
                    tok = new Tok(kind, text, space);
                }
                list.Add(tok);
                space = false;
            }
            return list;
        }

        static bool AloneOnLine(string s, int start, int end)
        {
            for (int i = start - 1; i >= 0 && s[i] != '\n'; i--) if (!char.IsWhiteSpace(s[i])) return false;
            for (int i = end; i < s.Length && s[i] != '\n'; i++) if (!char.IsWhiteSpace(s[i])) return false;
            return true;
        }

        static string Render(List<Tok> t)
        {
            var sb = new StringBuilder();
            Tok prev = null;
            foreach (Tok tok in t)
            {
                if (prev != null && (tok.Space || (Wordy(prev) && Wordy(tok)))) sb.Append(' ');
                sb.Append(tok.Kind == K.Str ? "'" + tok.Text.Replace("'", "''") + "'" : tok.Text);
                prev = tok;
            }
            return sb.ToString();
        }

        static bool Wordy(Tok t) { return t.Kind <= K.Param || t.Kind == K.Raw; }

        static Tok W(string text, bool space = true) { return new Tok(K.Word, text, space); }

        /// <summary>Index of the ')' matching the '(' at t[open] (the last index if unbalanced).</summary>
        static int Match(List<Tok> t, int open)
        {
            int depth = 0;
            for (int i = open; i < t.Count; i++)
            {
                if (t[i].Kind == K.Open) depth++;
                else if (t[i].Kind == K.Close && --depth == 0) return i;
            }
            return t.Count - 1;
        }

        /// <summary>Ranges [start, end) of the comma-separated items in t[from, to).</summary>
        static List<int[]> Items(List<Tok> t, int from, int to)
        {
            var items = new List<int[]>();
            int depth = 0, start = from;
            for (int i = from; i < to; i++)
            {
                if (t[i].Kind == K.Open) depth++;
                else if (t[i].Kind == K.Close) depth--;
                else if (t[i].Kind == K.Comma && depth == 0) { items.Add(new[] { start, i }); start = i + 1; }
            }
            if (to > from) items.Add(new[] { start, to });
            return items;
        }

        // ---- statements ----

        static List<List<Tok>> Split(List<Tok> toks)
        {
            var result = new List<List<Tok>>();
            var cur = new List<Tok>();
            int depth = 0;
            string first = null;
            bool values = false, selects = false, main = false;
            foreach (Tok t in toks)
            {
                bool boundary = depth == 0 && t.Kind == K.Semi;
                if (!boundary && depth == 0 && t.Kind == K.Word && cur.Count > 0)
                    boundary = StartsStatement(t.U, first, cur[cur.Count - 1], values, selects, main);
                if (boundary)
                {
                    if (cur.Count > 0) result.Add(cur);
                    cur = new List<Tok>();
                    first = null; values = selects = main = false; depth = 0;
                    if (t.Kind == K.Semi) continue;
                }
                if (t.Kind == K.Open) depth++;
                else if (t.Kind == K.Close && depth > 0) depth--;
                else if (depth == 0 && t.Kind == K.Word)
                {
                    string u = t.U;
                    if (first == null) first = u;
                    else if (u == "VALUES") values = true;
                    else if (u == "SELECT") selects = true;
                    if (first == "WITH" && (u == "SELECT" || u == "INSERT" || u == "UPDATE" || u == "DELETE")) main = true;
                }
                cur.Add(t);
            }
            if (cur.Count > 0) result.Add(cur);
            return result;
        }

        /// <summary>Whether a keyword at depth 0 begins a new statement (T-SQL needs no ';' between them).</summary>
        static bool StartsStatement(string u, string first, Tok prev, bool values, bool selects, bool main)
        {
            switch (u)
            {
                case "CREATE": case "ALTER": case "USE": case "TRUNCATE":
                    return true;
                case "DROP":
                    return first != "ALTER";
                case "SET":
                    return first != "UPDATE" && first != "ALTER" && !prev.Is("DELETE") && !prev.Is("UPDATE");
                case "SELECT":
                    if (prev.Is("UNION") || prev.Is("ALL") || prev.Is("EXCEPT") || prev.Is("INTERSECT") || prev.Is("AS")) return false;
                    if (first == "INSERT") return values || selects;
                    return first != "WITH" || main;
                case "INSERT": case "UPDATE": case "DELETE":
                    if (first != "SET" && (prev.Is("ON") || prev.Is("FOR") || prev.Is("AFTER") || prev.Is("OF"))) return false;
                    return first != "WITH" || main;
            }
            return false;
        }

        // ---- functions, literals, hints ----

        static List<Tok> Rewrite(List<Tok> t, int from, int to)
        {
            var o = new List<Tok>();
            for (int i = from; i < to; i++)
            {
                Tok tok = t[i];
                bool call = i + 1 < to && t[i + 1].Kind == K.Open;
                int close = call ? Match(t, i + 1) : i;
                if (tok.Kind == K.Str) { o.Add(Literal(tok)); continue; }
                // @@IDENTITY and SCOPE_IDENTITY() both give last_insert_rowid() here, which is 0
                // rather than NULL when nothing has been inserted; SQL Server gives NULL then, and
                // its @@IDENTITY also sees rows inserted by triggers.
                if (tok.Kind == K.Param && tok.Text.Equals("@@IDENTITY", StringComparison.OrdinalIgnoreCase))
                {
                    o.Add(new Tok(K.Raw, "last_insert_rowid()", tok.Space));
                    continue;
                }
                if ((tok.Is("WITH") && call && i + 2 < to && t[i + 2].Is("NOLOCK")) || (tok.Kind == K.Open && i + 1 < to && t[i + 1].Is("NOLOCK")))
                {
                    i = Match(t, tok.Kind == K.Open ? i : i + 1);   // WITH (NOLOCK) or (NOLOCK)
                    continue;
                }
                if ((tok.Is("DBO") || tok.Text.Equals("[dbo]", StringComparison.OrdinalIgnoreCase)) && i + 2 < to && t[i + 1].Text == ".")
                {
                    t[i + 2].Space = tok.Space;
                    i++;
                    continue;
                }
                if (tok.Kind != K.Word || !call) { o.Add(tok); continue; }
                switch (tok.U)
                {
                    case "GETDATE":
                        // Local time as text to the second, where GETDATE() returns a datetime
                        // with fractions of a second.
                        o.Add(new Tok(K.Raw, "datetime('now','localtime')", tok.Space)); i = close; continue;
                    case "SCOPE_IDENTITY":
                        o.Add(new Tok(K.Raw, "last_insert_rowid()", tok.Space)); i = close; continue;
                    case "ISNULL": o.Add(W("IFNULL", tok.Space)); continue;
                    // SQLite's LENGTH counts trailing spaces, which SQL Server's LEN leaves out:
                    // LEN('ab  ') is 2 there and 4 here.
                    case "LEN": o.Add(W("LENGTH", tok.Space)); continue;
                    case "CONVERT":
                    {
                        List<int[]> a = Items(t, i + 2, close);
                        if (a.Count < 2) break;
                        string style = a.Count > 2 ? Render(t.GetRange(a[2][0], a[2][1] - a[2][0])) : null;
                        o.AddRange(ConvertTo(t, a[0][0], a[0][1], a[1][0], a[1][1], style, tok.Space));
                        i = close;
                        continue;
                    }
                    case "CAST":
                    {
                        int depth = 0, asAt = -1;
                        for (int k = i + 2; k < close; k++)
                        {
                            if (t[k].Kind == K.Open) depth++;
                            else if (t[k].Kind == K.Close) depth--;
                            else if (depth == 0 && t[k].Is("AS")) asAt = k;
                        }
                        if (asAt < 0) break;
                        o.AddRange(ConvertTo(t, asAt + 1, close, i + 2, asAt, null, tok.Space));
                        i = close;
                        continue;
                    }
                }
                o.Add(tok);
            }
            return o;
        }

        /// <summary>CONVERT(type, expr[, style]) / CAST(expr AS type): type in t[ts, te), expr in t[es, ee).</summary>
        static List<Tok> ConvertTo(List<Tok> t, int ts, int te, int es, int ee, string style, bool space)
        {
            string type = t[ts].U;
            var args = new List<string>();
            for (int k = ts + 1; k < te; k++) if (t[k].Kind == K.Num) args.Add(t[k].Text);
            bool date = type == "DATE", datetime = type == "DATETIME" || type == "SMALLDATETIME" || type == "DATETIME2";
            if ((date || datetime) && (style == "103" || style == "104" || style == "105") && ee == es + 1 && t[es].Kind == K.Str)
            {
                string iso = IsoDate(t[es].Text, true);
                if (iso != null) return new List<Tok> { new Tok(K.Str, date ? iso.Substring(0, 10) : iso, space) };
            }
            List<Tok> e = Rewrite(t, es, ee);
            List<Tok> r;
            switch (type)
            {
                case "VARCHAR": case "NVARCHAR": case "CHAR": case "NCHAR": case "TEXT": case "NTEXT":
                    string format;
                    r = style != null && Styles.TryGetValue(style, out format)
                        ? Call("strftime", space, new List<Tok> { new Tok(K.Str, format, false) }, e)
                        : Cast(e, "TEXT", space);
                    // Without a length in the type nothing is cut, where SQL Server's CAST and
                    // CONVERT to a character type with no length keep 30 characters.
                    if (args.Count > 0) r = Call("substr", space, r, Num("1"), Num(args[0]));
                    r[0].StrFn = true;
                    return r;
                // BIT becomes a plain integer cast, so 5 stays 5, where SQL Server turns any
                // non-zero value into 1.
                case "INT": case "INTEGER": case "BIGINT": case "SMALLINT": case "TINYINT": case "BIT":
                    return Cast(e, "INTEGER", space);
                // DECIMAL, NUMERIC and the money types become binary floating point (REAL) here,
                // not SQL Server's exact decimal values.
                case "DECIMAL": case "NUMERIC":
                    r = Cast(e, "REAL", space);
                    return args.Count > 1 ? Call("round", space, r, Num(args[1])) : r;
                case "MONEY": case "SMALLMONEY": case "FLOAT": case "REAL":
                    return Cast(e, "REAL", space);
                case "VARBINARY": case "BINARY":
                    return Cast(e, "BLOB", space);
            }
            if (date) return Call("date", space, e);
            // Conversion to a datetime type only wraps the expression in parentheses, so text is
            // neither checked nor changed, while SQL Server parses it and fails on text that is no
            // date.
            if (datetime) return Call("", space, e);
            return Cast(e, Render(t.GetRange(ts, te - ts)), space);
        }

        static List<Tok> Num(string n) { return new List<Tok> { new Tok(K.Num, n, false) }; }

        static List<Tok> Cast(List<Tok> e, string type, bool space)
        {
            var r = new List<Tok> { W("CAST", space), new Tok(K.Open, "(", false) };
            r.AddRange(e);
            r.Add(W("AS"));
            r.Add(W(type));
            r.Add(new Tok(K.Close, ")", false));
            return r;
        }

        static List<Tok> Call(string name, bool space, params List<Tok>[] args)
        {
            var r = new List<Tok>();
            if (name != "") r.Add(W(name, space));
            r.Add(new Tok(K.Open, "(", name == "" && space));
            for (int i = 0; i < args.Length; i++)
            {
                if (i > 0) r.Add(new Tok(K.Comma, ",", false));
                r.AddRange(args[i]);
            }
            r.Add(new Tok(K.Close, ")", false));
            return r;
        }

        /// <summary>'True'/'False' → 1/0; dates as SQL Server reads them (M/d/yyyy, yyyy-MM-dd) → ISO text.</summary>
        static Tok Literal(Tok t)
        {
            // Any string literal that reads True or False becomes 1 or 0 wherever it stands; SQL
            // Server keeps 'True' as text unless it is converted to bit.
            if (t.Text.Equals("True", StringComparison.OrdinalIgnoreCase)) return new Tok(K.Num, "1", t.Space);
            if (t.Text.Equals("False", StringComparison.OrdinalIgnoreCase)) return new Tok(K.Num, "0", t.Space);
            // Date-like literals are rewritten even where they are plain text, and one naming a
            // day that does not exist, such as '02/30/2020', throws when the batch is translated,
            // although SQL Server would store it in a character column unchanged.
            string iso = IsoDate(t.Text, false);
            return iso == null ? t : new Tok(K.Str, iso, t.Space);
        }

        const string ConversionFailed = "Conversion failed when converting date and/or time from character string.";

        /// <summary>ISO text for a date literal, null for text that is no date; a date that does not exist is refused as SQL Server refuses it.</summary>
        static string IsoDate(string text, bool dayFirst)
        {
            Match m = Mdy.Match(text);
            bool ymd = !m.Success;
            if (ymd) m = Ymd.Match(text);
            if (!m.Success) return null;
            Func<int, int> g = k => m.Groups[k].Success ? int.Parse(m.Groups[k].Value, CultureInfo.InvariantCulture) : 0;
            int year = ymd ? g(1) : g(3), month = ymd ? g(2) : dayFirst ? g(2) : g(1), day = ymd ? g(3) : dayFirst ? g(1) : g(2);
            int hour = g(4), minute = g(5), second = g(6);
            if (!ymd && m.Groups[7].Success)
            {
                if (hour < 1 || hour > 12) throw new InvalidCastException(ConversionFailed);
                hour = hour % 12 + (char.ToUpperInvariant(m.Groups[7].Value[0]) == 'P' ? 12 : 0);
            }
            if (year < 1 || month < 1 || month > 12 || day < 1 || day > DateTime.DaysInMonth(year, month) || hour > 23 || minute > 59 || second > 59)
                throw new InvalidCastException(ConversionFailed);
            var d = new DateTime(year, month, day, hour, minute, second);
            return d.ToString(m.Groups[4].Success ? "yyyy-MM-dd HH:mm:ss" : "yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        // ---- TOP and + ----

        /// <summary>SELECT [DISTINCT] TOP n / TOP (n) ... → SELECT ... LIMIT n at the end of that SELECT.</summary>
        static void Top(List<Tok> t)
        {
            for (int i = t.Count - 1; i >= 0; i--)
            {
                // Only TOP directly after SELECT is rewritten; TOP after UPDATE, DELETE or INSERT
                // is left as it is, and SQLite does not accept it.
                if (!t[i].Is("SELECT")) continue;
                int j = i + 1;
                if (j < t.Count && (t[j].Is("DISTINCT") || t[j].Is("ALL"))) j++;
                if (j + 1 >= t.Count || !t[j].Is("TOP")) continue;
                int k = j + 1;
                List<Tok> limit;
                if (t[k].Kind == K.Open) { int m = Match(t, k); limit = t.GetRange(k + 1, m - k - 1); k = m + 1; }
                else { limit = t.GetRange(k, 1); k++; }
                t.RemoveRange(j, k - j);
                if (j < t.Count) t[j].Space = true;
                if (limit.Count == 0) continue;
                int end = i + 1;
                for (int depth = 0; end < t.Count; end++)
                {
                    if (t[end].Kind == K.Open) depth++;
                    else if (t[end].Kind == K.Close && depth-- == 0) break;
                }
                limit[0].Space = true;
                t.Insert(end, W("LIMIT"));
                t.InsertRange(end + 1, limit);
            }
        }

        /// <summary>
        /// '+' between operands of which one is text (a literal, a CONVERT/CAST to a character type,
        /// a text function) becomes '||'; so does every '+' of the same a + b + c chain.
        /// </summary>
        static void Concat(List<Tok> t)
        {
            // + becomes || only when one operand can be seen to be text, so two character columns
            // joined with + are added as numbers in SQLite (for 'ab' and 'cd' that gives 0), where
            // SQL Server joins them.
            var plus = new List<int>();
            for (int i = 1; i + 1 < t.Count; i++) if (t[i].Kind == K.Op && t[i].Text == "+") plus.Add(i);
            var depthOf = new int[t.Count];
            for (int i = 0, d = 0; i < t.Count; i++)
            {
                if (t[i].Kind == K.Close) d--;
                depthOf[i] = d;
                if (t[i].Kind == K.Open) d++;
            }
            // Innermost first, so that a parenthesised concatenation counts as text further out.
            foreach (int depth in plus.Select(p => depthOf[p]).Distinct().OrderByDescending(d => d).ToList())
            {
                var chain = new List<int>();
                bool text = false;
                int lastEnd = -1;
                foreach (int p in plus.Where(p => depthOf[p] == depth))
                {
                    if (chain.Count > 0 && p != lastEnd + 1) { Mark(t, chain, text); chain.Clear(); text = false; }
                    int end = RightEnd(t, p + 1);
                    text |= IsText(t, LeftStart(t, p - 1), p - 1) || IsText(t, p + 1, end);
                    chain.Add(p);
                    lastEnd = end;
                }
                Mark(t, chain, text);
            }
        }

        static void Mark(List<Tok> t, List<int> chain, bool text)
        {
            if (text) foreach (int p in chain) t[p].Text = "||";
        }

        static int LeftStart(List<Tok> t, int end)
        {
            int start = end;
            if (t[end].Kind == K.Close)
            {
                for (int depth = 0; start >= 0; start--)
                {
                    if (t[start].Kind == K.Close) depth++;
                    else if (t[start].Kind == K.Open && --depth == 0) break;
                }
                if (start > 0 && t[start - 1].Kind == K.Word) start--;
            }
            else
                while (start >= 2 && t[start - 1].Text == "." && (t[start - 2].Kind == K.Word || t[start - 2].Kind == K.Quoted)) start -= 2;
            return Math.Max(start, 0);
        }

        static int RightEnd(List<Tok> t, int start)
        {
            if (t[start].Kind == K.Open) return Match(t, start);
            if (t[start].Kind == K.Word && start + 1 < t.Count && t[start + 1].Kind == K.Open) return Match(t, start + 1);
            int end = start;
            while (end + 2 < t.Count && t[end + 1].Text == "." && (t[end + 2].Kind == K.Word || t[end + 2].Kind == K.Quoted)) end += 2;
            return end;
        }

        static bool IsText(List<Tok> t, int start, int end)
        {
            Tok first = t[start];
            if (first.Kind == K.Str || first.StrFn) return true;
            int inner = start + 1;
            if (first.Kind == K.Word && inner < end && t[inner].Kind == K.Open)
            {
                if (TextFunctions.Contains(first.U)) return true;
                if (!first.Is("IFNULL") && !first.Is("COALESCE")) return false;
                inner++;
            }
            else if (first.Kind != K.Open) return false;
            // (a || b) or IFNULL(x, 'text'): look at the tokens directly inside the parentheses.
            for (int i = inner, depth = 0; i < end; i++)
            {
                if (t[i].Kind == K.Open) depth++;
                else if (t[i].Kind == K.Close) depth--;
                else if (depth == 0 && (t[i].Kind == K.Str || t[i].Kind == K.Op && t[i].Text == "||")) return true;
            }
            return false;
        }

        // ---- CREATE TABLE ----

        static List<string> CreateTable(List<Tok> t)
        {
            int open = t.FindIndex(x => x.Kind == K.Open);
            if (open < 0) return new List<string> { Render(t) };
            int close = Match(t, open);
            string name = Render(t.GetRange(2, open - 2)).Trim();
            string bare = name.Trim('[', ']', '"');
            bool hasIdentity = t.Exists(x => x.Is("IDENTITY"));
            var defs = new List<string>();
            var columns = new List<string>();
            string rowVersion = null;
            foreach (int[] item in Items(t, open + 1, close))
            {
                List<Tok> it = t.GetRange(item[0], item[1] - item[0]);
                if (it.Count == 0) continue;
                string head = it[0].U;
                if (head == "CONSTRAINT" || head == "PRIMARY" || head == "UNIQUE" || head == "FOREIGN" || head == "CHECK")
                {
                    defs.Add(Render(ColumnRest(it, hasIdentity, false)));
                    continue;
                }
                string column = it[0].Text;
                string type = it.Count > 1 ? it[1].U : "";
                int k = 2;
                // The length in VARCHAR(n) or DECIMAL(p, s) is dropped, and SQLite neither cuts
                // nor rounds values to it, where SQL Server refuses text that is too long and
                // rounds decimals to their scale.
                if (k < it.Count && it[k].Kind == K.Open) k = Match(it, k) + 1;
                List<Tok> rest = it.GetRange(k, it.Count - k);
                int identity = rest.FindIndex(x => x.Is("IDENTITY"));
                if (identity >= 0)
                    rest.RemoveRange(identity, identity + 1 < rest.Count && rest[identity + 1].Kind == K.Open ? Match(rest, identity + 1) - identity + 1 : 1);
                bool text = false;
                // An identity column always becomes the primary key here, and any other PRIMARY
                // KEY in such a table is turned into UNIQUE by ColumnRest, while SQL Server lets
                // the identity column be an ordinary column.
                string decl = identity >= 0 ? "INTEGER PRIMARY KEY AUTOINCREMENT" : ColumnType(type, out text);
                // A rowversion column holds an INTEGER counter kept by triggers, not SQL Server's
                // eight-byte binary value.
                if (type == "ROWVERSION" || type == "TIMESTAMP") rowVersion = column;
                columns.Add(column);
                defs.Add((column + " " + decl + (text ? " COLLATE NOCASE " : " ") + Render(ColumnRest(rest, hasIdentity, identity >= 0))).Trim());
            }
            var result = new List<string> { "CREATE TABLE " + name + " (" + string.Join(", ", defs) + ")" };
            if (rowVersion != null)
            {
                // rowversion: a database-wide counter, copied into the row on every insert and update.
                string bump = " BEGIN UPDATE __rowversion SET v = v + 1; UPDATE " + name + " SET " + rowVersion
                    + " = (SELECT v FROM __rowversion) WHERE rowid = NEW.rowid; END";
                result.Add("CREATE TABLE IF NOT EXISTS __rowversion (v INTEGER NOT NULL)");
                result.Add("INSERT INTO __rowversion (v) SELECT 0 WHERE NOT EXISTS (SELECT 1 FROM __rowversion)");
                result.Add("CREATE TRIGGER \"" + bare + "__rv_insert\" AFTER INSERT ON " + name + bump);
                List<string> others = columns.Where(c => c != rowVersion).ToList();
                if (others.Count > 0)
                    result.Add("CREATE TRIGGER \"" + bare + "__rv_update\" AFTER UPDATE OF " + string.Join(", ", others) + " ON " + name + bump);
            }
            return result;
        }

        /// <summary>Declared SQLite type, chosen for the .NET type Mono.Data.Sqlite gives back.</summary>
        static string ColumnType(string type, out bool text)
        {
            text = false;
            switch (type)
            {
                case "INT": case "INTEGER": return "INT";
                case "DECIMAL": case "NUMERIC": case "MONEY": case "SMALLMONEY": return "DECIMAL";
                case "SMALLDATETIME": case "DATETIME2": return "DATETIME";
                case "VARBINARY": case "BINARY": case "IMAGE": return "BLOB";
                case "ROWVERSION": case "TIMESTAMP": return "INTEGER";
                // uniqueidentifier is stored as text here, not as SQL Server's 16-byte GUID type.
                case "VARCHAR": case "NVARCHAR": case "CHAR": case "NCHAR": case "UNIQUEIDENTIFIER": text = true; return "VARCHAR";
                case "TEXT": case "NTEXT": text = true; return "TEXT";
            }
            return type;
        }

        /// <summary>Column constraints: drops CLUSTERED, keeps one primary key, parenthesises DEFAULT calls.</summary>
        static List<Tok> ColumnRest(List<Tok> rest, bool hasIdentity, bool isIdentity)
        {
            var o = new List<Tok>();
            for (int i = 0; i < rest.Count; i++)
            {
                Tok tok = rest[i];
                if (tok.Is("CLUSTERED") || tok.Is("NONCLUSTERED")) continue;
                if (tok.Is("PRIMARY") && i + 1 < rest.Count && rest[i + 1].Is("KEY"))
                {
                    i++;
                    if (isIdentity) continue;
                    if (hasIdentity) { o.Add(W("UNIQUE", tok.Space)); continue; }
                    o.Add(tok);
                    o.Add(rest[i]);
                    continue;
                }
                o.Add(tok);
                if (tok.Is("DEFAULT") && i + 1 < rest.Count && (rest[i + 1].Kind == K.Raw || rest[i + 1].Kind == K.Word && i + 2 < rest.Count && rest[i + 2].Kind == K.Open))
                {
                    int end = rest[i + 1].Kind == K.Raw ? i + 1 : Match(rest, i + 2);
                    o.Add(new Tok(K.Open, "(", true));
                    o.AddRange(rest.GetRange(i + 1, end - i));
                    o.Add(new Tok(K.Close, ")", false));
                    i = end;
                }
            }
            return o;
        }
    }
}

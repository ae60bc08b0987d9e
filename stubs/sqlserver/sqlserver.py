#!/usr/bin/env python3
"""Stand-in for the Unison platform's main database server (SQL Server), for this machine only.

SQL Server is the platform's host database and is not rebuilt here. This script answers the
TDS that Mono's System.Data.SqlClient sends (PRELOGIN without encryption, LOGIN7, SQL batches,
RPC requests, transaction-manager requests) and keeps the rows in SQLite. The tables
come from main.sql beside this script; each column's declared SQL Server type name is the type
the stand-in sends. Statements run in SQLite after rewriting only the T-SQL forms that the
About dialog, setup and the card-profile page send.

A stored procedure or function of the platform's database is answered as done with no rows
(the platform holds their bodies, not this project). The jobs call:
    spUndefineNodes, spInitNodes   setup's status setup, for each top-level node of the driver

Usage: python3 sqlserver.py [--port 14330] [--db main.sqlite] [--load rows.sql] [--verbose]
--load runs a file of INSERT statements (T-SQL, as a client would send them) once at start.
"""
import argparse
import datetime
import os
import re
import socketserver
import sqlite3
import struct
import sys
import uuid

HERE = os.path.dirname(os.path.abspath(__file__))
VERBOSE = False

# ---------------------------------------------------------------- T-SQL to SQLite

TOKEN_RE = re.compile(r"""
 (?P<ws>\s+|--[^\n]*|/\*.*?\*/)
|(?P<str>[Nn]?'(?:[^']|'')*')
|(?P<qid>\[(?:[^\]]|\]\])*\]|"(?:[^"]|"")*")
|(?P<gvar>@@\w+)
|(?P<var>@\w+)
|(?P<num>\d+\.?\d*(?:[eE][-+]?\d+)?)
|(?P<id>[A-Za-z_#][\w$#]*)
|(?P<op><>|!=|>=|<=|[-+*/%=<>(),.;~&|^!])
""", re.S | re.X)


class Tok:
    __slots__ = ("kind", "text")

    def __init__(self, kind, text):
        self.kind, self.text = kind, text

    @property
    def up(self):
        return self.text.upper() if self.kind == "id" else None

    @property
    def name(self):
        if self.kind == "qid":
            return self.text[1:-1]
        return self.text if self.kind == "id" else None


def tokenize(sql):
    toks, pos = [], 0
    while pos < len(sql):
        m = TOKEN_RE.match(sql, pos)
        if not m:
            raise SqlError(102, "Incorrect syntax near '%s'." % sql[pos:pos + 10])
        pos = m.end()
        kind = m.lastgroup
        if kind == "ws":
            continue
        text = m.group()
        if kind == "str" and text[0] in "Nn":
            text = text[1:]
        toks.append(Tok(kind, text))
    return toks


STATEMENT_STARTS = {"SELECT", "INSERT", "UPDATE", "DELETE"}


def split_statements(toks):
    """Splits a batch where T-SQL starts a new statement (a semicolon is optional there), as in
    EF's INSERT ... VALUES (...) SELECT ... WHERE @@ROWCOUNT > 0."""
    stmts, cur, depth = [], [], 0
    for t in toks:
        if t.text == "(":
            depth += 1
        elif t.text == ")":
            depth -= 1
        if depth == 0 and (t.text == ";" or t.up in STATEMENT_STARTS) and cur:
            stmts.append(cur)
            cur = []
        if t.text != ";":
            cur.append(t)
    return stmts + [cur] if cur else stmts


def matching_paren(toks, i):
    depth = 0
    for j in range(i, len(toks)):
        if toks[j].text == "(":
            depth += 1
        elif toks[j].text == ")":
            depth -= 1
            if depth == 0:
                return j
    return len(toks) - 1


def rewrite(toks):
    """Rewrites one statement's T-SQL forms into SQLite's."""
    out, limit = [], []
    i = 0
    while i < len(toks):
        t = toks[i]
        nxt = toks[i + 1] if i + 1 < len(toks) else None
        if t.name and t.name.lower() == "dbo" and nxt is not None and nxt.text == ".":
            i += 2  # [dbo].[Table]: SQLite has no schemas here
            continue
        if t.kind == "gvar" and t.text.upper() == "@@ROWCOUNT":
            out += [Tok("id", "changes"), Tok("op", "("), Tok("op", ")")]
        elif t.up == "SCOPE_IDENTITY":
            out.append(Tok("id", "last_insert_rowid"))
        elif t.up == "INSERT" and nxt is not None and nxt.up != "INTO":
            out += [t, Tok("id", "INTO")]
        elif t.up == "TOP" and nxt is not None and nxt.text == "(":
            end = matching_paren(toks, i + 1)  # SELECT TOP (n) ... becomes SELECT ... LIMIT n
            limit = [Tok("id", "LIMIT")] + toks[i + 2:end]
            i = end
        else:
            out.append(t)
        i += 1
    return out + limit


def column_types(toks):
    """The type that a CAST gives each column of a SELECT list, by position; none where the list
    has a star."""
    items, depth = [[]], 0
    for t in toks[1:]:
        if t.text == "(":
            depth += 1
        elif t.text == ")":
            depth -= 1
        if depth == 0 and t.up == "FROM":
            break
        if depth == 0 and t.text == ",":
            items.append([])
        else:
            items[-1].append(t)
    if toks[0].up != "SELECT" or any(t.text == "*" for item in items for t in item):
        return []
    types = []
    for item in items:
        kind = None
        if len(item) > 1 and item[0].up == "CAST" and item[1].text == "(":
            end = matching_paren(item, 1)
            as_at = max(j for j in range(2, end) if item[j].up == "AS")
            kind = "".join(t.text for t in item[as_at + 1:end])
        types.append(kind)
    return types


# ---------------------------------------------------------------- SQL Server types on the wire

COLLATION = b"\x09\x04\xd0\x00\x34"  # SQL_Latin1_General_CP1_CI_AS
DATE_RE = re.compile(r"(\d{4})-(\d{2})-(\d{2})(?:[ T](\d{2}):(\d{2})(?::(\d{2})(?:\.(\d+))?)?)?")
INT_SIZES = {"tinyint": 1, "smallint": 2, "int": 4, "integer": 4, "bigint": 8}


def parse_type(text):
    """(base type, length or None for max) of a type name such as nvarchar(max) or binary(8)."""
    m = re.match(r'\s*"?(\w+)\s*(?:\(\s*(\w+)\s*(?:,\s*\d+\s*)?\))?', text)
    size = m.group(2)
    return m.group(1).lower(), None if size is None or size.lower() == "max" else int(size)


def value_type(v):
    if isinstance(v, int):
        return "int" if -2 ** 31 <= v < 2 ** 31 else "bigint"
    return "varbinary" if isinstance(v, bytes) else "nvarchar"


def plp(data):
    """A value of a (max) type: its length, one chunk and the terminator."""
    if data is None:
        return b"\xff" * 8
    chunk = struct.pack("<I", len(data)) + data if data else b""
    return struct.pack("<Q", len(data)) + chunk + b"\x00\x00\x00\x00"


class Column:
    """One result column: its SQL Server type, how it is described and how its values go out."""

    def __init__(self, name, sqltype, values):
        self.name = name
        base, size = sqltype
        self.max = False
        if base in INT_SIZES:
            self.kind, self.size = "int", INT_SIZES[base]
        elif base in ("bit", "datetime", "uniqueidentifier"):
            self.kind = base
        elif base in ("varbinary", "binary", "timestamp", "rowversion"):
            self.kind = "binary"
            self.fixed = size if base == "binary" else 8 if base != "varbinary" else None
            self.max = self.fixed is None and any(v is not None and len(v) > 8000 for v in values)
        else:
            self.kind = "varchar" if base in ("varchar", "char") else "nvarchar"
            limit = 8000 if self.kind == "varchar" else 4000
            self.max = any(v is not None and len(str(v)) > limit for v in values)

    def info(self):
        k = self.kind
        if k == "int":
            return b"\x26" + bytes([self.size])
        if k == "bit":
            return b"\x68\x01"
        if k == "datetime":
            return b"\x6f\x08"
        if k == "uniqueidentifier":
            return b"\x24\x10"
        maxlen = struct.pack("<H", 0xFFFF if self.max else 8000)
        if k == "binary":
            return b"\xad" + struct.pack("<H", self.fixed) if self.fixed else b"\xa5" + maxlen
        return (b"\xa7" if k == "varchar" else b"\xe7") + maxlen + COLLATION

    def value(self, v):
        k = self.kind
        if k in ("binary", "varchar", "nvarchar"):
            if v is None:
                return plp(None) if self.max else b"\xff\xff"
            if k == "binary":
                data = v if isinstance(v, bytes) else str(v).encode()
                if self.fixed:
                    data = data[:self.fixed].ljust(self.fixed, b"\0")
            else:
                data = str(v).encode("cp1252", "replace") if k == "varchar" else str(v).encode("utf-16-le")
            return plp(data) if self.max else struct.pack("<H", len(data)) + data
        if v is None:
            return b"\x00"
        if k == "int":
            return bytes([self.size]) + struct.pack({1: "<B", 2: "<h", 4: "<i", 8: "<q"}[self.size], int(v))
        if k == "bit":
            return b"\x01" + (b"\x01" if int(v) else b"\x00")
        if k == "uniqueidentifier":
            return b"\x10" + uuid.UUID(str(v)).bytes_le
        m = DATE_RE.match(str(v))  # datetime: days since 1900-01-01 and 1/300 seconds
        if not m:
            raise SqlError(241, "Conversion failed when converting date and/or time from character string.")
        y, mo, d, h, mi, sec = (int(g or 0) for g in m.groups()[:6])
        days = (datetime.date(y, mo, d) - datetime.date(1900, 1, 1)).days
        ticks = round((h * 3600 + mi * 60 + sec + float("0." + (m.group(7) or "0"))) * 300)
        return b"\x08" + struct.pack("<iI", days, ticks)


def read_parameter(buf, pos):
    """Reads one RPC parameter's TYPE_INFO and value; returns (python value, new position)."""
    t = buf[pos]
    pos += 1
    if t in (0x26, 0x68, 0x24):  # INTN, BITN, GUIDN: maximum length, length, value
        n = buf[pos + 1]
        data = bytes(buf[pos + 2:pos + 2 + n])
        pos += 2 + n
        if n == 0:
            return None, pos
        if t == 0x24:
            return str(uuid.UUID(bytes_le=data)), pos
        return int.from_bytes(data, "little", signed=n > 1), pos
    if t in (0xA7, 0xE7, 0xA5, 0xAD):  # BIGVARCHAR, NVARCHAR, BIGVARBINARY, BIGBINARY
        maxlen = struct.unpack_from("<H", buf, pos)[0]
        pos += 7 if t in (0xA7, 0xE7) else 2
        if maxlen == 0xFFFF:
            data, pos = read_plp(buf, pos)
        else:
            n = struct.unpack_from("<H", buf, pos)[0]
            data = None if n == 0xFFFF else bytes(buf[pos + 2:pos + 2 + n])
            pos += 2 + (0 if data is None else n)
        if data is None or t in (0xA5, 0xAD):
            return data, pos
        return data.decode("utf-16-le" if t == 0xE7 else "cp1252"), pos
    raise SqlError(8016, "The incoming TDS RPC protocol stream is incorrect: type 0x%02X is not supported." % t)


def read_plp(buf, pos):
    total = struct.unpack_from("<Q", buf, pos)[0]
    pos += 8
    if total == 0xFFFFFFFFFFFFFFFF:
        return None, pos
    data = bytearray()
    while True:
        n = struct.unpack_from("<I", buf, pos)[0]
        pos += 4
        if n == 0:
            return bytes(data), pos
        data += buf[pos:pos + n]
        pos += n


# ---------------------------------------------------------------- tokens

def b_varchar(s):
    return bytes([len(s)]) + s.encode("utf-16-le")


def us_varchar(s):
    return struct.pack("<H", len(s)) + s.encode("utf-16-le")


def done(token, status, curcmd, count):
    return bytes([token]) + struct.pack("<HHQ", status, curcmd, count)


def envchange(kind, new, old):
    body = bytes([kind]) + new + old
    return b"\xe3" + struct.pack("<H", len(body)) + body


class SqlError(Exception):
    def __init__(self, number, message):
        super().__init__(message)
        self.number, self.message = number, message

    def token(self):
        body = struct.pack("<iBB", self.number, 1, 16) + us_varchar(self.message) + b_varchar("sqlserver-standin") \
               + b_varchar("") + struct.pack("<i", 1)
        return b"\xaa" + struct.pack("<H", len(body)) + body


def sqlite_error(e):
    text = str(e)
    m = re.match(r"no such (table|column): (.*)", text)
    if m and m.group(1) == "table":
        return SqlError(208, "Invalid object name '%s'." % m.group(2))
    if m:
        return SqlError(207, "Invalid column name '%s'." % m.group(2).split(".")[-1])
    return SqlError(50000, text)


# ---------------------------------------------------------------- one client connection

CURCMD = {"SELECT": 0xC1, "INSERT": 0xC3, "DELETE": 0xC4, "UPDATE": 0xC5}


class Session:
    def __init__(self, db_path):
        self.db = sqlite3.connect(db_path, isolation_level=None, check_same_thread=False, timeout=60)
        self.db.create_function("serverproperty", 1, lambda name: 3 if str(name).lower() == "engineedition" else None)
        self.descriptor = 0
        self.declared = {}

    def begin(self):
        self.db.execute("BEGIN")
        self.descriptor += 1
        return envchange(8, b"\x08" + struct.pack("<Q", self.descriptor), b"\x00")

    def end(self, commit):
        if self.db.in_transaction:
            self.db.execute("COMMIT" if commit else "ROLLBACK")
        return envchange(9 if commit else 10, b"\x00", b"\x08" + struct.pack("<Q", self.descriptor))

    def run_batch(self, sql, params, in_proc):
        """Runs a T-SQL batch; returns the response tokens without the last statement's DONE, and
        that DONE's status, command and row count."""
        out = bytearray()
        last = (0, 0, 0)
        for n, stmt in enumerate(split_statements(tokenize(sql))):
            if n:
                out += done(0xFF if in_proc else 0xFD, last[0] | 0x01, last[1], last[2])
            last = self.run_statement(stmt, params, out)
        return out, last

    def run_statement(self, stmt, params, out):
        word = stmt[0].up
        if VERBOSE:
            print("  " + " ".join(t.text for t in stmt), file=sys.stderr)
        if word not in STATEMENT_STARTS:
            return 0, 0xE0, 0  # a procedure of the platform's database: done, no rows
        sql = " ".join(t.text for t in rewrite(stmt))
        bound = {}
        for t in stmt:
            if t.kind == "var":
                if t.text[1:].lower() not in params:
                    raise SqlError(137, "Must declare the scalar variable \"%s\"." % t.text)
                bound[t.text[1:]] = params[t.text[1:].lower()]
        try:
            cur = self.db.execute(sql, bound)
            if cur.description is None:
                return 0x10, CURCMD[word], max(cur.rowcount, 0)
            rows = cur.fetchall()
        except sqlite3.Error as e:
            raise sqlite_error(e)
        cast = column_types(stmt)
        declared = self.declared_types(sql, len(cur.description))
        columns = []
        for i, d in enumerate(cur.description):
            values = [r[i] for r in rows]
            kind = (cast[i] if i < len(cast) else None) or declared[i] \
                or value_type(next((v for v in values if v is not None), 0))
            # SQL Server names an unaliased expression with nothing
            columns.append(Column("" if "(" in d[0] else d[0], parse_type(kind), values))
        out += b"\x81" + struct.pack("<H", len(columns))
        for c in columns:
            out += struct.pack("<IH", 0, 0x0009) + c.info() + b_varchar(c.name[:128])
        for row in rows:
            out += b"\xd1" + b"".join(c.value(v) for c, v in zip(columns, row))
        return 0x10, 0xC1, len(rows)

    def declared_types(self, sql, count):
        """The declared type of each result column, read through a temporary view."""
        if sql not in self.declared:
            body = " ".join("NULL" if t.kind == "var" else t.text for t in tokenize(sql))
            try:
                self.db.execute("CREATE TEMP VIEW standin_columns AS " + body)
                types = [r[2] or None for r in self.db.execute("PRAGMA temp.table_info(standin_columns)")]
                self.db.execute("DROP VIEW temp.standin_columns")
            except sqlite3.Error:
                types = []
            self.declared[sql] = types + [None] * (count - len(types))
        return self.declared[sql]


# ---------------------------------------------------------------- TDS

class Handler(socketserver.BaseRequestHandler):
    packet_size = 4096

    def recv_exact(self, n):
        data = bytearray()
        while len(data) < n:
            chunk = self.request.recv(n - len(data))
            if not chunk:
                raise EOFError
            data += chunk
        return data

    def read_message(self):
        payload, kind = bytearray(), None
        while True:
            header = self.recv_exact(8)
            kind, status, length = header[0], header[1], struct.unpack(">H", header[2:4])[0]
            payload += self.recv_exact(length - 8)
            if status & 0x01:
                return kind, bytes(payload)

    def send(self, kind, data):
        room = self.packet_size - 8
        chunks = [data[i:i + room] for i in range(0, len(data), room)] or [b""]
        for n, chunk in enumerate(chunks):
            last = n == len(chunks) - 1
            header = struct.pack(">BBHHBB", kind, 1 if last else 0, len(chunk) + 8, 0, (n + 1) % 256, 0)
            self.request.sendall(header + chunk)

    def handle(self):
        self.session = Session(self.server.db_path)
        try:
            while True:
                kind, payload = self.read_message()
                if kind == 0x12:
                    self.send(0x04, prelogin_response())
                elif kind == 0x10:
                    self.send(0x04, self.login(payload))
                elif kind == 0x01:
                    self.send(0x04, self.batch(payload))
                elif kind == 0x03:
                    self.send(0x04, self.rpc(payload))
                elif kind == 0x0E:
                    self.send(0x04, self.transaction(payload))
        except (EOFError, ConnectionError):
            pass
        except Exception as e:  # a form this stand-in does not know: say so and end the session
            print("stand-in error: %r" % e, file=sys.stderr)
            self.send(0x04, SqlError(50000, "stand-in: %s" % e).token() + done(0xFD, 0x02, 0, 0))
        finally:
            self.session.db.close()

    def login(self, p):
        self.packet_size = struct.unpack_from("<I", p, 8)[0] or 4096
        off, cch = struct.unpack_from("<HH", p, 68)
        database = p[off:off + 2 * cch].decode("utf-16-le") or "master"
        out = envchange(1, b_varchar(database), b_varchar("master"))
        out += envchange(7, b"\x05" + COLLATION, b"\x00")
        out += envchange(2, b_varchar("us_english"), b_varchar(""))
        ack = b"\x01" + bytes([0x74, 0x00, 0x00, 0x04]) + b_varchar("Microsoft SQL Server") + bytes([11, 0, 0x1B, 0x59])
        out += b"\xad" + struct.pack("<H", len(ack)) + ack
        size = str(self.packet_size)
        out += envchange(4, b_varchar(size), b_varchar(size))
        if p[27] & 0x10:
            out += b"\xae\xff"  # FEATUREEXTACK: no feature taken
        return out + done(0xFD, 0, 0, 0)

    @staticmethod
    def skip_headers(p):
        return struct.unpack_from("<I", p, 0)[0]

    def batch(self, p):
        sql = p[self.skip_headers(p):].decode("utf-16-le")
        if VERBOSE:
            print("batch:", file=sys.stderr)
        try:
            out, last = self.session.run_batch(sql, {}, False)
            return bytes(out) + done(0xFD, last[0], last[1], last[2])
        except SqlError as e:
            return e.token() + done(0xFD, 0x02, 0, 0)

    def rpc(self, p):
        pos = self.skip_headers(p)
        n = struct.unpack_from("<H", p, pos)[0]
        pos += 2
        if n == 0xFFFF:
            proc_id = struct.unpack_from("<H", p, pos)[0]
            name = {10: "sp_executesql"}.get(proc_id, "proc#%d" % proc_id)
            pos += 2
        else:
            name = p[pos:pos + 2 * n].decode("utf-16-le")
            pos += 2 * n
        pos += 2  # option flags
        params = []
        try:
            while pos < len(p) and p[pos] not in (0x80, 0xFF):
                n = p[pos]
                pname = p[pos + 1:pos + 1 + 2 * n].decode("utf-16-le")
                pos += 1 + 2 * n + 1
                value, pos = read_parameter(p, pos)
                params.append((pname, value))
            if name.lower() == "sp_executesql":
                if VERBOSE:
                    print("rpc:", params[2:], file=sys.stderr)
                values = {k.lstrip("@").lower(): v for k, v in params[2:]}
                out, last = self.session.run_batch(params[0][1], values, True)
                out += done(0xFF, last[0], last[1], last[2])
            else:
                if VERBOSE:
                    print("procedure:", name, params, file=sys.stderr)
                out = bytearray()
            return bytes(out) + b"\x79" + struct.pack("<i", 0) + done(0xFE, 0, 0xE0, 0)
        except SqlError as e:
            return e.token() + done(0xFE, 0x02, 0xE0, 0)

    def transaction(self, p):
        pos = self.skip_headers(p)
        request = struct.unpack_from("<H", p, pos)[0]  # 5 begin, 7 commit, 8 rollback
        try:
            out = self.session.begin() if request == 5 else self.session.end(request == 7)
            return out + done(0xFD, 0, 0, 0)
        except sqlite3.Error as e:
            return sqlite_error(e).token() + done(0xFD, 0x02, 0, 0)


def prelogin_response():
    options = [(0x00, bytes([11, 0, 0x1B, 0x59, 0, 0])), (0x01, b"\x02"), (0x02, b"\x00"), (0x03, b""), (0x04, b"\x00")]
    head_len = 5 * len(options) + 1
    head, body = bytearray(), bytearray()
    for token, data in options:
        head += struct.pack(">BHH", token, head_len + len(body), len(data))
        body += data
    return bytes(head) + b"\xff" + bytes(body)


class Server(socketserver.ThreadingTCPServer):
    daemon_threads = True
    allow_reuse_address = True


def prepare(db_path, load):
    db = sqlite3.connect(db_path)
    db.execute("PRAGMA journal_mode = WAL")
    if not db.execute("SELECT 1 FROM sqlite_master WHERE type = 'table'").fetchone():
        with open(os.path.join(HERE, "main.sql"), encoding="utf-8") as f:
            db.executescript(f.read())
    db.close()
    if load:
        session = Session(db_path)
        with open(load, encoding="utf-8") as f:
            session.run_batch(f.read(), {}, False)
        session.db.close()


def main():
    global VERBOSE
    ap = argparse.ArgumentParser(description="SQL Server stand-in for the Unison main database")
    ap.add_argument("--port", type=int, default=14330)
    ap.add_argument("--db", default="main.sqlite")
    ap.add_argument("--load", help="a file of INSERT statements run once at start")
    ap.add_argument("--verbose", action="store_true", help="print each statement on stderr")
    args = ap.parse_args()
    VERBOSE = args.verbose
    try:
        prepare(args.db, args.load)
    except SqlError as e:
        sys.exit("%s: %s" % (args.load, e.message))
    server = Server(("127.0.0.1", args.port), Handler)
    server.db_path = args.db
    print("listening on 127.0.0.1:%d" % server.server_address[1], flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()

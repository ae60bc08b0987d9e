#!/usr/bin/env python3
"""Stand-in for the Unison platform's main database server (SQL Server), for this machine only.

SQL Server is the platform's host database and is not rebuilt here. This script answers the
TDS that Mono's System.Data.SqlClient sends (PRELOGIN without encryption, LOGIN7, SQL batches,
RPC requests, transaction-manager requests, attention) and keeps the rows in SQLite. The tables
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
import decimal
import os
import re
import socket
import socketserver
import sqlite3
import struct
import sys
import threading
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
|(?P<num>0[xX][0-9A-Fa-f]*|\d+\.?\d*(?:[eE][-+]?\d+)?|\.\d+)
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


STATEMENT_STARTS = {"SELECT", "INSERT", "UPDATE", "DELETE", "SET", "DECLARE", "EXEC", "EXECUTE",
                    "BEGIN", "COMMIT", "ROLLBACK", "IF", "PRINT"}


def split_statements(toks):
    """Splits a batch where T-SQL starts a new statement (a semicolon is optional there)."""
    stmts, cur, depth, values_seen = [], [], 0, False
    for i, t in enumerate(toks):
        if t.text == "(":
            depth += 1
        elif t.text == ")":
            depth -= 1
        if depth == 0 and t.text == ";":
            if cur:
                stmts.append(cur)
            cur, values_seen = [], False
            continue
        if depth == 0 and cur and t.up in STATEMENT_STARTS:
            first, prev = cur[0].up, cur[-1]
            joined = (t.up == "SELECT" and (prev.up in ("UNION", "ALL", "EXCEPT", "INTERSECT")
                                            or (first == "INSERT" and not values_seen)))
            joined |= t.up == "SET" and first == "UPDATE"
            if not joined:
                stmts.append(cur)
                cur, values_seen = [], False
        if depth == 0 and t.up == "VALUES":
            values_seen = True
        cur.append(t)
    if cur:
        stmts.append(cur)
    return stmts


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


def type_text(toks):
    return " ".join(t.text for t in toks).replace(" ( ", "(").replace(" )", ")").replace(" , ", ",")


def rewrite(toks):
    """Rewrites one statement's T-SQL forms into SQLite's."""
    out = []
    i = 0
    limits = []  # (depth at which the select's scope ends, limit tokens)
    depth = 0
    while i < len(toks):
        t = toks[i]
        nxt = toks[i + 1] if i + 1 < len(toks) else None
        # [dbo].[Table]: SQLite has no schemas here
        if t.name and t.name.lower() == "dbo" and nxt is not None and nxt.text == "." and \
                not (out and out[-1].text == "."):
            i += 2
            continue
        if t.kind == "gvar" and t.text.upper() == "@@ROWCOUNT":
            out += [Tok("id", "changes"), Tok("op", "("), Tok("op", ")")]
            i += 1
            continue
        if t.up == "SCOPE_IDENTITY":
            out.append(Tok("id", "last_insert_rowid"))
            i += 1
            continue
        if t.up == "INSERT" and nxt is not None and nxt.up != "INTO":
            out += [t, Tok("id", "INTO")]
            i += 1
            continue
        if t.up == "DELETE" and nxt is not None and nxt.up != "FROM":
            out += [t, Tok("id", "FROM")]
            i += 1
            continue
        if t.up == "CAST" and nxt is not None and nxt.text == "(":
            # CAST(x AS datetime) in SQLite would take the numeric prefix of the text
            end = matching_paren(toks, i + 1)
            as_at = max(j for j in range(i + 2, end) if toks[j].up == "AS")
            sqlite_type = SQLITE_CAST.get(toks[as_at + 1].text.lower(), None)
            inner = rewrite(toks[i + 2:as_at])
            out += [t, Tok("op", "(")] + inner + [Tok("id", "AS")]
            out += [Tok("id", sqlite_type)] if sqlite_type else toks[as_at + 1:end]
            out.append(Tok("op", ")"))
            i = end + 1
            continue
        if t.up == "TOP" and out and out[-1].up in ("SELECT", "DISTINCT"):
            if nxt.text == "(":
                end = matching_paren(toks, i + 1)
                limit = rewrite(toks[i + 2:end])
            else:
                end, limit = i + 1, [nxt]
            limits.append((depth, limit))
            i = end + 1
            continue
        if t.text == "(":
            depth += 1
        elif t.text == ")":
            while limits and limits[-1][0] == depth:
                out += [Tok("id", "LIMIT")] + limits.pop()[1]
            depth -= 1
        out.append(t)
        i += 1
    while limits:
        out += [Tok("id", "LIMIT")] + limits.pop()[1]
    return out


# CAST targets whose SQLite affinity would change the stored text or blob
SQLITE_CAST = {"datetime": "TEXT", "datetime2": "TEXT", "date": "TEXT", "time": "TEXT",
               "smalldatetime": "TEXT", "uniqueidentifier": "TEXT", "varbinary": "BLOB",
               "binary": "BLOB", "timestamp": "BLOB", "rowversion": "BLOB"}


def expr_type(toks):
    """The SQL Server type of a select item's expression, where the expression itself says it."""
    if not toks:
        return None
    t = toks[0]
    if t.up == "CAST" and len(toks) > 1 and toks[1].text == "(":
        end = matching_paren(toks, 1)
        as_at = max(j for j in range(2, end) if toks[j].up == "AS")
        return type_text(toks[as_at + 1:end])
    if t.up == "CASE":
        for j, u in enumerate(toks):
            if u.up == "THEN":
                k = j + 1
                while k < len(toks) and toks[k].up not in ("WHEN", "ELSE", "END"):
                    k += 1
                return expr_type(toks[j + 1:k])
    if len(toks) == 1 and t.kind == "str":
        return "nvarchar"
    return None


def select_items(toks, start):
    """Select list items (expression tokens, alias) of the SELECT at toks[start]."""
    items, cur, depth = [], [], 0
    i = start + 1
    while i < len(toks) and toks[i].up in ("DISTINCT", "ALL", "TOP"):
        if toks[i].up == "TOP":
            i = (matching_paren(toks, i + 1) if toks[i + 1].text == "(" else i + 1)
        i += 1
    while i < len(toks):
        t = toks[i]
        if t.text == "(":
            depth += 1
        elif t.text == ")":
            depth -= 1
            if depth < 0:
                break
        if depth == 0 and (t.text in (",", ";") or t.up in ("FROM", "WHERE", "UNION", "ORDER", "GROUP",
                                                            "INTO", "EXCEPT", "INTERSECT")):
            items.append(cur)
            cur = []
            if t.text != ",":
                break
        else:
            cur.append(t)
        i += 1
    if cur:
        items.append(cur)
    result = []
    for item in items:
        alias = None
        if len(item) >= 2 and item[-2].up == "AS":
            alias, item = item[-1].name, item[:-2]
        elif item and item[-1].name:
            alias = item[-1].name
        result.append((item, alias))
    return result


def column_hints(toks):
    """Types for the outer select list by position, and for every aliased cast by alias."""
    by_alias, outer = {}, None
    for i, t in enumerate(toks):
        if t.up != "SELECT":
            continue
        items = select_items(toks, i)
        if outer is None:
            starred = any(u.text == "*" for item, _ in items for u in item)
            outer = [] if starred else [expr_type(item) for item, _ in items]
        for item, alias in items:
            kind = expr_type(item)
            if alias and kind:
                by_alias[alias.lower()] = kind
    return outer or [], by_alias


# ---------------------------------------------------------------- SQL Server types on the wire

COLLATION = b"\x09\x04\xd0\x00\x34"  # SQL_Latin1_General_CP1_CI_AS
DAY0_1900 = datetime.date(1900, 1, 1)
DATE_RE = re.compile(r"(\d{4})-(\d{2})-(\d{2})(?:[ T](\d{2}):(\d{2})(?::(\d{2})(?:\.(\d+))?)?)?")


def parse_type(text):
    m = re.match(r'\s*"?(\w+)\s*(?:\(\s*(\w+)\s*(?:,\s*(\d+)\s*)?\))?', text or "")
    if not m:
        return None
    base = m.group(1).lower()
    size = m.group(2)
    size = None if size is None or size.lower() == "max" else int(size)
    scale = int(m.group(3)) if m.group(3) else None
    return base, size, scale


def value_type(v):
    if isinstance(v, int):
        return ("int", None, None) if -2 ** 31 <= v < 2 ** 31 else ("bigint", None, None)
    if isinstance(v, float):
        return "float", None, None
    if isinstance(v, bytes):
        return "varbinary", None, None
    return "nvarchar", None, None


INT_SIZES = {"tinyint": 1, "smallint": 2, "int": 4, "integer": 4, "bigint": 8}
STRING_TYPES = {"nvarchar", "nchar", "ntext", "xml", "sysname", "varchar", "char", "text"}
BINARY_TYPES = {"varbinary", "binary", "image", "timestamp", "rowversion"}


def to_datetime(v):
    if isinstance(v, (datetime.datetime, datetime.date)):
        return v
    m = DATE_RE.match(str(v))
    if not m:
        raise SqlError(241, "Conversion failed when converting date and/or time from character string.")
    y, mo, d, h, mi, s, frac = m.groups()
    micro = int((frac or "0")[:6].ljust(6, "0"))
    return datetime.datetime(int(y), int(mo), int(d), int(h or 0), int(mi or 0), int(s or 0), micro)


def plp(data):
    if data is None:
        return b"\xff" * 8
    out = struct.pack("<Q", len(data))
    if data:
        out += struct.pack("<I", len(data)) + data
    return out + b"\x00\x00\x00\x00"


class Column:
    """One result column: its SQL Server type, how it is described and how its values go out."""

    def __init__(self, name, sqltype, values):
        self.name = name
        base, size, scale = sqltype
        self.base = base
        if base in INT_SIZES:
            self.kind, self.size = "int", INT_SIZES[base]
        elif base == "bit":
            self.kind = "bit"
        elif base in ("float", "real"):
            self.kind, self.size = "float", 4 if base == "real" else 8
        elif base in ("decimal", "numeric", "money", "smallmoney"):
            self.kind = "decimal"
            self.precision = size or (19 if "money" in base else 18)
            self.scale = scale if scale is not None else (4 if "money" in base else 0)
        elif base in ("datetime", "smalldatetime", "datetime2", "date", "time"):
            self.kind = base if base in ("date", "time", "datetime2") else "datetime"
        elif base == "uniqueidentifier":
            self.kind = "guid"
        elif base in BINARY_TYPES:
            self.kind = "binary"
            self.fixed = size if base == "binary" else 8 if base in ("timestamp", "rowversion") else None
            self.max = self.fixed is None and any(v is not None and len(v) > 8000 for v in values)
        else:
            self.kind = "varchar" if base in ("varchar", "char", "text") else "nvarchar"
            limit = 8000 if self.kind == "varchar" else 4000
            self.max = any(v is not None and len(str(v)) > limit for v in values)

    def info(self):
        k = self.kind
        if k == "int":
            return b"\x26" + bytes([self.size])
        if k == "bit":
            return b"\x68\x01"
        if k == "float":
            return b"\x6d" + bytes([self.size])
        if k == "decimal":
            return b"\x6a" + bytes([self.dec_len(), self.precision, self.scale])
        if k == "datetime":
            return b"\x6f\x08"
        if k == "datetime2":
            return b"\x2a\x07"
        if k == "date":
            return b"\x28"
        if k == "time":
            return b"\x29\x07"
        if k == "guid":
            return b"\x24\x10"
        if k == "binary":
            if self.fixed:
                return b"\xad" + struct.pack("<H", self.fixed)
            return b"\xa5" + struct.pack("<H", 0xFFFF if self.max else 8000)
        code = b"\xa7" if k == "varchar" else b"\xe7"
        return code + struct.pack("<H", 0xFFFF if self.max else 8000) + COLLATION

    def dec_len(self):
        p = self.precision
        return 5 if p <= 9 else 9 if p <= 19 else 13 if p <= 28 else 17

    def value(self, v):
        k = self.kind
        if k in ("binary", "varchar", "nvarchar"):
            if v is None:
                return plp(None) if getattr(self, "max", False) else b"\xff\xff"
            if k == "binary":
                data = v if isinstance(v, bytes) else str(v).encode()
                if self.fixed:
                    data = data[:self.fixed].ljust(self.fixed, b"\0")
            else:
                data = str(v).encode("cp1252", "replace") if k == "varchar" else str(v).encode("utf-16-le")
            return plp(data) if getattr(self, "max", False) else struct.pack("<H", len(data)) + data
        if v is None:
            return b"\x00"
        if k == "int":
            fmt = {1: "<B", 2: "<h", 4: "<i", 8: "<q"}[self.size]
            return bytes([self.size]) + struct.pack(fmt, int(v))
        if k == "bit":
            return b"\x01" + (b"\x01" if int(v) else b"\x00")
        if k == "float":
            return bytes([self.size]) + struct.pack("<f" if self.size == 4 else "<d", float(v))
        if k == "decimal":
            n = int((decimal.Decimal(str(v)) * (10 ** self.scale)).to_integral_value())
            size = self.dec_len()
            return bytes([size, 1 if n >= 0 else 0]) + abs(n).to_bytes(size - 1, "little")
        if k == "guid":
            return b"\x10" + uuid.UUID(str(v)).bytes_le
        dt = to_datetime(v)
        if not isinstance(dt, datetime.datetime):
            dt = datetime.datetime(dt.year, dt.month, dt.day)
        if k == "datetime":
            days = (dt.date() - DAY0_1900).days
            ticks = round((dt.hour * 3600 + dt.minute * 60 + dt.second + dt.microsecond / 1e6) * 300)
            return b"\x08" + struct.pack("<iI", days, ticks)
        days = (dt.date() - datetime.date(1, 1, 1)).days.to_bytes(3, "little")
        units = ((dt.hour * 3600 + dt.minute * 60 + dt.second) * 10 ** 7 + dt.microsecond * 10).to_bytes(5, "little")
        if k == "date":
            return b"\x03" + days
        if k == "time":
            return b"\x05" + units
        return b"\x08" + units + days


def read_type_and_value(buf, pos):
    """Reads one RPC parameter's TYPE_INFO and value; returns (python value, new position)."""
    t = buf[pos]
    pos += 1
    fixed = {0x30: 1, 0x32: 1, 0x34: 2, 0x38: 4, 0x7F: 8, 0x3B: 4, 0x3E: 8, 0x3D: 8, 0x3A: 4, 0x3C: 8,
             0x7A: 4, 0x1F: 0}
    if t in fixed:
        n = fixed[t]
        return decode_fixed(t, buf[pos:pos + n]), pos + n
    if t in (0x26, 0x68, 0x6D, 0x6F, 0x6E, 0x24):
        pos += 1  # max length
        n = buf[pos]
        data = buf[pos + 1:pos + 1 + n]
        pos += 1 + n
        if n == 0:
            return None, pos
        if t == 0x26:
            return int.from_bytes(data, "little", signed=n > 1), pos
        if t == 0x68:
            return data[0] and 1 or 0, pos
        if t == 0x6D:
            return struct.unpack("<f" if n == 4 else "<d", data)[0], pos
        if t == 0x24:
            return str(uuid.UUID(bytes_le=bytes(data))), pos
        return decode_fixed({(0x6F, 8): 0x3D, (0x6F, 4): 0x3A, (0x6E, 8): 0x3C, (0x6E, 4): 0x7A}[(t, n)], data), pos
    if t in (0x6A, 0x6C):
        scale = buf[pos + 2]
        pos += 3
        n = buf[pos]
        data = buf[pos + 1:pos + 1 + n]
        pos += 1 + n
        if n == 0:
            return None, pos
        value = decimal.Decimal(int.from_bytes(data[1:], "little")).scaleb(-scale)
        value = value if data[0] else -value
        return (int(value) if scale == 0 else float(value)), pos
    if t in (0x28, 0x29, 0x2A, 0x2B):
        scale = 0
        if t != 0x28:
            scale = buf[pos]
            pos += 1
        n = buf[pos]
        data = bytes(buf[pos + 1:pos + 1 + n])
        pos += 1 + n
        if n == 0:
            return None, pos
        return decode_temporal(t, scale, data), pos
    if t in (0xA7, 0xAF, 0xE7, 0xEF, 0xA5, 0xAD):
        maxlen = struct.unpack_from("<H", buf, pos)[0]
        pos += 2
        if t in (0xA7, 0xAF, 0xE7, 0xEF):
            pos += 5
        if maxlen == 0xFFFF:
            data, pos = read_plp(buf, pos)
        else:
            n = struct.unpack_from("<H", buf, pos)[0]
            pos += 2
            data = None if n == 0xFFFF else bytes(buf[pos:pos + n])
            pos += 0 if data is None else n
        return decode_bytes(t, data), pos
    if t in (0x23, 0x63, 0x22):
        pos += 4 + (5 if t != 0x22 else 0)
        n = struct.unpack_from("<i", buf, pos)[0]
        pos += 4
        if n < 0:
            return None, pos
        data = bytes(buf[pos:pos + n])
        return decode_bytes({0x23: 0xA7, 0x63: 0xE7, 0x22: 0xA5}[t], data), pos + n
    if t == 0xF1:
        pos += 1
        data, pos = read_plp(buf, pos)
        return decode_bytes(0xE7, data), pos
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


def decode_bytes(t, data):
    if data is None:
        return None
    if t in (0xE7, 0xEF):
        return data.decode("utf-16-le")
    if t in (0xA7, 0xAF):
        return data.decode("cp1252")
    return data


def format_datetime(dt):
    return dt.strftime("%Y-%m-%d %H:%M:%S.") + "%03d" % (dt.microsecond // 1000)


def decode_fixed(t, data):
    if t == 0x1F:
        return None
    if t in (0x30, 0x34, 0x38, 0x7F):
        return int.from_bytes(data, "little", signed=t != 0x30)
    if t == 0x32:
        return 1 if data[0] else 0
    if t in (0x3B, 0x3E):
        return struct.unpack("<f" if t == 0x3B else "<d", data)[0]
    if t == 0x3D:
        days, ticks = struct.unpack("<iI", data)
        dt = datetime.datetime(1900, 1, 1) + datetime.timedelta(days=days, milliseconds=round(ticks * 10 / 3))
        return format_datetime(dt)
    if t == 0x3A:
        days, minutes = struct.unpack("<HH", data)
        return format_datetime(datetime.datetime(1900, 1, 1) + datetime.timedelta(days=days, minutes=minutes))
    if t == 0x3C:
        hi, lo = struct.unpack("<iI", data)
        return float(decimal.Decimal((hi << 32) | lo) / 10000)
    return struct.unpack("<i", data)[0] / 10000


def decode_temporal(t, scale, data):
    if t == 0x28:
        return (datetime.date(1, 1, 1) + datetime.timedelta(days=int.from_bytes(data, "little"))).isoformat()
    tlen = 3 if scale <= 2 else 4 if scale <= 4 else 5
    units = int.from_bytes(data[:tlen], "little")
    time = datetime.timedelta(microseconds=units * 10 ** 6 // 10 ** scale)
    if t == 0x29:
        return str((datetime.datetime.min + time).time())
    day = datetime.datetime(1, 1, 1) + datetime.timedelta(days=int.from_bytes(data[tlen:tlen + 3], "little"))
    text = format_datetime(day + time)
    if t == 0x2B:
        offset = struct.unpack("<h", data[tlen + 3:tlen + 5])[0]
        text += " %+03d:%02d" % (offset // 60, abs(offset) % 60)
    return text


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
    m = re.match(r"no such table: (.*)", text)
    if m:
        return SqlError(208, "Invalid object name '%s'." % m.group(1))
    m = re.match(r"no such column: (.*)", text)
    if m:
        return SqlError(207, "Invalid column name '%s'." % m.group(1).split(".")[-1])
    if text.startswith("UNIQUE constraint failed"):
        return SqlError(2627, "Violation of UNIQUE KEY constraint. " + text)
    if text.startswith("NOT NULL constraint failed"):
        column = text.split(".")[-1]
        return SqlError(515, "Cannot insert the value NULL into column '%s'; column does not allow nulls." % column)
    if "syntax error" in text:
        return SqlError(102, "Incorrect syntax: " + text)
    return SqlError(50000, text)


# ---------------------------------------------------------------- one client connection

CURCMD = {"SELECT": 0xC1, "INSERT": 0xC3, "DELETE": 0xC4, "UPDATE": 0xC5}


class Session:
    def __init__(self, db_path):
        self.db = sqlite3.connect(db_path, isolation_level=None, check_same_thread=False, timeout=30)
        self.db.execute("PRAGMA busy_timeout = 30000")
        self.db.create_function("serverproperty", 1, server_property)
        self.descriptor = 0
        self.types = {}

    # -- transactions
    def begin(self):
        if not self.db.in_transaction:
            self.db.execute("BEGIN")
        self.descriptor += 1
        return envchange(8, b"\x08" + struct.pack("<Q", self.descriptor), b"\x00")

    def end(self, commit):
        if self.db.in_transaction:
            self.db.execute("COMMIT" if commit else "ROLLBACK")
        return envchange(9 if commit else 10, b"\x00", b"\x08" + struct.pack("<Q", self.descriptor))

    # -- statements
    def run_batch(self, sql, params, in_proc):
        """Runs a T-SQL batch; returns the response tokens (without the final DONE) and the last
        statement's DONE fields."""
        out = bytearray()
        stmts = split_statements(tokenize(sql))
        last = (0, 0, 0)
        for n, stmt in enumerate(stmts):
            if out or n:
                out += done(0xFF if in_proc else 0xFD, last[0] | 0x01, last[1], last[2])
            last = self.run_statement(stmt, params, out, first=n == 0)
        return out, last

    def run_statement(self, stmt, params, out, first):
        word = stmt[0].up
        if VERBOSE:
            print("  " + " ".join(t.text for t in stmt), file=sys.stderr)
        if word in ("EXEC", "EXECUTE") or (first and stmt[0].name and word not in STATEMENT_STARTS
                                           and word not in ("WITH",)):
            return 0, 0xE0, 0  # a procedure of the platform's database: done, no rows
        if word == "SET":
            return 0, 0, 0
        if word == "BEGIN" and len(stmt) > 1 and stmt[1].up in ("TRAN", "TRANSACTION"):
            out += self.begin()
            return 0, 0, 0
        if word in ("COMMIT", "ROLLBACK"):
            out += self.end(word == "COMMIT")
            return 0, 0, 0
        sql = " ".join(t.text for t in rewrite(stmt))
        bound = {}
        for t in stmt:
            if t.kind == "var":
                key = t.text[1:]
                if key.lower() not in params:
                    raise SqlError(137, "Must declare the scalar variable \"%s\"." % t.text)
                bound[key] = params[key.lower()]
        try:
            cur = self.db.execute(sql, bound)
            if cur.description is None:
                return 0x10, CURCMD.get(word, 0xC1), max(cur.rowcount, 0)
            rows = cur.fetchall()
        except sqlite3.Error as e:
            raise sqlite_error(e)
        columns = self.describe(stmt, sql, cur.description, rows)
        out += b"\x81" + struct.pack("<H", len(columns))
        for c in columns:
            out += struct.pack("<IH", 0, 0x0009) + c.info() + b_varchar(c.name[:128])
        for row in rows:
            out += b"\xd1"
            for c, v in zip(columns, row):
                out += c.value(v)
        return 0x10, 0xC1, len(rows)

    def describe(self, stmt, sql, description, rows):
        key = sql
        if key not in self.types:
            outer, by_alias = column_hints(stmt)
            declared = self.declared_types(sql, len(description))
            self.types[key] = (outer, by_alias, declared)
        outer, by_alias, declared = self.types[key]
        columns = []
        for i, d in enumerate(description):
            name = d[0]
            values = [r[i] for r in rows]
            kind = (outer[i] if i < len(outer) else None) or declared[i] or by_alias.get(name.lower())
            if not kind:
                sample = next((v for v in values if v is not None), 0)
                kind = "%s" % value_type(sample)[0]
            if "(" in name and not name.startswith("["):
                name = ""  # SQL Server names an unaliased expression with nothing
            columns.append(Column(name, parse_type(kind), values))
        return columns

    def declared_types(self, sql, count):
        """The declared type of each result column, read through a temporary view."""
        toks = tokenize(sql)
        body = " ".join("NULL" if t.kind == "var" else t.text for t in toks)
        try:
            self.db.execute("DROP VIEW IF EXISTS temp.standin_columns")
            self.db.execute("CREATE TEMP VIEW standin_columns AS " + body)
            types = [r[2] for r in self.db.execute("PRAGMA temp.table_info(standin_columns)")]
            self.db.execute("DROP VIEW temp.standin_columns")
        except sqlite3.Error:
            types = []
        types += [""] * (count - len(types))
        return [t or None for t in types]


def server_property(name):
    return {"engineedition": 3, "edition": "Standard Edition", "productversion": "11.0.7001.0",
            "machinename": socket.gethostname(), "servername": socket.gethostname()}.get(str(name).lower())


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
                elif kind == 0x06:
                    self.send(0x04, done(0xFD, 0x20, 0, 0))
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
                value, pos = read_type_and_value(p, pos)
                params.append((pname, value))
            if name.lower() == "sp_executesql":
                if VERBOSE:
                    print("rpc:", params[2:], file=sys.stderr)
                values = {k.lstrip("@").lower(): v for k, v in params[2:]}
                out, last = self.session.run_batch(params[0][1], values, True)
                if out or last != (0, 0, 0):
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
        request = struct.unpack_from("<H", p, pos)[0]
        if VERBOSE:
            print("transaction request", request, file=sys.stderr)
        try:
            if request == 5:
                out = self.session.begin()
            elif request in (7, 8):
                out = self.session.end(request == 7)
            else:
                out = b""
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
    prepare(args.db, args.load)
    server = Server(("127.0.0.1", args.port), Handler)
    server.db_path = args.db
    print("listening on 127.0.0.1:%d" % server.server_address[1], flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()

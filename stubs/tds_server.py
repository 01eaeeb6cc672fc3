#!/usr/bin/env python3
"""Stand-in for SQL Server, for this machine where none can be had: speaks the TDS protocol
that System.Data.SqlClient speaks on 127.0.0.1 and runs each statement on an in-memory sqlite3.
No login check, no TLS. Usage: tds_server.py [PORT] FILE.sql ... [-- COMMAND ...]: runs the SQL
files, then serves; with a command, runs it while serving and exits with its status."""
import socket, sqlite3, struct, subprocess, sys, threading

COLLATION = bytes.fromhex('0904d00034')
db = sqlite3.connect(':memory:', check_same_thread=False)
lock = threading.Lock()


def b_varchar(text):
    return bytes([len(text)]) + text.encode('utf-16le')


def token(kind, body):
    return bytes([kind]) + struct.pack('<H', len(body)) + body


def done(status=0, count=0):
    return struct.pack('<BHHQ', 0xFD, status, 0, count)


LOGIN_REPLY = (token(0xAD, b'\x01\x74\x00\x00\x04' + b_varchar('tds_server') + b'\x01\x00\x00\x00')
               + token(0xE3, b'\x07\x05' + COLLATION + b'\x00') + done())


def receive(conn):
    """One whole message: its packet type and its joined payload, or None when the client left."""
    data = b''
    while True:
        header = conn.recv(8, socket.MSG_WAITALL)
        if len(header) < 8:
            return None, None
        length = struct.unpack('>H', header[2:4])[0]
        data += conn.recv(length - 8, socket.MSG_WAITALL)
        if header[1] & 0x01:
            return header[0], data


def send(conn, payload):
    chunks = [payload[i:i + 4088] for i in range(0, len(payload), 4088)] or [b'']
    for number, chunk in enumerate(chunks, 1):
        last = number == len(chunks)
        conn.sendall(struct.pack('>BBHHBB', 4, last, len(chunk) + 8, 0, number % 256, 0) + chunk)


def rpc_call(data):
    """sp_executesql: the statement, its declarations (ignored), then the named values."""
    pos = struct.unpack_from('<I', data)[0] + 6
    values = []
    while pos < len(data):
        size = data[pos] * 2
        name = data[pos + 1:pos + 1 + size].decode('utf-16le')
        kind = data[pos + 2 + size]
        pos += 3 + size
        if kind == 0x26:  # INTN
            size = data[pos + 1]
            value = int.from_bytes(data[pos + 2:pos + 2 + size], 'little', signed=True) if size else None
            pos += 2 + size
        elif kind == 0xE7:  # NVARCHAR
            size = struct.unpack_from('<H', data, pos + 7)[0]
            value = None if size == 0xFFFF else data[pos + 9:pos + 9 + size].decode('utf-16le')
            pos += 9 + (0 if size == 0xFFFF else size)
        else:
            raise ValueError('parameter type 0x%02X is not decoded by this stand-in' % kind)
        values.append((name, value))
    return values[0][1], {name[1:]: value for name, value in values[2:]}


def error(text):
    message = text.encode('utf-16le')
    return (token(0xAA, struct.pack('<iBBH', 50000, 1, 16, len(message) // 2) + message
                  + b'\x00\x00' + struct.pack('<i', 1)) + done(0x02))


def execute(sql, params):
    try:
        with lock:
            cursor = db.execute(sql, params)
            rows = cursor.fetchall()
    except sqlite3.Error as failure:
        return error(str(failure))
    if cursor.description is None:
        return done(0x10, max(cursor.rowcount, 0))
    sizes, reply = [], b'\x81' + struct.pack('<H', len(cursor.description))
    for i, column in enumerate(cursor.description):
        values = [row[i] for row in rows if row[i] is not None]
        if all(isinstance(value, int) for value in values):
            sizes.append(4 if all(-2**31 <= value < 2**31 for value in values) else 8)
            reply += struct.pack('<IHBB', 0, 1, 0x26, sizes[-1])
        else:
            sizes.append(0)
            reply += struct.pack('<IHBH', 0, 1, 0xE7, 8000) + COLLATION
        reply += b_varchar(column[0])
    for row in rows:
        reply += b'\xd1'
        for size, value in zip(sizes, row):
            if value is None:
                reply += b'\x00' if size else b'\xff\xff'
            elif size:
                reply += bytes([size]) + value.to_bytes(size, 'little', signed=True)
            else:
                text = str(value).encode('utf-16le')
                reply += struct.pack('<H', len(text)) + text
    return reply + done(0x10, len(rows))


def serve(conn):
    with conn:
        while True:
            kind, data = receive(conn)
            if kind is None:
                return
            if kind == 0x12:  # PRELOGIN: no options, so no encryption
                send(conn, b'\xff')
            elif kind == 0x10:  # LOGIN7
                send(conn, LOGIN_REPLY)
            elif kind == 0x01:  # SQL batch
                send(conn, execute(data[struct.unpack_from('<I', data)[0]:].decode('utf-16le'), {}))
            elif kind == 0x03:  # RPC
                try:
                    send(conn, execute(*rpc_call(data)))
                except ValueError as failure:
                    send(conn, error(str(failure)))


def main(args):
    command = args[args.index('--') + 1:] if '--' in args else None
    args = args[:args.index('--')] if command else args
    port = int(args.pop(0)) if args and args[0].isdigit() else 1433
    for path in args:
        with open(path, encoding='utf-8') as script:
            db.executescript(script.read())
    listener = socket.socket()
    listener.setsockopt(socket.SOL_SOCKET, socket.SO_REUSEADDR, 1)
    listener.bind(('127.0.0.1', port))
    listener.listen()
    if command:
        threading.Thread(target=accept, args=(listener,), daemon=True).start()
        sys.exit(subprocess.call(command))
    accept(listener)


def accept(listener):
    while True:
        threading.Thread(target=serve, args=(listener.accept()[0],), daemon=True).start()


if __name__ == '__main__':
    main(sys.argv[1:])

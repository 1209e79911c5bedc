"""Stand-in for Amazon S3 (path-style and virtual-host requests): PUT stores the object under
<data>/<bucket>/<key>, decoding the SDK's aws-chunked bodies; GET serves it back; DELETE removes it.
Usage: python3 s3.py PORT DATA_DIR"""
import hashlib
import os
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import unquote, urlparse


def decode_chunks(body):
    """aws-chunked: '<hex size>;chunk-signature=...\\r\\n<data>\\r\\n' ... until a chunk of size 0 (then trailers)."""
    out, pos = bytearray(), 0
    while True:
        end = body.index(b"\r\n", pos)
        size = int(body[pos:end].split(b";")[0], 16)
        if size == 0:
            return bytes(out)
        out += body[end + 2:end + 2 + size]
        pos = end + 2 + size + 2


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def target(self):
        path = unquote(urlparse(self.path).path).lstrip("/")
        host = self.headers.get("Host", "").split(":")[0]
        if host.count(".") >= 1 and not host.replace(".", "").isdigit():
            bucket, key = host.split(".")[0], path
        else:
            bucket, _, key = path.partition("/")
        return os.path.join(self.server.root, bucket, key)

    def answer(self, status, body=b"", headers=()):
        self.send_response(status)
        for name, value in headers:
            self.send_header(name, value)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def do_PUT(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        if "aws-chunked" in self.headers.get("Content-Encoding", "") or \
                self.headers.get("x-amz-content-sha256", "").startswith("STREAMING-"):
            body = decode_chunks(body)
        path = self.target()
        os.makedirs(os.path.dirname(path), exist_ok=True)
        with open(path + ".part", "wb") as f:
            f.write(body)
        os.replace(path + ".part", path)
        self.answer(200, headers=[("ETag", '"%s"' % hashlib.md5(body).hexdigest())])

    def do_GET(self):
        path = self.target()
        if not os.path.isfile(path):
            self.answer(404, b"<Error><Code>NoSuchKey</Code></Error>", [("Content-Type", "application/xml")])
            return
        with open(path, "rb") as f:
            body = f.read()
        self.answer(200, body, [("Content-Type", "application/octet-stream"), ("ETag", '"%s"' % hashlib.md5(body).hexdigest())])

    def do_DELETE(self):
        path = self.target()
        if os.path.isfile(path):
            os.remove(path)
        self.answer(204)


if __name__ == "__main__":
    server = ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler)
    server.root = sys.argv[2]
    server.serve_forever()

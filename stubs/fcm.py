"""Stand-in for Firebase Cloud Messaging: the OAuth token endpoint that the service-account key file names
(it checks the signed JWT assertion against the key file's key) and POST /v1/projects/<project>/messages:send,
which takes a message only with a token it issued, keeps it in <data>/fcm-messages.jsonl and answers its name.
Usage: python3 fcm.py PORT KEY_FILE DATA_DIR"""
import base64
import json
import os
import re
import secrets
import sys
import threading
import time
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs

from cryptography.hazmat.primitives import hashes, serialization
from cryptography.hazmat.primitives.asymmetric import padding


def b64(part):
    return base64.urlsafe_b64decode(part + "=" * (-len(part) % 4))


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def answer(self, status, obj):
        body = json.dumps(obj).encode()
        self.send_response(status)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        server = self.server
        if self.path == "/token":
            try:
                header, claims, signature = parse_qs(body.decode())["assertion"][0].split(".")
                server.public_key.verify(b64(signature), (header + "." + claims).encode(), padding.PKCS1v15(), hashes.SHA256())
                if json.loads(b64(claims))["iss"] != server.client_email:
                    raise ValueError("issuer")
            except Exception:
                self.answer(400, {"error": "invalid_grant"})
                return
            token = secrets.token_hex(16)
            server.tokens.add(token)
            self.answer(200, {"access_token": token, "expires_in": 3600, "token_type": "Bearer"})
            return
        match = re.fullmatch(r"/v1/projects/([^/]+)/messages:send", self.path)
        if not match:
            self.answer(404, {"error": {"code": 404}})
            return
        if self.headers.get("Authorization", "").replace("Bearer ", "") not in server.tokens:
            self.answer(401, {"error": {"code": 401, "status": "UNAUTHENTICATED"}})
            return
        message = json.loads(body).get("message") or {}
        if not message.get("token"):
            self.answer(400, {"error": {"code": 400, "status": "INVALID_ARGUMENT"}})
            return
        with server.lock:
            name = "projects/%s/messages/%d%06d" % (match.group(1), int(time.time()), len(server.sent))
            server.sent.append(name)
            with open(os.path.join(server.data, "fcm-messages.jsonl"), "a") as f:
                f.write(json.dumps({"name": name, "message": message}) + "\n")
        self.answer(200, {"name": name})


if __name__ == "__main__":
    server = ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler)
    key = json.load(open(sys.argv[2]))
    server.public_key = serialization.load_pem_private_key(key["private_key"].encode(), None).public_key()
    server.client_email = key["client_email"]
    server.data, server.tokens, server.sent, server.lock = sys.argv[3], set(), [], threading.Lock()
    server.serve_forever()

"""Stand-in for the SMTP server: 127.0.0.1:PORT with STARTTLS (certificate made by stubs/start.sh),
accepting the senders' credentials, keeping each message received in the Maildir <data>/mail.
Usage: /usr/bin/python3 smtp.py PORT CERT KEY DATA_DIR"""
import os
import ssl
import sys
import time

from aiosmtpd.controller import Controller
from aiosmtpd.handlers import Mailbox
from aiosmtpd.smtp import SMTP, AuthResult

port, cert, key, data = int(sys.argv[1]), sys.argv[2], sys.argv[3], sys.argv[4]
context = ssl.create_default_context(ssl.Purpose.CLIENT_AUTH)
context.load_cert_chain(cert, key)
context.set_ciphers("DEFAULT:@SECLEVEL=0")  # Mono's TLS offers only old signature algorithms
context.minimum_version = ssl.TLSVersion.TLSv1
SMTP.line_length_limit = 1 << 20  # Mono's SmtpClient sends an HTML body as one unfolded line
controller = Controller(Mailbox(os.path.join(data, "mail")), hostname="127.0.0.1", port=port, tls_context=context,
                        require_starttls=True, authenticator=lambda *args: AuthResult(success=True))
controller.start()
while True:
    time.sleep(3600)

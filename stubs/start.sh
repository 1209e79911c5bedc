#!/usr/bin/env bash
# Starts the stand-ins for S3, Firebase Cloud Messaging and SMTP in the background (again, if they run),
# making at the first start the FCM service-account key file and the SMTP certificate, which the machine then trusts.
set -euo pipefail
cd "$(dirname "$0")"
data=/var/lib/backend-stubs
mkdir -p "$data/s3" "$data/mail/new" "$data/mail/cur" "$data/mail/tmp"
if [ ! -f "$data/fcm-key.json" ]; then
  openssl genpkey -algorithm RSA -pkeyopt rsa_keygen_bits:2048 -out "$data/fcm-key.pem" 2>/dev/null
  python3 - "$data" <<'PY'
import json, sys
d = sys.argv[1]
json.dump({"type": "service_account", "project_id": "backend-stub", "private_key_id": "stub",
           "private_key": open(d + "/fcm-key.pem").read(), "client_email": "push@backend-stub.iam.gserviceaccount.com",
           "client_id": "1", "token_uri": "http://127.0.0.1:9099/token"}, open(d + "/fcm-key.json", "w"))
PY
fi
if [ ! -f "$data/smtp.crt" ]; then
  openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj /CN=localhost \
    -addext "subjectAltName=DNS:localhost,IP:127.0.0.1" -keyout "$data/smtp.key" -out "$data/smtp.crt" 2>/dev/null
  cp "$data/smtp.crt" /usr/local/share/ca-certificates/backend-stub-smtp.crt
  update-ca-certificates >/dev/null
fi
pkill -f "stubs/(s3|fcm|smtp).py" 2>/dev/null || true
sleep 0.5
setsid nohup /usr/bin/python3 "$PWD/s3.py" 9000 "$data/s3" > "$data/s3.log" 2>&1 &
setsid nohup /usr/bin/python3 "$PWD/fcm.py" 9099 "$data/fcm-key.json" "$data" > "$data/fcm.log" 2>&1 &
setsid nohup /usr/bin/python3 "$PWD/smtp.py" 587 "$data/smtp.crt" "$data/smtp.key" "$data" > "$data/smtp.log" 2>&1 &
for port in 9000 9099 587; do
  for _ in $(seq 50); do (echo > /dev/tcp/127.0.0.1/$port) 2>/dev/null && break; sleep 0.2; done
done
bash whatsapp.sh

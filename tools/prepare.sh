#!/usr/bin/env bash
# Installs what a clean Debian 12 machine lacks and builds the solution.
set -euo pipefail
cd "$(dirname "$0")/.."
need=()
for p in mono-complete libgdiplus xvfb mariadb-server python3-aiosmtpd python3-cryptography openssl ca-certificates; do
  dpkg -s "$p" >/dev/null 2>&1 || need+=("$p")
done
if ((${#need[@]})); then
  apt-get update -q
  DEBIAN_FRONTEND=noninteractive apt-get install -y -q "${need[@]}"
fi
dotnet build BackEnd.slnx -nologo -v q

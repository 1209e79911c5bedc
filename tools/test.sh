#!/usr/bin/env bash
# The test command: installs what is missing, builds and runs the tests.
set -euo pipefail
cd "$(dirname "$0")/.."
bash tools/prepare.sh
bash tools/db.sh
bash stubs/start.sh
export AWS_ENDPOINT_URL_S3=http://127.0.0.1:9000
LANG=en_GB.UTF-8 xvfb-run -a dotnet test BackEnd.slnx --no-build -nologo

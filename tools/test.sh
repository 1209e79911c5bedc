#!/usr/bin/env bash
# The test command: installs what is missing, builds and runs the tests.
set -euo pipefail
cd "$(dirname "$0")/.."
bash tools/prepare.sh
bash tools/db.sh
LANG=en_GB.UTF-8 xvfb-run -a dotnet test BackEnd.slnx --no-build -nologo

#!/usr/bin/env bash
# The start command: installs what is missing, builds, and serves TaskSvr.Task until stopped (Ctrl+C).
set -euo pipefail
cd "$(dirname "$0")/.."
bash tools/prepare.sh
bash tools/db.sh 0001
mkdir -p run
cd run
LANG=en_GB.UTF-8 exec xvfb-run -a mono ../src/bin/Debug/net48/TaskSvr.exe

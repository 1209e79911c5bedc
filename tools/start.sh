#!/usr/bin/env bash
# The start command: installs what is missing, builds, and serves TaskSvr.Task until stopped (Ctrl+C).
set -euo pipefail
cd "$(dirname "$0")/.."
bash tools/prepare.sh
bash tools/db.sh 0001
bash stubs/start.sh
# group 0001 keeps its images in the S3 stand-in
mariadb -uroot Gtask_0001 -e "INSERT INTO gms_noc (FrmName, ClmName, Value) SELECT 'S3', c, v FROM (SELECT 'AccessKey' c, 'stub-access' v UNION SELECT 'SecretKey', 'stub-secret' UNION SELECT 'BucketName', 'task-images') s WHERE NOT EXISTS (SELECT 1 FROM gms_noc WHERE FrmName='S3')"
export AWS_ENDPOINT_URL_S3=http://127.0.0.1:9000
mkdir -p run
cd run
LANG=en_GB.UTF-8 exec xvfb-run -a mono ../src/bin/Debug/net48/TaskSvr.exe

#!/usr/bin/env bash
# Starts the village API replacement and the app on the device stand-in, then reads shell commands
# from stdin (see README). Options: --keep (keep the device folder), --device DIR, --port N.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build stubs/DeviceShell -v q -nologo >&2
exec dotnet run --no-build --project stubs/DeviceShell -- "$@"

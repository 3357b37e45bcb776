#!/usr/bin/env bash
# Builds the whole solution and runs every test; installs first what the build needs and the
# machine lacks.
set -euo pipefail
cd "$(dirname "$0")/.."
bash tools/install-deps.sh
dotnet test IxmeTor.sln

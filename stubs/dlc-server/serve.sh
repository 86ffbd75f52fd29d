#!/bin/sh
# Stand-in for the DLC server: zips the sample presets beside this script into dlc.zip, one top
# folder a preset, and serves it on 127.0.0.1 (port 8000, or the first argument) with Python's
# http.server. Point the program at it with VSPAINT_DLC_URL=http://127.0.0.1:8000/dlc.zip
set -e
presets="$(cd "$(dirname "$0")/presets" && pwd)"
out="$(mktemp -d)"
python3 -c 'import shutil, sys; shutil.make_archive(sys.argv[1], "zip", sys.argv[2])' "$out/dlc" "$presets"
cd "$out"
exec python3 -m http.server "${1:-8000}" --bind 127.0.0.1

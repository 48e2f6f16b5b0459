#!/bin/bash
# Start: builds, lays the sample out in a new temporary folder and runs the patch update there
# under Mono as the installer would, then prints the patch log and the version file.
set -e
cd "$(dirname "$0")/.."
dotnet build example/example.csproj
dotnet build stubs/regasm/regasm.csproj
dir=$(mktemp -d)
bash example/layout.sh "$dir"
example=$PWD/example/bin/Debug/net48/example.exe
(cd "$dir/Library" && MONO_IOMAP=all windir="$dir/windir" ProgramFiles="$dir/ProgramFiles" TEMP="$dir/TEMP" mono "$example")
echo "== $dir/windir/Debug/DTM500PatchLog.txt"
cat "$dir/windir/Debug/DTM500PatchLog.txt"
echo "== $dir/ProgramFiles/InstallShield Installation Information/{21DE34A9-454A-4136-8255-9EC1016CB421}/DTMInfo.ini"
cat "$dir/ProgramFiles/InstallShield Installation Information/{21DE34A9-454A-4136-8255-9EC1016CB421}/DTMInfo.ini"

#!/bin/bash
# Lays the sample out in the folder given, as the installer would: %windir% (Debug, the GAC_MSIL
# folders, regasm), %ProgramFiles% (version file, patch), %TEMP%\Gacutil and the Library folder
# the update runs in (patch list, Drivers). Needs stubs/regasm built and Mono's gacutil.exe.
set -e
here=$(cd "$(dirname "$0")" && pwd)
dir=$1
cp -R "$here/sample/." "$dir/"
mkdir -p "$dir/windir/Debug" "$dir/windir/Microsoft.NET/Framework/v2.0.50727" "$dir/TEMP/Gacutil"
cp "$here/../stubs/regasm/bin/Debug/net48/regasm.exe" "$dir/windir/Microsoft.NET/Framework/v2.0.50727/"
cp /usr/lib/mono/4.5/gacutil.exe "$dir/TEMP/Gacutil/"

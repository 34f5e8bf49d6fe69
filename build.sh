#!/bin/bash
# Builds every project of Tools.slnx and the native stand-ins (into stubs/bin).
set -e
cd "$(dirname "$0")"
dotnet build Tools.slnx -nologo -v q -clp:ErrorsOnly
mkdir -p stubs/bin
gcc -shared -fPIC -O2 -o stubs/bin/libUser32.so stubs/User32/user32.c $(pkg-config --cflags mono-2)
gcc -shared -fPIC -O2 -o stubs/bin/libCDFPSK.so stubs/CDFPSK/cdfpsk.c -lcups

#!/bin/bash
# Builds everything, then runs the tests inside a loopback-only network namespace under Xvfb.
set -e
cd "$(dirname "$0")"
./build.sh
exec stubs/netns.sh 3 bash -c 'stubs/printer.sh LabelPrinter && export LD_LIBRARY_PATH=$PWD/stubs/bin MONO_IOMAP=all && xvfb-run -a -s "-screen 0 1600x1000x24" dotnet test tests/qiyeManager.Tests --no-build -nologo "$@"' test "$@"

#!/bin/bash
# Starts qiyeManager here: in a loopback-only network namespace, beside the device stand-in
# (stubs/DeviceStandIn/devices.txt), the registration-server stand-in and a CUPS queue for the
# label-printer stand-in. Uses the display in DISPLAY, or Xvfb where there is none.
# The program's files (.configrution, key.hex, model.xlp, log/, capturePic/, labels/) go to ./run/.
set -e
cd "$(dirname "$0")"
./build.sh
root=$PWD
out=001_DeviceTool/src/qiyeManager/bin/Debug/net48
mkdir -p run
exec stubs/netns.sh 2 bash -c "
    stubs/printer.sh LabelPrinter
    mono stubs/DeviceStandIn/bin/Debug/net48/DeviceStandIn.exe &
    mono stubs/RegistrationServer/bin/Debug/net48/RegistrationServer.exe &
    sleep 1
    cd run
    export LD_LIBRARY_PATH=$root/stubs/bin MONO_IOMAP=all
    if [ -n \"\$DISPLAY\" ]; then mono $root/$out/qiyeManager.exe; else xvfb-run -a mono $root/$out/qiyeManager.exe; fi
    kill %1 %2"

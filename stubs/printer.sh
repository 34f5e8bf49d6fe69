#!/bin/bash
# Starts CUPS (if it is not running) and registers the queue of the stand-in label printer.
# usage: stubs/printer.sh <printer name>
grep -q '^FileDevice Yes' /etc/cups/cups-files.conf || echo 'FileDevice Yes' >> /etc/cups/cups-files.conf
lpstat -r 2>/dev/null | grep -q "is running" || { mkdir -p /run/cups; cupsd; }
for i in $(seq 50); do lpstat -r 2>/dev/null | grep -q "is running" && break; sleep 0.1; done
lpadmin -p "$1" -v file:///dev/null -E

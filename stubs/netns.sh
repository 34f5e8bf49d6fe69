#!/bin/bash
# Runs a command in a network namespace of its own with loopback only (see README):
# the tool's local IP is 127.0.0.1/32, so its "broadcast" address is 127.0.0.1 itself, and each
# simulated device gets one more loopback address (127.0.0.2 ... 127.0.0.<N+1>).
# usage: stubs/netns.sh <number of device addresses> <command> [args...]
if [ "$1" != "--inside" ]; then
    exec unshare --net --uts "$0" --inside "$@"
fi
shift
count=$1
shift
set -e
hostname localhost
ip link set lo up
ip addr del 127.0.0.1/8 dev lo 2>/dev/null || true
ip addr add 127.0.0.1/32 dev lo 2>/dev/null || true
for i in $(seq 2 $((count + 1))); do
    ip addr add 127.0.0.$i/32 dev lo
done
set +e
exec "$@"

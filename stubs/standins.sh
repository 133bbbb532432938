# Starts the stand-ins the program needs, in the background, for the folder it runs from
# (sourced by stubs/start.sh and tests/run.sh): the bus tracker service on 127.0.0.1:$1, which
# the program reaches through http_proxy, and the LED sign, a socat pseudo-terminal at
# $2/ledsign that appends every byte it receives to $2/ledsign.bin. The program must run with
# LD_PRELOAD=$2/ledsign_ioctl.so so that Mono can open that pseudo-terminal as a serial port.
standins_dir=$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)
gcc -shared -fPIC -o "$2/ledsign_ioctl.so" "$standins_dir/ledsign_ioctl.c" -ldl
python3 "$standins_dir/bustracker.py" "$1" &
standins_pids=$!
socat -u pty,raw,echo=0,link="$2/ledsign" OPEN:"$2/ledsign.bin",creat,append &
standins_pids="$standins_pids $!"
trap 'kill $standins_pids 2>/dev/null' EXIT
export http_proxy=http://127.0.0.1:$1
for i in 1 2 3 4 5 6 7 8 9 10; do
    [ -e "$2/ledsign" ] && python3 -c "import socket; socket.create_connection(('127.0.0.1', $1))" 2>/dev/null && break
    sleep 0.5
done

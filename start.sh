#!/usr/bin/env bash
# Starts FenleVio against the exchange stand-in: builds if needed, serves the update server's data files and the
# exchange on 127.0.0.1:$PORT (default 5080) and its stream on 127.0.0.1:$STREAM_PORT (default PORT+100), points
# FenleVio.exe.config's ServerAddress and StreamAddress at them, and starts the program with Mono (under Xvfb when
# there is no screen). Arguments go to the program (user password appkey).
set -euo pipefail
cd "$(dirname "$0")"
PORT="${PORT:-5080}"
STREAM_PORT="${STREAM_PORT:-$((PORT + 100))}"
dotnet build FenleVio.sln -v:q -nologo
FILES="$(mktemp -d)"
cp 001_FenleVio/Content/Versions.xml 001_FenleVio/Content/xl.dat "$FILES/"
gzip -c 001_FenleVio/Content/Bulk.xml > "$FILES/Bulk.xml.gz"
gzip -c 001_FenleVio/Content/Icon.xml > "$FILES/Icon.xml.gz"
mono stubs/ExchangeServer/bin/Debug/net48/ExchangeServer.exe "$PORT" "$FILES" "$STREAM_PORT" &
SERVER=$!
trap 'kill $SERVER' EXIT
BIN=001_FenleVio/bin/Debug/net48
sed -i "s|key=\"ServerAddress\" value=\"[^\"]*\"|key=\"ServerAddress\" value=\"http://127.0.0.1:$PORT/\"|" "$BIN/FenleVio.exe.config"
sed -i "s|key=\"StreamAddress\" value=\"[^\"]*\"|key=\"StreamAddress\" value=\"tcp://127.0.0.1:$STREAM_PORT/\"|" "$BIN/FenleVio.exe.config"
export MONO_IOMAP=all
[ -e /dev/snd ] || export ALSA_CONFIG_PATH="/usr/share/alsa/alsa.conf:$PWD/stubs/alsa/null.conf"
if [ -z "${DISPLAY:-}" ]; then RUN=(xvfb-run -a -s "-screen 0 1600x1000x24"); else RUN=(); fi
"${RUN[@]}" mono "$BIN/FenleVio.exe" "$@"

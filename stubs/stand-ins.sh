#!/usr/bin/env bash
# Installs what the program needs on this machine and starts the local stand-ins it talks to:
# the BelraDex API / version file / sign-in stand-in (stubs/BelraDexApi), blob storage (azurite)
# and a CUPS PDF printer. Sourced by test.sh and start.sh.
STUBS="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
RUN="$STUBS/.run"
export MONO_IOMAP=all
export BELRADEX_SECRETS_KEY="${BELRADEX_SECRETS_KEY:-belradex-local-stand-in-key}"
export AZURE_AUTHORITY_HOST="https://127.0.0.1:5443/dstsv2"

install_deps() {
    local missing=""
    for pkg in mono-complete xvfb xauth libgdiplus cups printer-driver-cups-pdf xdg-utils; do
        dpkg -s "$pkg" >/dev/null 2>&1 || missing="$missing $pkg"
    done
    if [ -n "$missing" ]; then
        apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $missing >/dev/null
    fi
    [ -d "$STUBS/node_modules/azurite" ] || (cd "$STUBS" && npm ci --no-audit --no-fund >/dev/null)
}

# Writes appsettings.enc into folder $1 from the plain stubs/appsettings.json: a random IV, then
# the AES-256-CBC ciphertext, keyed by the SHA-256 of BELRADEX_SECRETS_KEY.
write_appsettings() {
    local key iv
    key=$(printf %s "$BELRADEX_SECRETS_KEY" | sha256sum | cut -c1-64)
    iv=$(openssl rand -hex 16)
    { printf "$(echo "$iv" | sed 's/../\\x&/g')"
      openssl enc -aes-256-cbc -K "$key" -iv "$iv" -in "$STUBS/appsettings.json"; } > "$1/appsettings.enc"
}

wait_port() {
    for _ in $(seq 120); do
        (echo > "/dev/tcp/127.0.0.1/$1") 2>/dev/null && return 0
        sleep 0.5
    done
    echo "stand-in on port $1 did not start" >&2
    return 1
}

start_stand_ins() {
    mkdir -p "$RUN/azurite"
    if [ ! -f "$RUN/cert.pem" ]; then
        openssl req -x509 -newkey rsa:2048 -nodes -sha256 -days 3650 -keyout "$RUN/key.pem" -out "$RUN/cert.pem" \
            -subj "/CN=belradex-stand-in" -addext "subjectAltName=DNS:localhost,DNS:127.0.0.1,IP:127.0.0.1" 2>/dev/null
    fi
    local trust="${XDG_CONFIG_HOME:-$HOME/.config}/.mono/new-certs/Trust"
    mkdir -p "$trust"
    cp "$RUN/cert.pem" "$trust/$(openssl x509 -hash -noout -in "$RUN/cert.pem").0"

    pgrep -x cupsd >/dev/null || cupsd
    for _ in $(seq 20); do lpstat -r 2>/dev/null | grep -q "is running" && break; sleep 0.5; done
    lpstat -d 2>/dev/null | grep -q "PDF" ||
        { lpadmin -p PDF -v cups-pdf:/ -m lsb/usr/cups-pdf/CUPS-PDF_opt.ppd -E && lpadmin -d PDF; }

    stop_stand_ins
    cp "$STUBS/version.json" "$RUN/version.json"
    (cd "$STUBS" && exec node_modules/.bin/azurite-blob --blobHost 127.0.0.1 --blobPort 10000 --location "$RUN/azurite" \
        --oauth basic --cert "$RUN/cert.pem" --key "$RUN/key.pem" --skipApiVersionCheck --disableTelemetry \
        > "$RUN/azurite.log" 2>&1) &
    echo $! > "$RUN/azurite.pid"
    dotnet build "$STUBS/BelraDexApi" -v q -nologo >/dev/null || return 1
    (cd "$STUBS/BelraDexApi" && exec dotnet bin/Debug/net10.0/BelraDexApi.dll \
        --urls "http://127.0.0.1:5080;https://127.0.0.1:5443" --VersionFile="$RUN/version.json" \
        --Kestrel:Certificates:Default:Path="$RUN/cert.pem" --Kestrel:Certificates:Default:KeyPath="$RUN/key.pem" \
        > "$RUN/api.log" 2>&1) &
    echo $! > "$RUN/api.pid"
    wait_port 10000 && wait_port 5080 && wait_port 5443
}

stop_stand_ins() {
    for f in "$RUN"/*.pid; do
        [ -f "$f" ] && kill "$(cat "$f")" 2>/dev/null
        rm -f "$f"
    done
    return 0
}

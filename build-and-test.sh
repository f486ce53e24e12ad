#!/bin/bash
# Installiert, was fehlt (Debian-Pakete), baut alle Projekte und fuehrt die Tests unter Mono aus.
set -e
cd "$(dirname "$0")"

PAKETE="mono-complete xvfb xauth libgdiplus cups printer-driver-cups-pdf"
FEHLT=""
for p in $PAKETE; do
    dpkg -s "$p" >/dev/null 2>&1 || FEHLT="$FEHLT $p"
done
if [ -n "$FEHLT" ]; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $FEHLT >/dev/null
fi

# Drucken unter Mono braucht eine Druckerwarteschlange (ohne "pdf"/"xps" im Namen, sonst gilt sie als Dokumentdrucker).
pgrep -x cupsd >/dev/null || cupsd
for i in $(seq 30); do LC_ALL=C lpstat -r | grep -q "is running" && break; sleep 1; done
lpstat -p Drucker >/dev/null 2>&1 || lpadmin -p Drucker -E -v cups-pdf:/ -P /usr/share/ppd/cups-pdf/CUPS-PDF_opt.ppd
lpoptions -d Drucker >/dev/null

dotnet build Dortetia.slnx -c Release -nologo -v q
RUNNER="$(ls -d "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net472)/xunit.console.exe"
export MONO_IOMAP=all
xvfb-run -a mono "$RUNNER" tests/Dortetia.Tests/bin/Release/net48/Dortetia.Tests.dll -noshadow -parallel none

#!/bin/sh
# Installs Debian's aapt and the Android framework resources that the app's build uses to make
# its Resource class, only when one of them is missing.
set -e
if command -v aapt >/dev/null 2>&1 && [ -f /usr/share/android-framework-res/framework-res.apk ]; then
    exit 0
fi
SUDO=""
if [ "$(id -u)" != "0" ]; then SUDO="sudo"; fi
$SUDO apt-get update
$SUDO apt-get install -y aapt android-framework-res

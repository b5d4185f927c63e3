#!/usr/bin/env bash
# Starts one of Flip Clock's programs under Mono, with the stand-in for Windows's user32.dll (libuser32.so, built
# here from user32.c when it is missing) and the HKCU\Control Panel\Desktop key that Windows always has.
# Usage: stubs/start.sh PROGRAM [ARGUMENTS...]
set -e
here=$(cd "$(dirname "$0")" && pwd)
[ -f "$here/libuser32.so" ] || gcc -shared -fPIC -o "$here/libuser32.so" "$here/user32.c" -lX11
export LD_LIBRARY_PATH="$here${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
mkdir -p "$HOME/.mono/registry/CurrentUser/control panel/desktop"
exec mono "$@"

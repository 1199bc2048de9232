#!/usr/bin/env bash
# Starts PCApp from its build folder, after doing what the installer would have done: the
# registry value RecDirPath (the recording folder) in Mono's registry, and the stand-ins on hand.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
rec=${PCAPP_REC_DIR:-$HOME/PCAppRecord}
reg=${MONO_REGISTRY_PATH:-/etc/mono/registry}/LocalMachine/software/valbeto/valbeto_jkw
mkdir -p "$rec" "$reg"
printf '<values>\n  <value name="RecDirPath" type="string">%s/</value>\n</values>\n' "$rec" > "$reg/values.xml"
export PATH="$here/stubs/bin:$PATH" MONO_IOMAP=all LANG=${LANG:-en_US.UTF-8}
cd "$here/PCApp/bin/Debug/net48"
exec mono PCApp.exe "$@"

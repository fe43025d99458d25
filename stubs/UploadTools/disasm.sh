#!/bin/sh
# Stand-in for the disassembler of an uploaded BACnet configuration (a host program, not rebuilt):
# called as `disasm.sh <file without .5bn> <project.bnt>`, it writes the configuration back as a
# project file; the stand-in's .5bn already holds one.
[ -f "$1.5bn" ] || { echo "disasm: $1.5bn not found" >&2; exit 1; }
cp "$1.5bn" "$2"

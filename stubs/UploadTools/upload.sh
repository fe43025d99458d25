#!/bin/sh
# Stand-in for the controller's upload tool (a host program, not rebuilt): called as
# `upload.sh <path>`, it "uploads" the controller's BACnet configuration as <path>.5bn. No
# controller is reached here: the configuration is the project file that GALRARO_CONTROLLER names.
[ -f "$GALRARO_CONTROLLER" ] || { echo "upload: no controller (set GALRARO_CONTROLLER to a .bnt)" >&2; exit 1; }
cp "$GALRARO_CONTROLLER" "$1.5bn"

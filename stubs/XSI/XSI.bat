#!/bin/sh
# Starts the XSI stand-in, as XSI.bat starts XSI on Windows.
exec "$(dirname "$0")/bin/Debug/net10.0/XSI"

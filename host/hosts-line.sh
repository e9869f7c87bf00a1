#!/usr/bin/env bash
# Adds the hosts line of shared/DESIGN.md (status.example and game-server.example on loopback) to /etc/hosts unless it is there.
set -euo pipefail
grep -qE '^127\.0\.0\.1\s.*\bstatus\.example\b.*\bgame-server\.example\b' /etc/hosts ||
    echo "127.0.0.1 status.example game-server.example" >> /etc/hosts

#!/bin/bash
# Starts the Active Directory stand-in: slapd on localhost:10389 holding users.ldif.
(exec 3<>/dev/tcp/localhost/10389) 2>/dev/null && exit 0
set -e
cd "$(dirname "$0")"
command -v slapd >/dev/null || { apt-get update; DEBIAN_FRONTEND=noninteractive apt-get install -y slapd; }
rm -rf /tmp/nordeno-ldap
mkdir /tmp/nordeno-ldap
slapadd -f slapd.conf -l users.ldif
slapd -f slapd.conf -h ldap://localhost:10389/

# The settings that point the app at the services stand-in on this machine: every HTTPS
# call goes through the stand-in's proxy on loopback, and the stand-in's own CA is trusted.
here="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
export SERVICES_PORT="${SERVICES_PORT:-18443}"
export HTTPS_PROXY="http://127.0.0.1:${SERVICES_PORT}"
export HTTP_PROXY="http://127.0.0.1:${SERVICES_PORT}"
# .NET reads the lower-case names first, so a machine that sets them would bypass the stand-in.
export https_proxy="$HTTPS_PROXY" http_proxy="$HTTP_PROXY"
export SSL_CERT_FILE="$here/Services/ca/ca.pem"

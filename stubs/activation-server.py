#!/usr/bin/env python3
# Stand-in for the activation (licence) server that the management program (005) asks through
# Common.ActivationProcess ("{url}Rest.aspx?request=maintenance", a form with username and
# password). A licence server cannot be had here: this one refuses every request, with the reply
# shape UserCredentials reads (root / child / element with valid="false"), so no credentials
# ever pass the licence check.
# Usage: activation-server.py [port]   (default 18080, the port of 005's App.config); it serves in
# the background and returns at once; when the port is already taken it does nothing.
import http.server, os, socket, sys

REFUSAL = b'<?xml version="1.0" encoding="utf-8"?><response><maintenance><credentials valid="false" /></maintenance></response>'


class Refuse(http.server.BaseHTTPRequestHandler):
    def answer(self):
        length = int(self.headers.get('Content-Length') or 0)
        self.rfile.read(length)
        self.send_response(200)
        self.send_header('Content-Type', 'text/xml')
        self.send_header('Content-Length', str(len(REFUSAL)))
        self.end_headers()
        self.wfile.write(REFUSAL)

    do_GET = do_POST = answer

    def log_message(self, format, *args):
        pass


port = int(sys.argv[1]) if len(sys.argv) > 1 else 18080
try:
    server = http.server.HTTPServer(('localhost', port), Refuse)
except OSError:
    sys.exit(0)
if os.fork() == 0:
    os.setsid()
    null = os.open(os.devnull, os.O_RDWR)
    for fd in (0, 1, 2):
        os.dup2(null, fd)
    server.serve_forever()

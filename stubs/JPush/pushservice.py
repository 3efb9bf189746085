#!/usr/bin/env python3
# Stand-in for the JPush push service: takes the pushes that the client stand-in (JPushClient.SendPush) posts.
"""Usage: pushservice.py [--port 8183] [--app-key KEY --secret SECRET] [--out FILE]

POST /v3/push with HTTP basic authentication (app key : master secret) and the JSON payload (platform, audience,
notification). A push from the app whose key and secret were given is appended to FILE (default received.jsonl beside
this script) as one JSON line and answered {"sendno", "msg_id"}; other credentials get 401, a payload without
platform, audience or notification 400, each with {"error": {"code", "message"}}.
"""
import argparse, base64, json, os
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

args = argparse.ArgumentParser()
args.add_argument('--port', type=int, default=8183)
args.add_argument('--app-key', default='quasalia')
args.add_argument('--secret', default='secret')
args.add_argument('--out', default=os.path.join(os.path.dirname(os.path.abspath(__file__)), 'received.jsonl'))
args = args.parse_args()


class PushService(BaseHTTPRequestHandler):
    def do_POST(self):
        payload = json.loads(self.rfile.read(int(self.headers['Content-Length'])) or b'{}')
        credentials = base64.b64encode(('%s:%s' % (args.app_key, args.secret)).encode()).decode()
        if self.path != '/v3/push' or self.headers.get('Authorization') != 'Basic ' + credentials:
            return self.answer(401, {'error': {'code': 1004, 'message': 'Authen failed'}})
        missing = [k for k in ('platform', 'audience', 'notification') if not payload.get(k)]
        if missing:
            return self.answer(400, {'error': {'code': 1003, 'message': 'missing ' + ', '.join(missing)}})
        with open(args.out, 'a', encoding='utf-8') as out:
            out.write(json.dumps(payload, ensure_ascii=False) + '\n')
            msg_id = out.tell()
        self.answer(200, {'sendno': '0', 'msg_id': str(msg_id)})

    def answer(self, status, body):
        body = json.dumps(body).encode()
        self.send_response(status)
        self.send_header('Content-Length', str(len(body)))
        self.end_headers()
        self.wfile.write(body)


ThreadingHTTPServer(('127.0.0.1', args.port), PushService).serve_forever()

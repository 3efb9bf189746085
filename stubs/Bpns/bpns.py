#!/usr/bin/env python3
# Stand-in for the Bpns push server that 009's Rpcs/Bpns posts to (partner/send).
"""Usage: bpns.py [--port 8185] [--api-key KEY] [--out FILE]

POST /partner/send with the header X-ApiKey and {"Id", "Devices", "Data"}: a message of the partner whose key was
given, to one or more devices, is appended to FILE (default received.jsonl beside this script) as one JSON line.
The answer is {"Code": 0, "Error": null}, or a code and the reason: 401 for another key, 400 for no devices.
"""
import argparse, json, os
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

args = argparse.ArgumentParser()
args.add_argument('--port', type=int, default=8185)
args.add_argument('--api-key', default='quasalia')
args.add_argument('--out', default=os.path.join(os.path.dirname(os.path.abspath(__file__)), 'received.jsonl'))
args = args.parse_args()


class Bpns(BaseHTTPRequestHandler):
    def do_POST(self):
        message = json.loads(self.rfile.read(int(self.headers['Content-Length'])))
        if self.path != '/partner/send':
            code, error = 404, 'no such end point: ' + self.path
        elif self.headers.get('X-ApiKey') != args.api_key:
            code, error = 401, 'ApiKey不正确'
        elif not message.get('Devices'):
            code, error = 400, '没有设备'
        else:
            code, error = 0, None
            with open(args.out, 'a', encoding='utf-8') as out:
                out.write(json.dumps(message, ensure_ascii=False) + '\n')
        body = json.dumps({'Code': code, 'Error': error}, ensure_ascii=False).encode()
        self.send_response(200)
        self.send_header('Content-Length', str(len(body)))
        self.end_headers()
        self.wfile.write(body)


ThreadingHTTPServer(('127.0.0.1', args.port), Bpns).serve_forever()

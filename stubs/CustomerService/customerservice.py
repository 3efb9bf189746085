#!/usr/bin/env python3
# Stand-in for the customer-service centre that 009's CustomerServiceProxyRpc forwards complaints and requests for help to.
"""Usage: customerservice.py [--port 8186] [--out FILE]

JSON-RPC at POST /Rest.aspx: /MainSystem/C3Service/Rpcs/CustomerServicesRpc/ComplainReceive and RecourseReceive, each
with one CustomerServiceInfo {CustomerServiceID, Name, Mobile, Job, Description}. A call naming a customer and its
service ID is appended to FILE (default received.jsonl beside this script) as one JSON line {"method", "info"} and
answered {"id", "result": null}; any other call gets {"id", "error": {"code", "message"}}.
"""
import argparse, json, os
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

METHODS = ['/MainSystem/C3Service/Rpcs/CustomerServicesRpc/' + m for m in ('ComplainReceive', 'RecourseReceive')]
args = argparse.ArgumentParser()
args.add_argument('--port', type=int, default=8186)
args.add_argument('--out', default=os.path.join(os.path.dirname(os.path.abspath(__file__)), 'received.jsonl'))
args = args.parse_args()


class CustomerService(BaseHTTPRequestHandler):
    def do_POST(self):
        call = json.loads(self.rfile.read(int(self.headers['Content-Length'])))
        info = (call.get('params') or [None])[0]
        if self.path != '/Rest.aspx' or call.get('method') not in METHODS:
            answer = {'id': call.get('id'), 'error': {'code': -32601, 'message': '没有方法' + str(call.get('method'))}}
        elif not isinstance(info, dict) or not info.get('Name') or not info.get('CustomerServiceID'):
            answer = {'id': call.get('id'), 'error': {'code': -32602, 'message': '缺少客户名称或客户服务号'}}
        else:
            answer = {'id': call.get('id'), 'result': None}
            with open(args.out, 'a', encoding='utf-8') as out:
                out.write(json.dumps({'method': call['method'], 'info': info}, ensure_ascii=False) + '\n')
        body = json.dumps(answer, ensure_ascii=False).encode()
        self.send_response(200)
        self.send_header('Content-Length', str(len(body)))
        self.end_headers()
        self.wfile.write(body)


ThreadingHTTPServer(('127.0.0.1', args.port), CustomerService).serve_forever()

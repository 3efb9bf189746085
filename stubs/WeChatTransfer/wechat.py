#!/usr/bin/env python3
# Stand-in for the WeChat transfer service that 005's WeChatClient calls (JSON-RPC, as another B3 site serves it).
"""Usage: wechat.py [--port 8184] [--user NAME ...] [--out FILE]

JSON-RPC at POST /Rest.aspx. A site's ticket request (/MainSystem/MainSystem/Rpcs/DeviceAuthenticationRpc/RequestAccess)
is taken, and GetTicket(requestID) grants it its ticket (one per request ID, any request approved); every other call
must carry it as the cookie EasyAuth. The users given with --user
have followed the service: ApproveMessageRpc/UserRegistered(username) says so, and ClientRpc/Send(username, content),
ClientRpc/SendFollowMessage(username, content, businessNo), ApproveMessageRpc/Insert(message) and InsertApproved(message)
to one of them are appended to FILE (default received.jsonl beside this script) as one JSON line {"method", "params"}.
Errors are answered {"id", "error": {"code", "message"}}.
"""
import argparse, json, os, uuid
from http.cookies import SimpleCookie
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

args = argparse.ArgumentParser()
args.add_argument('--port', type=int, default=8184)
args.add_argument('--user', action='append', default=[])
args.add_argument('--out', default=os.path.join(os.path.dirname(os.path.abspath(__file__)), 'received.jsonl'))
args = args.parse_args()
tickets = {}
SENDS = ('ClientRpc/Send', 'ClientRpc/SendFollowMessage', 'ApproveMessageRpc/Insert', 'ApproveMessageRpc/InsertApproved')


class RpcError(Exception):
    pass


def call(method, params, ticket):
    if method == '/MainSystem/MainSystem/Rpcs/DeviceAuthenticationRpc/RequestAccess':
        return None
    if method == '/MainSystem/MainSystem/Rpcs/DeviceAuthenticationRpc/GetTicket':
        return tickets.setdefault(params[0], uuid.uuid4().hex)
    if ticket not in tickets.values():
        raise RpcError(401, 'Unauthorized')
    name = method[len('/MainSystem/B3WeChat/Rpcs/'):] if method.startswith('/MainSystem/B3WeChat/Rpcs/') else method
    if name == '/MainSystem/MainSystem/Auth/Ping':
        return None
    if name == 'ApproveMessageRpc/UserRegistered':
        return params[0] in args.user
    if name not in SENDS:
        raise RpcError(-32601, '没有方法' + method)
    username = params[0]['Username'] if isinstance(params[0], dict) else params[0]
    if username not in args.user:
        raise RpcError(500, '用户名%s没有在微信信息中注册' % username)
    with open(args.out, 'a', encoding='utf-8') as out:
        out.write(json.dumps({'method': name, 'params': params}, ensure_ascii=False) + '\n')


class WeChatTransfer(BaseHTTPRequestHandler):
    def do_POST(self):
        request = json.loads(self.rfile.read(int(self.headers['Content-Length'])))
        cookie = SimpleCookie(self.headers.get('Cookie', '')).get('EasyAuth')
        try:
            answer = {'id': request.get('id'), 'result': call(request['method'], request.get('params') or [], cookie and cookie.value)}
        except RpcError as e:
            answer = {'id': request.get('id'), 'error': {'code': e.args[0], 'message': e.args[1]}}
        body = json.dumps(answer, ensure_ascii=False).encode()
        self.send_response(200)
        self.send_header('Content-Length', str(len(body)))
        self.end_headers()
        self.wfile.write(body)


ThreadingHTTPServer(('127.0.0.1', args.port), WeChatTransfer).serve_forever()

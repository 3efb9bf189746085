#!/usr/bin/env python3
# Stand-in for Aliyun's SMS service (its SendSms call, signed with the access key) that 005's AliyunSMSSender calls.
"""Usage: aliyunsms.py [--port 8187] [--access-key KEY --secret SECRET] [--out FILE]

GET /?Action=SendSms&PhoneNumbers=&SignName=&TemplateCode=&TemplateParam=&AccessKeyId=...&Signature=: the request is
signed as the service's API asks (HMAC-SHA1 of "GET&%2F&" and the sorted, percent-encoded parameters, with the
secret and "&"). A templated SMS of the key given, to valid numbers, is appended to FILE (default received.jsonl
beside this script) as one JSON line and answered {"Code": "OK", "BizId", ...}; otherwise the answer's Code and
Message say why.
"""
import argparse, base64, hashlib, hmac, json, os, re, urllib.parse, uuid
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

args = argparse.ArgumentParser()
args.add_argument('--port', type=int, default=8187)
args.add_argument('--access-key', default='quasalia')
args.add_argument('--secret', default='secret')
args.add_argument('--out', default=os.path.join(os.path.dirname(os.path.abspath(__file__)), 'received.jsonl'))
args = args.parse_args()


def encode(text):
    return urllib.parse.quote(text, safe='~')


def send_sms(query):
    params = dict(urllib.parse.parse_qsl(query, keep_blank_values=True))
    signature = params.pop('Signature', '')
    canonical = '&'.join(encode(k) + '=' + encode(v) for k, v in sorted(params.items()))
    digest = hmac.new((args.secret + '&').encode(), ('GET&%2F&' + encode(canonical)).encode(), hashlib.sha1).digest()
    if params.get('AccessKeyId') != args.access_key:
        return 'InvalidAccessKeyId.NotFound', 'Specified access key is not found.'
    if signature != base64.b64encode(digest).decode():
        return 'SignatureDoesNotMatch', 'Specified signature is not matched with our calculation.'
    if params.get('Action') != 'SendSms':
        return 'InvalidAction.NotFound', 'Specified api is not found: ' + params.get('Action', '')
    for name in ('PhoneNumbers', 'SignName', 'TemplateCode'):
        if not params.get(name):
            return 'Missing' + name, name + ' is mandatory for this action.'
    if not all(re.fullmatch(r'\d{11}', n) for n in params['PhoneNumbers'].split(',')):
        return 'isv.MOBILE_NUMBER_ILLEGAL', '非法手机号'
    try:
        template_param = json.loads(params.get('TemplateParam') or '{}')
    except ValueError:
        return 'isv.INVALID_JSON_PARAM', 'JSON参数不合法'
    with open(args.out, 'a', encoding='utf-8') as out:
        out.write(json.dumps({'PhoneNumbers': params['PhoneNumbers'], 'SignName': params['SignName'],
                              'TemplateCode': params['TemplateCode'], 'TemplateParam': template_param}, ensure_ascii=False) + '\n')
    return 'OK', 'OK'


class AliyunSms(BaseHTTPRequestHandler):
    def do_GET(self):
        code, message = send_sms(urllib.parse.urlsplit(self.path).query)
        answer = {'RequestId': str(uuid.uuid4()).upper(), 'Code': code, 'Message': message}
        if code == 'OK':
            answer['BizId'] = uuid.uuid4().hex
        body = json.dumps(answer, ensure_ascii=False).encode()
        self.send_response(200 if code == 'OK' or code.startswith('isv.') else 400)
        self.send_header('Content-Length', str(len(body)))
        self.end_headers()
        self.wfile.write(body)


ThreadingHTTPServer(('127.0.0.1', args.port), AliyunSms).serve_forever()

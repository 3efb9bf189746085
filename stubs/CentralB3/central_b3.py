#!/usr/bin/env python3
# Stand-in for the central B3 ERP that the plant server (015 B3ClientService) syncs with: one JSON-RPC Rest.aspx on
# 127.0.0.1 serving the methods that 015's timer tasks call (SyncInfoFromServer, SyncBillFromServer, UploadTest) and the
# device-ticket request of Tools/QUASALIAServiceTicketManage, with the shapes they parse. Its store is one JSON file
# (made from seed.json beside this file when missing), read at each call and written after each change: it hands out
# the master data it holds, takes uploaded weigh bills and slaughter orders and gives them B3 IDs, deletes and checks
# them, and issues tickets for the requests its admin approved (the store's "requests").
#   python3 stubs/CentralB3/central_b3.py [PORT] [--store FILE]      (PORT 8091, FILE central-b3.json)
# The plant server's B3ClientService_ServerHost.ServerUrl is then http://127.0.0.1:PORT/Rest.aspx.
import base64, datetime, hashlib, json, os, re, shutil, sys, threading, uuid
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

T = '/MainSystem/B3ButcherManage/Rpcs/TouchScreenRpcs/'
FOR_CLIENT = '/MainSystem/B3ButcherManageForClient/Rpcs/'
SALE = '/MainSystem/B3Sale/Rpcs/OffLineRpc/'
WEIGH = '/MainSystem/B3ButcherManage/Rpcs/WeighBillRpc/'
ORDER = '/MainSystem/B3ButcherManage/Rpcs/ButcherOrderRpc/'
LOCK = threading.Lock()


class RpcError(Exception):
    def __init__(self, message, code=-32000):
        Exception.__init__(self, message)
        self.code = code


def to_date(text):
    """A date as the plant sends it: /Date(ms)/ or /Date(ms+hhmm)/ (JSON-RPC, JavaScriptSerializer), or ISO (the store)."""
    if text is None:
        return None
    match = re.match(r'/Date\((-?\d+)([+-]\d{4})?\)/$', text)
    if match:
        return datetime.datetime.fromtimestamp(int(match.group(1)) / 1000.0)
    return datetime.datetime.fromisoformat(text)


def from_date(text):
    """A date of the store as the plant reads it: /Date(ms+hhmm)/, local time."""
    if text is None:
        return None
    local = to_date(text).astimezone()
    offset = local.strftime('%z')
    return '/Date(%d%s)/' % (int(local.timestamp() * 1000), offset)


def text(rows):
    """Replies that the tasks read as JSON text holding an array."""
    return json.dumps(rows, ensure_ascii=False)


def tuples(rows, *fields):
    return text([{'Item%d' % (i + 1): row.get(f) for i, f in enumerate(fields)} for row in rows])


def pick(rows, *fields):
    return [{f: row.get(f) for f in fields} for row in rows]


def next_id(store):
    store['nextId'] = store.get('nextId', 1000) + 1
    return store['nextId']


def password(plain):
    """The password check value of a B3 user (MD5 of the UTF-16 text), sent as base64 like every byte[] over JSON-RPC."""
    return base64.b64encode(hashlib.md5((plain or '').encode('utf-16-le')).digest()).decode()


def employee(store, id):
    return next((e for e in store['employees'] if e['ID'] == id), {})


def emp_info(store):
    rows = []
    for user in store['users']:
        if user.get('Employee_ID') is None:
            continue
        e = employee(store, user['Employee_ID'])
        rows.append({'User_ID': user['ID'], 'User_Name': user['Name'], 'Domain_ID': e.get('Domain_ID'),
                     'Employee_ID': e.get('ID'), 'Employee_Name': e.get('Name'), 'Department_ID': e.get('Department_ID'),
                     'Department_Name': e.get('Department_Name'), 'AccountingUnit_ID': e.get('AccountingUnit_ID'),
                     'AccountingUnit_Name': e.get('AccountingUnit_Name'), 'Role': user.get('Role')})
    return rows


def sale_out_stores(store, since):
    rows = [dict(r, LoadTime=from_date(r.get('LoadTime'))) for r in store['saleOutStores']
            if r.get('LoadTime') and to_date(r['LoadTime']) >= to_date(since)]
    return text(rows)


def merge(rows, sent, deleted):
    """Lines kept by the plant's ID: sent ones replace or join, the deleted IDs go."""
    kept = {row['ID']: row for row in rows or []}
    for row in sent or []:
        kept[row['ID']] = row
    for id in deleted or []:
        kept.pop(id, None)
    return list(kept.values())


def weigh_bill(store, user, payload):
    sent = json.loads(payload)
    bill = sent['Bill']
    if bill.get('B3ID') is None:
        saved = {'ID': next_id(store), 'Creator': user}
        store['weighBills'].append(saved)
    else:
        saved = find(store['weighBills'], bill['B3ID'])
    saved['Bill'] = dict(bill, WeighTime=bill.get('WeighTime') and to_date(bill['WeighTime']).isoformat())
    for lines in ('Details', 'FarmerDetails', 'SanctionDetails'):
        saved[lines] = merge(saved.get(lines), sent.get(lines), sent.get('D_' + lines))
    # The penalty of each sanction: its heads times the sanction's price per head.
    money = {}
    for line in saved['SanctionDetails']:
        price = find(store['sanctions'], line.get('Sanction_ID')).get('Price')
        if price is not None:
            money[line['Sanction_ID']] = money.get(line['Sanction_ID'], 0) + price * (line.get('Number') or 0)
    saved['SanctionMoney'] = sum(money.values())
    return text({'ID': saved['ID'], 'SectionDetails': [{'Item1': k, 'Item2': v} for k, v in money.items()]})


def order_bill(store, user, payload):
    sent = json.loads(payload)
    day = to_date(sent['Date']).date().isoformat() if sent.get('Date') else None
    bill = next((b for b in store['orderBills'] if b['Date'] == day and b['AccountingUnit_ID'] == sent.get('AccountingUnit_ID')), None)
    if bill is None:
        bill = {'ID': next_id(store), 'Date': day, 'AccountingUnit_ID': sent.get('AccountingUnit_ID'), 'Creator': user, 'Details': []}
        store['orderBills'].append(bill)
    deleted = set(sent.get('DeleteIDs') or [])
    bill['Details'] = [d for d in bill['Details'] if d['ID'] not in deleted]
    back = []
    for line in sent.get('Details') or []:
        saved = next((d for d in bill['Details'] if line.get('B3ID') is not None and d['ID'] == line['B3ID']), None)
        if saved is None:
            saved = {'ID': next_id(store)}
            bill['Details'].append(saved)
        saved.update({k: v for k, v in line.items() if k not in ('ID', 'B3ID')}, Plant_ID=line['ID'])
        back.append({'Item1': line['ID'], 'Item2': saved['ID'], 'Item3': bill['ID']})
    return text(back)


def hot_fade(store, payload):
    sent = json.loads(payload)
    lines = [d for b in store['orderBills'] for d in b['Details'] if d.get('Plant_ID') == sent['Item1']]
    if not lines:
        raise RpcError('排宰明细不存在')
    lines[0]['HotFadeNumber'] = sent['Item2']


def find(rows, id):
    row = next((r for r in rows if r.get('ID') == id), None)
    if row is None:
        raise RpcError('单据不存在或已被删除')
    return row


def delete_bill(store, id):
    before = len(store['weighBills'])
    store['weighBills'] = [b for b in store['weighBills'] if b['ID'] != id]
    return before - len(store['weighBills'])


def check_bill(store, user, id):
    bill = find(store['weighBills'], id)
    bill['Checked'] = True
    bill['Checker'] = user
    return 1


def get_ticket(store, request_id):
    request = next((r for r in store['requests'] if r.get('RequestID') == request_id), None)
    if request is None:
        raise RpcError('用户授权已经取得或申请被删除')
    if not request.get('Checked'):
        raise RpcError('你的申请还没有被批准')
    if not any(u['Name'] == request.get('Username') for u in store['users']):
        raise RpcError('用户%s在远程系统里不存在' % request.get('Username'))
    store['requests'].remove(request)
    ticket = uuid.uuid4().hex
    store['tickets'].append({'Ticket': ticket, 'Username': request['Username'], 'Name': request.get('Reason')})
    return ticket


ANONYMOUS = {
    T + 'GetWpfUser': lambda s: [dict(pick([u], 'ID', 'Name', 'Stopped', 'RoleSchema')[0], Password=password(u.get('Password')))
                                 for u in s['users']],
    T + 'GetUserEmployee': lambda s: [{'Employee_ID': u['Employee_ID'], 'User_ID': u['ID']} for u in s['users'] if u.get('Employee_ID') is not None],
    T + 'GetEmployee': lambda s: pick(s['employees'], 'ID', 'Spell', 'Name', 'Code', 'Stopped', 'Domain_ID'),
    T + 'GetEmpInfo': emp_info,
    T + 'GetCar': lambda s: pick(s['cars'], 'ID', 'Name', 'Spell'),
    T + 'GetSupplier': lambda s: pick(s['suppliers'], 'ID', 'Name', 'Spell'),
    T + 'GetZone': lambda s: pick(s['zones'], 'ID', 'Name', 'Spell'),
    T + 'GetFarmer': lambda s: pick(s['farmers'], 'ID', 'Name', 'Spell'),
    T + 'GetHogGrade': lambda s: pick(s['hogGrades'], 'ID', 'Name', 'Spell'),
    T + 'GetLiveColonyHouse': lambda s: pick(s['liveColonyHouses'], 'ID', 'Name', 'Spell'),
    T + 'GetLiveVarieties': lambda s: pick(s['liveVarieties'], 'ID', 'Name', 'Spell'),
    T + 'GetLivestock': lambda s: tuples(s['livestock'], 'ID', 'Name', 'Technics', 'SortNum', 'Shortcut'),
    T + 'GetPurchaseType': lambda s: pick(s['purchaseTypes'], 'ID', 'Name'),
    T + 'GetSanctionSetting': lambda s: pick(s['sanctions'], 'ID', 'AbnormalItem_ID', 'AbnormalItem_Name'),
    T + 'GetBodyDiscontItem': lambda s: tuples(s['bodyDiscontItems'], 'ID', 'Name', 'Spell'),
    T + 'SyncProductBatch': lambda s: text(s['productBatches']),
    T + 'SyncProductTask': lambda s: text(s['productTasks']),
    FOR_CLIENT + 'ClientGoodsSetRpc/GetList': lambda s: text(s['goodsSets']),
    FOR_CLIENT + 'BaseInfoRpc/SyncWorkShopList': lambda s: text(s['workShops']),
    FOR_CLIENT + 'BaseInfoRpc/SyncWorkUnitList': lambda s: text(s['workUnits']),
    FOR_CLIENT + 'BaseInfoRpc/SyncStoreList': lambda s: text(s['stores']),
    SALE + 'OffLineBaseInfo/OffLineBaseInfoRpc/SyncCustomerList': lambda s: text(s['customers']),
    SALE + 'OffLineBaseInfo/OffLineBaseInfoRpc/SyncDeliverGoodsLineList': lambda s: text(s['deliverGoodsLines']),
    SALE + 'OffLineSaleOutStore/OffLineSaleOutStoreRpc/GetSaleOutStoreList': sale_out_stores,
    '/MainSystem/MainSystem/Rpcs/DeviceAuthenticationRpc/GetTicket': get_ticket,
}

# Called with a ticket that the store issued (cookie EasyAuth), as that ticket's user.
SIGNED_IN = {
    WEIGH + 'UpdateOrInsert': weigh_bill,
    WEIGH + 'Delete': lambda s, user, id: delete_bill(s, id),
    WEIGH + 'DoCheck': check_bill,
    ORDER + 'UpdateOrInsert': order_bill,
    ORDER + 'UpdateHotFadeNumber': lambda s, user, payload: hot_fade(s, payload),
}


class Handler(BaseHTTPRequestHandler):

    def do_POST(self):
        body = json.loads(self.rfile.read(int(self.headers.get('Content-Length', 0))).decode('utf-8'))
        reply = {'id': body.get('id')}
        try:
            if not self.path.split('?')[0].endswith('/Rest.aspx'):
                raise RpcError('Not Found', 404)
            reply['result'] = self.call(body.get('method'), body.get('params') or [])
        except RpcError as e:
            reply['error'] = {'code': e.code, 'message': str(e)}
        except Exception as e:
            reply['error'] = {'code': -32000, 'message': '%s: %s' % (type(e).__name__, e)}
        data = json.dumps(reply, ensure_ascii=False).encode('utf-8')
        self.send_response(200)
        self.send_header('Content-Type', 'application/json; charset=utf-8')
        self.send_header('Content-Length', str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def call(self, method, params):
        with LOCK:
            with open(STORE, encoding='utf-8') as f:
                store = json.load(f)
            if method in ANONYMOUS:
                result = ANONYMOUS[method](store, *params)
            elif method in SIGNED_IN:
                cookies = dict(c.strip().split('=', 1) for c in (self.headers.get('Cookie') or '').split(';') if '=' in c)
                user = next((t['Username'] for t in store['tickets'] if t['Ticket'] == cookies.get('EasyAuth')), None)
                if user is None:
                    raise RpcError('Unauthorized', 401)
                result = SIGNED_IN[method](store, user, *params)
            else:
                raise RpcError('Method not found: %s' % method, -32601)
            with open(STORE + '.new', 'w', encoding='utf-8') as f:
                json.dump(store, f, ensure_ascii=False, indent=1)
            os.replace(STORE + '.new', STORE)
            return result

    def log_message(self, format, *args):
        sys.stderr.write('central-b3: %s\n' % (format % args))


if __name__ == '__main__':
    args = sys.argv[1:]
    STORE = args[args.index('--store') + 1] if '--store' in args else 'central-b3.json'
    port = int(next((a for i, a in enumerate(args) if a.isdigit() and (i == 0 or args[i - 1] != '--store')), 8091))
    if not os.path.exists(STORE):
        shutil.copy(os.path.join(os.path.dirname(os.path.abspath(__file__)), 'seed.json'), STORE)
    server = ThreadingHTTPServer(('127.0.0.1', port), Handler)
    print('central B3 at http://127.0.0.1:%d/Rest.aspx, store %s' % (port, os.path.abspath(STORE)), flush=True)
    server.serve_forever()

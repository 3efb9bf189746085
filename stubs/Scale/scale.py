#!/usr/bin/env python3
# Stand-in for a serial scale indicator: a pseudo-terminal that sends continuous weight frames.
"""Usage: scale.py MODEL [--link PATH] [--once] [WEIGHT]

MODEL is the stations' scale model (IND560, Xk3124, Xk3190A9, Xk3190D10). The scale opens a
pseudo-terminal, prints its path (and links PATH to it, e.g. COM1 in a station's folder, so the
serial port setting can name it) and sends the weight's frame ten times a second. The weight comes
from the command line or from stdin, one per line ("85.40"; a trailing "?" means the scale is in motion).
With --once the indicator sends each steady weight once, when it is given (its stable output), and
nothing while the scale moves.
"""
import os, sys, threading, time, tty


def frame(model, text):
    moving = text.endswith('?')
    text = text.rstrip('?').strip()
    negative = text.startswith('-')
    digits = text.lstrip('+-')
    decimals = len(digits.split('.')[1]) if '.' in digits else 0
    number = digits.replace('.', '').rjust(6, '0')[-6:]
    if model in ('IND560', 'Xk3124'):
        # Toledo continuous: STX, status A (bits 0-2 decimal point), B (bit 1 minus, bit 3 motion), C, weight, tare, CR
        status_a = 0x20 | (decimals + 2)
        status_b = 0x20 | (2 if negative else 0) | (8 if moving else 0)
        return bytes([2, status_a, status_b, 0x20]) + number.encode() + b'000000\r'
    # Yaohua XK3190: STX, sign, weight, decimals, XOR of those as two hex digits, ETX
    body = ('-' if negative else '+') + number + str(decimals)
    check = 0
    for c in body.encode():
        check ^= c
    return b'\x02' + body.encode() + ('%02X' % check).encode() + b'\x03'


def main():
    args = sys.argv[1:]
    if not args or args[0] not in ('IND560', 'Xk3124', 'Xk3190A9', 'Xk3190D10'):
        sys.exit(__doc__)
    model, link, weight = args.pop(0), None, ['0']
    if args[:1] == ['--link']:
        link = args[1]
        args = args[2:]
    once = args[:1] == ['--once']
    if once:
        args = args[1:]
    if args:
        weight[0] = args[0]
    master, slave = os.openpty()
    tty.setraw(slave)
    path = os.ttyname(slave)
    if link:
        if os.path.lexists(link):
            os.remove(link)
        os.symlink(path, link)
    print(path, flush=True)

    def give(text):
        weight[0] = text
        if once and not text.endswith('?'):
            os.write(master, frame(model, text))

    def read_stdin():
        for line in sys.stdin:
            if line.strip():
                give(line.strip())
    if once:
        give(weight[0])
    if not args:
        threading.Thread(target=read_stdin, daemon=True).start()
    while True:
        if not once:
            os.write(master, frame(model, weight[0]))
        time.sleep(0.1)


if __name__ == '__main__':
    main()

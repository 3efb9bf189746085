#!/usr/bin/env python3
# Stand-in for a mail server: takes mail over SMTP (Python's smtpd) and keeps each one.
"""Usage: mailsink.py [--port 8181] [--out FILE]

Listens for SMTP on 127.0.0.1 and appends each mail to FILE (default received.jsonl beside this script) as one JSON
line: the envelope's sender and receivers, and the decoded From, To, Subject and text.
"""
import argparse, email, email.policy, json, os, warnings

warnings.simplefilter('ignore', DeprecationWarning)
import asyncore, smtpd

args = argparse.ArgumentParser()
args.add_argument('--port', type=int, default=8181)
args.add_argument('--out', default=os.path.join(os.path.dirname(os.path.abspath(__file__)), 'received.jsonl'))
args = args.parse_args()


class MailSink(smtpd.SMTPServer):
    def process_message(self, peer, mailfrom, rcpttos, data, **kwargs):
        mail = email.message_from_bytes(data, policy=email.policy.default)
        kept = {'mailfrom': mailfrom, 'rcpttos': rcpttos, 'From': str(mail['From']), 'To': str(mail['To']),
                'Subject': str(mail['Subject']), 'Text': mail.get_body(('plain', 'html')).get_content()}
        with open(args.out, 'a', encoding='utf-8') as out:
            out.write(json.dumps(kept, ensure_ascii=False) + '\n')


MailSink(('127.0.0.1', args.port), None, decode_data=False)
asyncore.loop()

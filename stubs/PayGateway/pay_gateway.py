#!/usr/bin/env python3
# Stand-in for the payment services' gateway (Alipay, PayPal) that a trade's pay link leads to,
# written for this project: they can't be reached from here. A small HTTP server on 127.0.0.1
# that answers every request as the gateway would for a trade not paid yet
# (trade_status=WAIT_BUYER_PAY), and appends each request's query to a log file.
#   pay_gateway.py <port> <log file>
import sys
from html import escape
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qs, urlsplit


class Handler(BaseHTTPRequestHandler):
    def answer(self):
        query = urlsplit(self.path).query
        if self.command == 'POST':
            query = self.rfile.read(int(self.headers.get('Content-Length') or 0)).decode('utf-8', 'replace')
        order = parse_qs(query).get('out_trade_no', [''])[0]
        with open(self.server.log, 'a', encoding='utf-8') as f:
            f.write(query + '\n')
        body = ('<html><body><p>out_trade_no=%s</p><p>trade_status=WAIT_BUYER_PAY</p><p>未付款</p></body></html>'
                % escape(order)).encode('utf-8')
        self.send_response(200)
        self.send_header('Content-Type', 'text/html; charset=utf-8')
        self.send_header('Content-Length', str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    do_GET = answer
    do_POST = answer

    def log_message(self, format, *args):
        pass


def main():
    server = HTTPServer(('127.0.0.1', int(sys.argv[1])), Handler)
    server.log = sys.argv[2]
    server.serve_forever()


if __name__ == '__main__':
    main()

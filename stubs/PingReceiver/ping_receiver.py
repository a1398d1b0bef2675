#!/usr/bin/env python3
# Stand-in for the weblog update services (such as the public ping servers) that the site pings
# when an article is published, written for this project: they can't be reached from here.
# A small XML-RPC server on 127.0.0.1 that answers weblogUpdates.ping as the services do and
# appends each ping (weblog name and address, tab separated) to a log file.
#   ping_receiver.py <port> <log file>
import sys
from xmlrpc.server import SimpleXMLRPCServer, SimpleXMLRPCRequestHandler


class Handler(SimpleXMLRPCRequestHandler):
    rpc_paths = ('/RPC2',)

    def log_message(self, format, *args):
        pass


def main():
    port, log = int(sys.argv[1]), sys.argv[2]
    server = SimpleXMLRPCServer(('127.0.0.1', port), requestHandler=Handler, logRequests=False)

    def ping(name, url, *rest):
        with open(log, 'a', encoding='utf-8') as f:
            f.write('%s\t%s\n' % (name, url))
        return {'flerror': False, 'message': 'Thanks for the ping.'}

    server.register_function(ping, 'weblogUpdates.ping')
    server.serve_forever()


if __name__ == '__main__':
    main()

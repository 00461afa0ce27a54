"""Stand-in for the licensing web service that LicensesCode calls, which can't be had here.

It always refuses: PermissionsNew.aspx and RegisterSoftNew.aspx answer "false" whatever the query;
getTime.aspx answers this machine's time as yyyy-MM-dd HH:mm:ss; any other page is a 404.
The code's URLs stay as they are: with http_proxy=http://127.0.0.1:PORT they come here in proxy form,
so the page is taken from the request's path, whatever its host. Usage: python3 licensing_server.py [PORT]
"""
import sys
import time
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import urlsplit


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        page = urlsplit(self.path).path.rsplit("/", 1)[-1]
        if page in ("PermissionsNew.aspx", "RegisterSoftNew.aspx"):
            self.answer(200, "false")
        elif page == "getTime.aspx":
            self.answer(200, time.strftime("%Y-%m-%d %H:%M:%S"))
        else:
            self.answer(404, "not found")

    def answer(self, status, text):
        body = text.encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", "text/plain; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


if __name__ == "__main__":
    HTTPServer(("127.0.0.1", int(sys.argv[1]) if len(sys.argv) > 1 else 8765), Handler).serve_forever()

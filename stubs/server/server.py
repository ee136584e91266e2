"""Stand-in for the outside servers SignalAuditor talks to, on 127.0.0.1 only:
- the signal pages (/en/signals/{id}), rendered from data.json in the markup WebDetails reads;
- the update server (/checkupdate, /suggest, /suggest2, /checkclient), answered from data.json
  and the request; suggestions are kept and listed at /suggestions; no client is ever paid;
- the licence server (/registration/auth.php), which always refuses."""
import json
import os
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, unquote, urlparse

DATA = json.load(open(os.path.join(os.path.dirname(os.path.abspath(__file__)), "data.json"), encoding="utf-8"))
SUGGESTIONS = []

PAGE = """<html><head>\r
<meta itemprop="name" content="{name}" />\r
<meta itemprop="price" content="{price}" />\r
</head><body>\r
<img id="avatar" src="/i/avatar/{author}.png" title="{author}" />\r
<div>Subscribers: <span>{subscribers}</span></div>\r
<div>Trades: <span>{trades}</span></div>\r
<div>Profit Factor: <span>{profitFactor}</span></div>\r
<div>Recovery Factor: <span>{recoveryFactor}</span></div>\r
<div>Sharpe Ratio: <span>{sharpe}</span></div>\r
<div>Maximum drawdown: <span><i class="red">{maxDrawdown}%</i></span></div>\r
<div>Initial Deposit: <span>{deposit}</span></div>\r
<div>Trading Mode: <span>{mode}</span></div>\r
<div>Leverage: <span>1:{leverage}</span></div>\r
<div>Weeks: <span>{weeks}</span></div>\r
<div>Trades per week: <span>{tradesPerWeek}</span></div>\r
<a href="#reviews"><span>Reviews ({reviews})</span></a>\r
<a href="/en/signals/mt5/broker?filter={broker}">{broker}</a>\r
</body></html>\r
"""


def version(text):
    return tuple(int(p) for p in text.split(".") if p.isdigit())


class Handler(BaseHTTPRequestHandler):
    def answer(self, status, body, kind="application/json"):
        data = (body if isinstance(body, str) else json.dumps(body)).encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", kind + "; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def do_GET(self):
        url = urlparse(self.path)
        parts = [unquote(p) for p in url.path.strip("/").split("/")]
        if parts[:2] == ["en", "signals"] and len(parts) == 3 and parts[2] in DATA["signals"]:
            return self.answer(200, PAGE.format(**DATA["signals"][parts[2]]), "text/html")
        if parts[0] == "checkupdate" and len(parts) == 3 and parts[1] in DATA["apps"]:
            app = DATA["apps"][parts[1]]
            newer = version(parts[2]) < version(app["curVersion"])
            return self.answer(200, {"retcode": 100 if newer else 200,
                                     "msg": "update available" if newer else "up to date",
                                     "updateURL": app["updateURL"], "minVersion": app["minVersion"],
                                     "curVersion": app["curVersion"]})
        if parts[0] == "checkclient" and len(parts) == 3:
            client = DATA["clients"].get(parts[2], {})
            return self.answer(200, {"retcode": 200, "msg": "client " + parts[2], "name": client.get("name", ""),
                                     "email": client.get("email", ""), "isPro": False, "expiration": 0})
        if url.path == "/registration/auth.php":
            return self.answer(200, "0", "text/plain")
        if url.path == "/suggestions":
            return self.answer(200, SUGGESTIONS)
        self.answer(404, {"retcode": 404, "msg": "not found"})

    def do_POST(self):
        parts = [unquote(p) for p in urlparse(self.path).path.strip("/").split("/")]
        form = parse_qs(self.rfile.read(int(self.headers.get("Content-Length", 0))).decode("utf-8"))
        if (parts[0] == "suggest" and len(parts) == 3) or (parts[0] == "suggest2" and len(parts) == 4):
            SUGGESTIONS.append({"app": parts[1], "version": parts[2], "email": parts[3] if len(parts) == 4 else "",
                                "text": form.get("body", [""])[0]})
            return self.answer(200, {"retcode": 300, "msg": "thank you"})
        self.answer(404, {"retcode": 404, "msg": "not found"})

    def log_message(self, *args):
        pass


if __name__ == "__main__":
    ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1]) if len(sys.argv) > 1 else 8731), Handler).serve_forever()

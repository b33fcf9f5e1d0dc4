"""Stand-in for amazon.com and the seller's inventory page, which can't be reached here.

Serves the offer-listing pages that AmazonProduct.PriceData reads and the store's open-listings page
that AmazonDriver adjusts and saves, made from the data file at each request.
Usage: python3 server.py [PORT] [DATA]; the program reaches it through http_proxy=http://127.0.0.1:PORT.
"""
import html
import json
import os
import sys
import time
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlsplit

PORT = int(sys.argv[1]) if len(sys.argv) > 1 else 8080
DATA = sys.argv[2] if len(sys.argv) > 2 else os.path.join(os.path.dirname(os.path.abspath(__file__)), "data.json")
saved = {}  # listing tag -> price saved through the open-listings page


def load():
    with open(DATA) as f:
        data = json.load(f)
    for listing in data["listings"]:
        listing["price"] = saved.get(listing["tag"], listing["price"])
    return data


def condition_class(condition):
    return condition.split(" - ")[0].lower()  # "New", "Used - Good", "Collectible - Like New"


def offer_listing(asin, condition):
    data = load()
    offers = [o for o in data["offers"] if o["asin"] == asin]
    offers += [dict(l, seller=data["store"], name=data["store"]) for l in data["listings"] if l["asin"] == asin]
    offers = sorted((o for o in offers if condition_class(o["condition"]) == condition), key=lambda o: float(o["price"]))
    rows = "".join('<tr><td><b class="price">$%.2f</b></td><td>%s</td><td>Seller: '
                   '<a href="/gp/help/seller/at-a-glance.html?seller=%s">%s</a></td></tr>\n'
                   % (float(o["price"]), html.escape(o["condition"]), o["seller"], html.escape(o["name"])) for o in offers)
    return "<html><body><h1>Offers for %s (%s)</h1>\n<table>\n%s</table></body></html>" % (asin, condition, rows)


def open_listings(address):
    rows = ""
    for l in load()["listings"]:
        tag, title = l["tag"], html.escape(l["title"], quote=True)
        rows += ('<tr><td>%s</td><td>%s</td><td>%s</td><td>%s</td>\n'
                 '<td>%s <input type="hidden" name="a.%s" value="%s"> %s <input type="hidden" name="t.%s" value="%s"></td>\n'
                 '<td>%s</td>\n<td>$%.2f <input type="hidden" name="cp.%s" value="%.2f"> '
                 '<input type="text" name="p.%s" value="%.2f"></td>\n<td><a href="/open-listings">Edit</a></td></tr>\n'
                 % (html.escape(l["sku"]), l["date"], l["listing"], l["quantity"], l["asin"], tag, l["asin"], title,
                    tag, title, html.escape(l["condition"]), float(l["price"]), tag, float(l["price"]), tag, float(l["price"])))
    return ('<html><body><form name="openListings" method="post" action="%s">\n<table><tr><th>SKU</th><th>Date</th>'
            '<th>Listing ID</th><th>Quantity</th><th>Product</th><th>Condition</th><th>Price</th><th></th></tr>\n%s'
            '</table><input type="submit" name="saveChanges" value="Save changes"></form></body></html>'
            % (html.escape(address, quote=True), rows))


class Handler(BaseHTTPRequestHandler):
    def answer(self):
        time.sleep(0.05)  # amazon.com took its time to answer; at that pace the program's Timer shows each product's message
        # a proxied request names the whole address; a plain one only the path
        address = self.path if "://" in self.path else "http://%s%s" % (self.headers.get("Host", "127.0.0.1"), self.path)
        url = urlsplit(address)
        length = int(self.headers.get("Content-Length") or 0)
        form = parse_qs(self.rfile.read(length).decode("utf-8")) if length else {}
        parts = url.path.strip("/").split("/")
        if url.path.startswith("/gp/product/offer-listing/") and len(parts) > 3:
            page = offer_listing(parts[3], parse_qs(url.query).get("condition", [""])[0].lower())
        elif url.path == "/open-listings":
            for l in load()["listings"]:
                if "p." + l["tag"] in form:
                    saved[l["tag"]] = float(form["p." + l["tag"]][0])
                    print("saved %s %s %s: $%.2f" % (l["tag"], l["sku"], l["title"], saved[l["tag"]]), flush=True)
            page = open_listings(address)
        else:
            self.send_error(404)
            return
        body = page.encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "text/html; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    do_GET = do_POST = answer


if __name__ == "__main__":
    print("amazon stand-in on 127.0.0.1:%d with %s" % (PORT, DATA), flush=True)
    ThreadingHTTPServer(("127.0.0.1", PORT), Handler).serve_forever()

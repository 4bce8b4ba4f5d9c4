#!/usr/bin/env python3
"""Stand-in for Anchor Software's addressing server and for PAExec, which can't be had here.

  anchor.py host DIR PORT [COMMAND...]
                            lays out DIR as the folder the back end runs in (the share \\\\localhost with
                            its batch files, bin/PAExec.exe under both of the names Mono needs), then serves
                            the AddressPro web service (SOAP StandardAddressLookup) on localhost:PORT; with a
                            COMMAND, only while it runs in DIR, exiting with its exit code
  anchor.py paexec \\HOST [OPTIONS] -u USER -p PASSWORD BATCHFILE
                            PAExec: runs BATCHFILE in the host's folder (\\\\HOST in the working folder)
                            and exits with its exit code
  anchor.py cass IN OUT UNDELIVERABLE ERROR     the CASS batch job
  anchor.py presort IN OUT INVALID              the presort batch job

Addresses are standardized by simple rules (upper case, USPS suffix and direction abbreviations, the
ZIP's first five digits); the carrier route, ZIP+4 and barcode are derived from the address, not looked up."""
import csv, os, re, subprocess, sys, threading, zlib
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from xml.etree import ElementTree
from xml.sax.saxutils import escape

HOST = "localhost"
SUFFIXES = {"STREET": "ST", "AVENUE": "AVE", "AV": "AVE", "ROAD": "RD", "DRIVE": "DR", "BOULEVARD": "BLVD",
            "LANE": "LN", "COURT": "CT", "PLACE": "PL", "CIRCLE": "CIR", "TERRACE": "TER", "PARKWAY": "PKWY",
            "HIGHWAY": "HWY", "TRAIL": "TRL", "SQUARE": "SQ", "WAY": "WAY"}
SUFFIXES.update({v: v for v in list(SUFFIXES.values())})
DIRECTIONS = {"NORTH": "N", "SOUTH": "S", "EAST": "E", "WEST": "W", "NORTHEAST": "NE", "NORTHWEST": "NW",
              "SOUTHEAST": "SE", "SOUTHWEST": "SW"}
DIRECTIONS.update({v: v for v in list(DIRECTIONS.values())})
UNITS = {"APARTMENT": "APT", "SUITE": "STE", "#": "#", "APT": "APT", "STE": "STE", "UNIT": "UNIT", "RM": "RM", "FL": "FL"}
PARTS = [("number", "NO NUMBER"), ("street", "NO STREET"), ("city", "NO CITY"), ("state", "NO STATE"), ("zip", "NO ZIP")]


def standardize(line1, line2, city, state, zip_code):
    """Splits and standardizes an address; 'code' has a bit for each part found (31: all five)."""
    words = re.sub(r"[.,]", " ", " ".join([line1 or "", line2 or ""]).upper()).replace("#", " # ").split()
    a = {"number": "", "predir": "", "street": "", "suffix": "", "postdir": "", "secondary": "", "unit": ""}
    for i, word in enumerate(words):
        if word in UNITS and i + 1 < len(words):
            a["unit"], a["secondary"] = UNITS[word], words[i + 1]
            words = words[:i] + words[i + 2:]
            break
    if words[:2] == ["PO", "BOX"] and len(words) > 2:
        a["street"], a["number"] = "PO BOX", words[2]
        words = []
    elif words and words[0][0].isdigit():
        a["number"] = words.pop(0)
    if len(words) > 1 and words[0] in DIRECTIONS:
        a["predir"] = DIRECTIONS[words.pop(0)]
    if len(words) > 1 and words[-1] in DIRECTIONS:
        a["postdir"] = DIRECTIONS[words.pop()]
    if len(words) > 1 and words[-1] in SUFFIXES:
        a["suffix"] = SUFFIXES[words.pop()]
    a["street"] = a["street"] or " ".join(words)
    a["city"], a["state"] = (city or "").upper().strip(), (state or "").upper().strip()
    digits = re.match(r"\s*(\d{5})", zip_code or "")
    a["zip"] = digits.group(1) if digits else ""
    if not re.fullmatch(r"[A-Z]{2}", a["state"]):
        a["state"] = ""
    found = [name for name, _ in PARTS if a[name]]
    a["code"] = sum(1 << i for i, (name, _) in enumerate(PARTS) if a[name])
    a["valid"] = len(found) == len(PARTS)
    a["reasons"] = " ".join(reason for name, reason in PARTS if not a[name])
    if a["street"] == "PO BOX":
        a["line1"] = "PO BOX " + a["number"]
    else:
        a["line1"] = " ".join(x for x in (a["number"], a["predir"], a["street"], a["suffix"], a["postdir"]) if x)
    a["line2"] = " ".join(x for x in (a["unit"], a["secondary"]) if x)
    a["route"] = "C%03d" % (zlib.crc32((a["zip"] + a["street"]).encode()) % 99 + 1) if a["valid"] else ""
    a["dp"] = ("0" + re.sub(r"\D", "", a["number"]))[-2:] if a["valid"] else ""
    if a["street"] == "PO BOX":
        a["number"] = ""  # a box number is no house number
    return a


def barcode(a):
    """The delivery point barcode digits: ZIP, ZIP+4 (derived from the street), delivery point and check digit."""
    digits = a["zip"] + "%04d" % (zlib.crc32(a["line1"].encode()) % 10000) + a["dp"]
    return digits + str((10 - sum(map(int, digits)) % 10) % 10)


class AddressPro(BaseHTTPRequestHandler):
    """Answers the SOAP call StandardAddressLookup(inAddress) with the return value, LookupResult and outAddress."""

    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        fields = {e.tag.split("}")[-1]: (e.text or "") for e in ElementTree.fromstring(body).iter()}
        a = standardize(fields.get("AddressLine1"), fields.get("AddressLine2"), fields.get("City"),
                        fields.get("State"), fields.get("ZIPCode"))
        out = {"ReturnCode": a["code"], "DPVA": "Y" if a["valid"] else "N", "AddressLine1": a["line1"],
               "AddressLine2": a["line2"], "City": a["city"], "State": a["state"], "ZIPCode": a["zip"],
               "StdPriNum": a["number"], "StdPreDir": a["predir"], "StdStreetName": a["street"],
               "StdSuffix": a["suffix"], "StdPostDir": a["postdir"], "CarrierRouteID": a["route"],
               "DeliveryPoint": a["dp"]}
        address = "".join("<%s>%s</%s>" % (k, escape(str(v)), k) for k, v in out.items())
        reply = ('<?xml version="1.0" encoding="utf-8"?><soap:Envelope xmlns:soap="http://schemas.xmlsoap.org/soap/envelope/">'
                 '<soap:Body><StandardAddressLookupResponse xmlns="http://tempuri.org/">'
                 "<StandardAddressLookupResult>0</StandardAddressLookupResult><LookupResult>0</LookupResult>"
                 "<outAddress>%s</outAddress></StandardAddressLookupResponse></soap:Body></soap:Envelope>" % address).encode()
        self.send_response(200)
        self.send_header("Content-Type", "text/xml; charset=utf-8")
        self.send_header("Content-Length", str(len(reply)))
        self.end_headers()
        self.wfile.write(reply)

    def log_message(self, *args):
        pass


def host(folder, port, *command):
    here = os.path.abspath(__file__)
    share = os.path.join(folder, "\\\\" + HOST, "anchor")
    os.makedirs(share, exist_ok=True)
    os.makedirs(os.path.join(folder, "bin"), exist_ok=True)
    jobs = {"cass.bat": "cass anchor/cass-in.csv anchor/cass-out.csv anchor/cass-undeliverable.csv anchor/cass-error.csv",
            "presort.bat": "presort anchor/presort-in.csv anchor/presort-out.csv anchor/presort-invalid.csv"}
    for name, job in jobs.items():
        with open(os.path.join(share, name), "w") as f:
            f.write('exec python3 "%s" %s\n' % (here, job))
    for name in (os.path.join("bin", "PAExec.exe"), "bin\\PAExec.exe"):
        path = os.path.join(folder, name)
        with open(path, "w") as f:
            f.write('#!/bin/sh\nexec python3 "%s" paexec "$@"\n' % here)
        os.chmod(path, 0o755)
    server = ThreadingHTTPServer(("127.0.0.1", int(port)), AddressPro)
    if command:
        threading.Thread(target=server.serve_forever, daemon=True).start()
        return subprocess.call(command, cwd=folder)
    server.serve_forever()


def paexec(args):
    root = os.path.join(os.getcwd(), "\\\\" + args[0].lstrip("\\"))
    rest, program = args[1:], None
    while rest:
        word = rest.pop(0)
        if word in ("-u", "-p"):
            rest.pop(0)
        elif not word.startswith("-"):
            program = os.path.join(root, word.lstrip("/\\"))
    if program is None or not os.path.isfile(program):
        print("PAExec: %s not found on %s" % (program, args[0]), file=sys.stderr)
        return 2
    return subprocess.call(["sh", program], cwd=root)


def rows(path):
    with open(path, newline="") as f:
        return list(csv.reader(f))


def write(path, records):
    with open(path, "w", newline="") as f:
        csv.writer(f, quoting=csv.QUOTE_ALL).writerows(records)


def cass(inp, out, undeliverable, error):
    good, bad, unread = [], [], []
    for r in rows(inp):
        if len(r) != 16:
            unread.append((r + [""] * 27)[:27])
            continue
        a = standardize(r[6], r[7], r[8], r[9], r[10])
        parts = [a["number"], a["street"], a["predir"], a["postdir"], a["secondary"], a["unit"], a["suffix"], a["route"]]
        if a["valid"]:
            good.append(r[:6] + [a["line1"], a["line2"], a["city"], a["state"], a["zip"]] + r[11:15] + parts
                        + ["", "AABB", barcode(a), "%04dA" % (int(re.sub(r"\D", "", a["number"]) or 0) % 10000)])
        else:
            bad.append(r[:15] + parts + [a["reasons"], "M1" if not a["number"] else "A1", "", ""])
    write(out, good)
    write(undeliverable, bad)
    write(error, unread)


def presort(inp, out, invalid):
    records = rows(inp)
    valid = [r for r in records if len(r) >= 15 and re.match(r"\d{5}", r[10])]
    valid.sort(key=lambda r: (r[10][:5], standardize(r[6], r[7], r[8], r[9], r[10])["street"],
                              int(re.sub(r"\D", "", r[6].split(" ")[0]) or 0), r[6]))
    rest = [r for r in records if r not in valid]
    numbered = [(r + [""] * 15)[:15] + [""] * 4 + [str(i + 1)] for i, r in enumerate(valid + rest)]
    write(out, numbered[:len(valid)])
    write(invalid, numbered[len(valid):])


if __name__ == "__main__":
    command, arguments = sys.argv[1], sys.argv[2:]
    if command == "host":
        sys.exit(host(*arguments))
    elif command == "paexec":
        sys.exit(paexec(arguments))
    else:
        {"cass": cass, "presort": presort}[command](*arguments)

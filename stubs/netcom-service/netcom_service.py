#!/usr/bin/env python3
"""Stand-in of the vendor's web service that NetCom (005 MainFunctions/NetCom.cs) talks to.

For tests only; it is not the real service. It binds to 127.0.0.1 and answers the pages NetCom
requests, with the bodies NetCom compares:
  netstat.php                              PMONLINE
  check_registration_status.php?username   active (the account), else unknown
  check_user.php?username&password         success plus a session cookie, else failed
  user_registration.php?email&username...  username_/email_already_exists, else failed: it refuses
                                           every sign-up, so no evaluation can begin through it
  check_serial.php?serial                  noserial (empty), else unknown: it validates no key
  list.php?FormatVersion                   <AppCollection> built from the .acsx files of ACS_DIR
  get.php?as_guid&as_revision              that .acsx file's text (one revision per GUID: 1)
  get_software_version.php                 <version>,<download URL>
The account, version and download URL come from data.json beside this file.
Like a PHP session, every page starts a session (a PHPSESSID cookie) for a request that has none:
NetCom refuses to go on with an empty cookie store (as after a failed sign-in), and the GUI's
automatic update asks list/get/get_software_version on one NetCom before any sign-in.

Usage: python3 netcom_service.py ACS_DIR [--port 8765]
Point NetConstants.sUriPrefix at http://127.0.0.1:PORT/v1_1/ (any path; the page name counts).
NetCom's online check (NetConstants.sOnlinePMCheck, setting NetOnlinePMCheck) asks netstat.php on
port 80: for it, start the stand-in with --port 80 and set it to 127.0.0.1/v1_1/netstat.php.
"""
import argparse
import json
import os
import secrets
import signal
import sys
import time
import xml.etree.ElementTree as ET
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlsplit
from xml.sax.saxutils import quoteattr

DATA = json.load(open(os.path.join(os.path.dirname(os.path.abspath(__file__)), "data.json")))


def acs_files(sDir):
    """Maps lower-case GUID to (path, GUID as written) for every .acsx file in sDir."""
    dFiles = {}
    for sName in sorted(os.listdir(sDir)):
        if not sName.lower().endswith(".acsx"):
            continue
        sPath = os.path.join(sDir, sName)
        try:
            oSet = ET.parse(sPath).getroot().find("ApplicationConfigurationSet")
        except ET.ParseError:
            continue
        if oSet is not None and oSet.get("GUID"):
            dFiles[oSet.get("GUID").lower()] = (sPath, oSet.get("GUID"))
    return dFiles


class Handler(BaseHTTPRequestHandler):
    def log_message(self, *args):
        pass

    def answer(self, sBody, nCode=200, sType="text/plain", sCookie=None):
        btBody = sBody if isinstance(sBody, bytes) else sBody.encode("utf-8")
        self.send_response(nCode)
        self.send_header("Content-Type", sType + "; charset=utf-8")
        self.send_header("Content-Length", str(len(btBody)))
        if sCookie is None and "PHPSESSID=" not in (self.headers.get("Cookie") or ""):
            sCookie = secrets.token_hex(16)
        if sCookie:
            self.send_header("Set-Cookie", "PHPSESSID=" + sCookie + "; Path=/")
        self.end_headers()
        self.wfile.write(btBody)

    def do_GET(self):
        oUrl = urlsplit(self.path)
        sPage = oUrl.path.rsplit("/", 1)[-1]
        dQ = {k: v[0] for k, v in parse_qs(oUrl.query, keep_blank_values=True).items()}
        dAcc = DATA["account"]
        sUser = dQ.get("username", "")
        if sPage == "netstat.php":
            self.answer("PMONLINE")
        elif sPage == "check_registration_status.php":
            self.answer("active" if sUser == dAcc["username"] else "unknown")
        elif sPage == "check_user.php":
            if sUser == dAcc["username"] and dQ.get("password") == dAcc["password"]:
                self.answer("success", sCookie=secrets.token_hex(16))
            else:
                self.answer("failed")
        elif sPage == "user_registration.php":
            lRes = []
            if dQ.get("email", "").lower() == dAcc["email"].lower():
                lRes.append("email_already_exists")
            if sUser == dAcc["username"]:
                lRes.append("username_already_exists")
            self.answer(",".join(lRes) or "failed")
        elif sPage == "check_serial.php":
            self.answer("noserial" if not dQ.get("serial") else "unknown")
        elif sPage == "list.php":
            lApps = []
            for sPath, sGuid in acs_files(self.server.sAcsDir).values():
                sStamp = time.strftime("%Y-%m-%d %H:%M:%S", time.localtime(os.path.getmtime(sPath)))
                lApps.append("<App GUID=%s><TimeStamp>%s</TimeStamp><Revision>1</Revision></App>"
                             % (quoteattr(sGuid), sStamp))
            self.answer("<AppCollection>" + "".join(lApps) + "</AppCollection>", sType="text/xml")
        elif sPage == "get.php":
            oFile = acs_files(self.server.sAcsDir).get(dQ.get("as_guid", "").lower())
            if oFile is None:
                self.answer("", 404)
            else:
                with open(oFile[0], "rb") as f:
                    self.answer(f.read(), sType="text/xml")
        elif sPage == "get_software_version.php":
            self.answer(DATA["version"] + "," + DATA["download_url"])
        else:
            self.answer("", 404)


def main():
    oArgs = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    oArgs.add_argument("acs_dir", help="folder of the .acsx files that list.php and get.php serve")
    oArgs.add_argument("--port", type=int, default=8765)
    o = oArgs.parse_args()
    oServer = ThreadingHTTPServer(("127.0.0.1", o.port), Handler)
    oServer.sAcsDir = o.acs_dir
    signal.signal(signal.SIGTERM, lambda *a: sys.exit(0))
    try:
        oServer.serve_forever()
    finally:
        oServer.server_close()


if __name__ == "__main__":
    main()

# The error report's dump server (ERROR_REPORT_URL of CLIENT_SETTING.json): FTP on 127.0.0.1:2121,
# user guest with an empty password, serving run/ftp with its dump/ folder. Needs python3-pyftpdlib
# (Debian), so Debian's /usr/bin/python3 runs it.
import os
from pyftpdlib.authorizers import DummyAuthorizer
from pyftpdlib.handlers import FTPHandler
from pyftpdlib.servers import FTPServer
root = os.path.join(os.path.dirname(os.path.abspath(__file__)), "..", "run", "ftp")
os.makedirs(os.path.join(root, "dump"), exist_ok=True)
FTPHandler.authorizer = DummyAuthorizer()
FTPHandler.authorizer.add_user("guest", "", root, perm="elradfmw")
FTPServer(("127.0.0.1", 2121), FTPHandler).serve_forever()

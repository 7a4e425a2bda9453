#!/usr/bin/env python3
"""Substituto do servidor de licenças com que ProtNt.WebAPI fala: não é o servidor real.

Recusa sempre: cada resposta vem sem contra-chave e com um texto de erro que nomeia a série
recebida. Iniciar: python3 stubs/servidor_licencas.py [porta] (18451 por omissão), em localhost.
"""
import json
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qs


class Recusa(BaseHTTPRequestHandler):
    def do_POST(self):
        campos = parse_qs(self.rfile.read(int(self.headers.get("Content-Length", 0))).decode())
        serie = campos.get("Serie", [""])[0]
        corpo = json.dumps({"ContraChave": "", "MensagemCliente": "",
                            "MensagemErro": "Série %s sem licença para esta operação" % serie}).encode()
        self.send_response(200)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(corpo)))
        self.end_headers()
        self.wfile.write(corpo)


HTTPServer(("localhost", int(sys.argv[1]) if len(sys.argv) > 1 else 18451), Recusa).serve_forever()

#!/usr/bin/env bash
# Stand-in for the WhatsApp gateway's database (the gateway itself is outside the project):
# creates today's queue table Whatsapp.ws_<ddMMyy> with every column that the service's inserts name.
set -euo pipefail
mariadb -uroot <<SQL
CREATE DATABASE IF NOT EXISTS Whatsapp;
CREATE TABLE IF NOT EXISTS Whatsapp.ws_$(date +%d%m%y) (
  Sno INT AUTO_INCREMENT PRIMARY KEY, Dtstamp DATETIME, SType INT, PSno INT, CID VARCHAR(20), Names VARCHAR(100), SID VARCHAR(50),
  Codes VARCHAR(20), MNO VARCHAR(20), MSG TEXT, DrDate DATETIME, UQTY INT, PairStatus CHAR(1), DrType VARCHAR(20), PairCode VARCHAR(20),
  Status CHAR(1), Remarks VARCHAR(300), TroyID VARCHAR(50), imgpath VARCHAR(500), Template VARCHAR(50), V1 VARCHAR(300));
SQL

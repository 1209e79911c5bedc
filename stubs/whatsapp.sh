#!/usr/bin/env bash
# Stand-in for the WhatsApp gateway's database (the gateway itself is outside the project):
# creates today's queue table Whatsapp.ws_<ddMMyy> with every column that the service's inserts name,
# and an event that creates each new day's table while MariaDB runs (event_scheduler is on, see tools/db.sh).
set -euo pipefail
cols="Sno INT AUTO_INCREMENT PRIMARY KEY, Dtstamp DATETIME, SType INT, PSno INT, CID VARCHAR(20), Names VARCHAR(100), SID VARCHAR(50),
  Codes VARCHAR(20), MNO VARCHAR(20), MSG TEXT, DrDate DATETIME, UQTY INT, PairStatus CHAR(1), DrType VARCHAR(20), PairCode VARCHAR(20),
  Status CHAR(1), Remarks VARCHAR(300), TroyID VARCHAR(50), imgpath VARCHAR(500), Template VARCHAR(50), V1 VARCHAR(300)"
mariadb -uroot <<SQL
CREATE DATABASE IF NOT EXISTS Whatsapp;
CREATE TABLE IF NOT EXISTS Whatsapp.ws_$(date +%d%m%y) ($cols);
DELIMITER //
CREATE OR REPLACE EVENT Whatsapp.ws_day ON SCHEDULE EVERY 1 MINUTE DO BEGIN
  SET @ws = CONCAT('CREATE TABLE IF NOT EXISTS Whatsapp.ws_', DATE_FORMAT(CURDATE(), '%d%m%y'), ' ($cols)');
  PREPARE ws FROM @ws; EXECUTE ws; DEALLOCATE PREPARE ws;
END//
DELIMITER ;
SQL

-- The database that every company group shares.
CREATE DATABASE IF NOT EXISTS Gtask_main;
USE Gtask_main;
CREATE TABLE IF NOT EXISTS company (
  Sno INT AUTO_INCREMENT PRIMARY KEY, Code VARCHAR(20), Names VARCHAR(100), UserMode VARCHAR(20), OptionsNoNeed VARCHAR(200), Whatsappflag CHAR(1) DEFAULT 'N');
CREATE TABLE IF NOT EXISTS mob_users (Sno INT AUTO_INCREMENT PRIMARY KEY, CompanySno INT, Mobile VARCHAR(20));

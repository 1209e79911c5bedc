-- The databases of one company group; tools/db.sh replaces GRP with the group code.
CREATE DATABASE IF NOT EXISTS Gtask_GRP;
CREATE DATABASE IF NOT EXISTS Gtask_GRP_doc;
CREATE DATABASE IF NOT EXISTS Gtask_log_GRP;
USE Gtask_GRP;

CREATE TABLE IF NOT EXISTS users (
  Sno INT AUTO_INCREMENT PRIMARY KEY, UserSno INT, Dtstamp DATETIME, Codes VARCHAR(50), Names VARCHAR(100), SName VARCHAR(100),
  PWD VARCHAR(200), UType INT, Status CHAR(1) DEFAULT 'Y', Mobile VARCHAR(20), EMail VARCHAR(100), UsergroupSno INT, GraceHours INT,
  TaskUserType INT, ApkVer VARCHAR(20), NewVersion VARCHAR(20), VerLock INT, ExeDownloadIP VARCHAR(100), Resetflg INT, AdPermission INT,
  lockversion INT, notes VARCHAR(200), LastLogin DATETIME, LoginStatus INT, DeviceID VARCHAR(200), MuserOS VARCHAR(20),
  MNID VARCHAR(500) DEFAULT '', MNID1 VARCHAR(500) DEFAULT '', MobDeviceId VARCHAR(200), MobDeviceId1 VARCHAR(200), OTP VARCHAR(10), OTPDatetime DATETIME,
  AllowSMS INT, AllowMail INT, AllowWhatsapp INT);
CREATE TABLE IF NOT EXISTS sip (Sno INT AUTO_INCREMENT PRIMARY KEY, sip VARCHAR(100));
CREATE TABLE IF NOT EXISTS userdetails (Sno INT AUTO_INCREMENT PRIMARY KEY, MasterSno INT, T_UserType INT, T_MailSno INT, T_LeaveSno INT);
CREATE TABLE IF NOT EXISTS taskcategory (Sno INT AUTO_INCREMENT PRIMARY KEY, Codes VARCHAR(20), Names VARCHAR(100));
CREATE TABLE IF NOT EXISTS task_master (
  Sno INT AUTO_INCREMENT PRIMARY KEY, TaskNo INT, UserSno INT, Dtstamp DATETIME, Laction CHAR(1), AssignDate DATETIME, TaskDate DATE,
  TaskSub VARCHAR(500), Task TEXT, ReminderType VARCHAR(20), ReminderDate DATETIME, LUpdateUsersno INT, Sub_Usersno INT, Grptask VARCHAR(10),
  UNIQUE KEY (TaskNo));
CREATE TABLE IF NOT EXISTS task_details (
  Sno INT AUTO_INCREMENT PRIMARY KEY, UserSno INT, Dtstamp DATETIME, Laction CHAR(1), MasterSno INT, TUserSno INT, AssignDate DATETIME,
  TargetDate DATE, Remarks TEXT, Status CHAR(1), LUpdateUsersno INT);
CREATE TABLE IF NOT EXISTS task_master_h (
  Sno INT, TaskNo INT, UserSno INT, Dtstamp DATETIME, Laction CHAR(1), AssignDate DATETIME, TaskDate DATE, TaskSub VARCHAR(500), Task TEXT,
  ReminderType VARCHAR(20), ReminderDate DATETIME, LUpdateUsersno INT, Sub_Usersno INT, Hstatus CHAR(1));
CREATE TABLE IF NOT EXISTS task_details_h (
  Sno INT, UserSno INT, Dtstamp DATETIME, Laction CHAR(1), MasterSno INT, TUserSno INT, AssignDate DATETIME, TargetDate DATE, Remarks TEXT,
  Status CHAR(1), HStatus CHAR(1), LUpdateUsersno INT);
CREATE TABLE IF NOT EXISTS taskassign (
  Sno INT AUTO_INCREMENT PRIMARY KEY, TaskNo INT, UserSno INT, Dtstamp DATETIME, Laction CHAR(1), AssignDate DATETIME, Task TEXT,
  TargetDate DATE, FTargetDate DATE, Description TEXT, Type INT, TUserSno INT, Status CHAR(1), PospandingReason TEXT, PospandingDate DATE,
  Approved CHAR(1), ApprovedDate DATETIME, PospandCnt INT DEFAULT 0, StatusUpdatedDate DATETIME, Remarks TEXT,
  VerUSno1 INT, VerUDate1 DATETIME, VerUcStatus1 CHAR(1), VerUSno2 INT, VerUDate2 DATETIME, VerUcStatus2 CHAR(1),
  VerUSno3 INT, VerUDate3 DATETIME, VerUcStatus3 CHAR(1), OTP VARCHAR(10), OTPDateTime DATETIME, NODCnt INT, TaskSnoRef INT);
CREATE TABLE IF NOT EXISTS taskassign_h AS SELECT * FROM taskassign WHERE 0;
CREATE TABLE IF NOT EXISTS task_tout (
  Sno INT AUTO_INCREMENT PRIMARY KEY, UserSno INT, Dtstamp DATETIME, Laction CHAR(1), TaskNo INT, Task TEXT, TargetDate DATE, DifCnt INT);
CREATE TABLE IF NOT EXISTS optype (Sno INT AUTO_INCREMENT PRIMARY KEY, Names VARCHAR(100), FrmTime VARCHAR(10), ToTime VARCHAR(10));
CREATE TABLE IF NOT EXISTS sub_users (Sno INT AUTO_INCREMENT PRIMARY KEY, UserSno INT, Dtstamp DATETIME, Names VARCHAR(100), MUsno INT);
CREATE TABLE IF NOT EXISTS crashdetails (
  Sno INT AUTO_INCREMENT PRIMARY KEY, UserSno INT, Dtstamp DATETIME, LAction CHAR(1), CrashDetails TEXT, CrashType VARCHAR(100),
  CrashPage VARCHAR(200), TaskVersion VARCHAR(20), OsType VARCHAR(20));
CREATE TABLE IF NOT EXISTS task_notificationlog (
  Sno INT AUTO_INCREMENT PRIMARY KEY, Dtstamp DATETIME DEFAULT CURRENT_TIMESTAMP, NotifiedUser VARCHAR(200), TaskMasterSno VARCHAR(20),
  ReminderType VARCHAR(50), TaskSub VARCHAR(500), Task TEXT, FromUsersno VARCHAR(20), ImgUrl VARCHAR(500), MessageID VARCHAR(300),
  DeliverySts CHAR(1), DeliveryTime DATETIME, ViewTime DATETIME);
CREATE TABLE IF NOT EXISTS tasknotify (Sno INT AUTO_INCREMENT PRIMARY KEY, DeviceID VARCHAR(200), Message TEXT, ViewCount INT);
CREATE TABLE IF NOT EXISTS taskmobno (Sno INT AUTO_INCREMENT PRIMARY KEY, MobileNo VARCHAR(20), WhatsappUrl VARCHAR(300));
CREATE TABLE IF NOT EXISTS otp_compelte_task (
  Sno INT AUTO_INCREMENT PRIMARY KEY, UserSno INT, Dtstamp DATETIME, Laction CHAR(1), TaskNo INT, FrmUserSno INT, TOUserSno INT,
  OTPSendMobileNo VARCHAR(20), OTP VARCHAR(10), Status CHAR(1));
-- wrong codes counted against each OTP, also in a group's databases made before these columns
ALTER TABLE users ADD COLUMN IF NOT EXISTS OTPTries INT DEFAULT 0;
ALTER TABLE otp_compelte_task ADD COLUMN IF NOT EXISTS Tries INT DEFAULT 0;
CREATE TABLE IF NOT EXISTS gms_noc (Sno INT AUTO_INCREMENT PRIMARY KEY, FrmName VARCHAR(50), ClmName VARCHAR(50), Value VARCHAR(300));
CREATE TABLE IF NOT EXISTS taskpermission (
  Sno INT AUTO_INCREMENT PRIMARY KEY, UserSno INT, Dtstamp DATETIME, ADate DATETIME, Job VARCHAR(50), Type INT, JSTime DATETIME,
  JCTime DATETIME, Sts VARCHAR(10), FrmType VARCHAR(20), Reason VARCHAR(300), MailSendInfo INT DEFAULT 0, Laction CHAR(1), ProjectSno INT, ShiftOptypeSno INT);
CREATE TABLE IF NOT EXISTS projects (Sno INT AUTO_INCREMENT PRIMARY KEY, Names VARCHAR(100));
CREATE TABLE IF NOT EXISTS opentry (Sno INT AUTO_INCREMENT PRIMARY KEY, UserSno INT, Fromdate DATETIME, Optype INT);

DELIMITER //
-- days between FromDate and ToDate (both counted) whose ISO weekday (1 Monday .. 7 Sunday) is WeekDay
CREATE OR REPLACE FUNCTION count_weekdays(FromDate DATETIME, ToDate DATETIME, WeekDay INT) RETURNS INT DETERMINISTIC
BEGIN
  DECLARE d DATE DEFAULT DATE(FromDate);
  DECLARE n INT DEFAULT 0;
  WHILE d <= DATE(ToDate) DO
    IF WEEKDAY(d) + 1 = WeekDay THEN SET n = n + 1; END IF;
    SET d = d + INTERVAL 1 DAY;
  END WHILE;
  RETURN n;
END//

CREATE OR REPLACE PROCEDURE GetHistoryTaskDetails_new(IN pTaskNo VARCHAR(20))
BEGIN
  SET @a = 0;
  SELECT @a := @a + 1 Sno, x.* FROM (
    SELECT m.TaskNo, m.TaskSub, m.Task, ub.Names AssignBy, ut.Names AssignTo, DATE_FORMAT(m.AssignDate, '%d/%m/%y') AssignDate,
      DATE_FORMAT(d.TargetDate, '%d/%m/%y') TargetDate, DATE_FORMAT(d.Dtstamp, '%d/%m/%y') LastUpdatedDate,
      DATEDIFF(d.TargetDate, m.AssignDate) NOD1, DATEDIFF(d.Dtstamp, m.AssignDate) NOD2, IFNULL(d.Remarks, '') Remarks, d.Status,
      IFNULL(uu.Names, ub.Names) LastUpdatedUser, d.Dtstamp
    FROM task_master m
    INNER JOIN (SELECT MasterSno, TUserSno, UserSno, Dtstamp, TargetDate, Remarks, Status, LUpdateUsersno FROM task_details_h
                UNION ALL SELECT MasterSno, TUserSno, UserSno, Dtstamp, TargetDate, Remarks, Status, LUpdateUsersno FROM task_details) d ON d.MasterSno = m.Sno
    INNER JOIN users ub ON ub.Sno = m.UserSno
    INNER JOIN users ut ON ut.Sno = d.TUserSno
    LEFT JOIN users uu ON uu.Sno = d.LUpdateUsersno
    WHERE m.TaskNo = pTaskNo
    ORDER BY ut.Names, d.Dtstamp) x;
END//

CREATE OR REPLACE PROCEDURE GetNotificationList(IN pUSno VARCHAR(20))
BEGIN
  SET @a = 0;
  SELECT @a := @a + 1 SNo, x.* FROM (
    SELECT n.TaskMasterSno Taskno, CONCAT(IFNULL(n.TaskSub, ''), ' ', IFNULL(n.Task, '')) TaskMsg, IFNULL(uf.Names, '') FrmUser,
      IFNULL(ut.Names, '') ToUser, DATE_FORMAT(n.Dtstamp, '%d/%m/%y %H:%i') SendTime, IFNULL(DATE_FORMAT(n.DeliveryTime, '%d/%m/%y %H:%i'), '') DeliveryTime,
      CASE n.DeliverySts WHEN 'D' THEN 'Delivered' WHEN 'R' THEN 'Read' ELSE 'Sent' END DeliveryStatus,
      IFNULL(DATE_FORMAT(n.ViewTime, '%d/%m/%y %H:%i'), '') ViewTime
    FROM task_notificationlog n
    LEFT JOIN users uf ON uf.Sno = n.FromUsersno
    LEFT JOIN users ut ON ut.Sno = n.NotifiedUser
    WHERE n.NotifiedUser = pUSno
    ORDER BY n.Sno DESC) x;
END//
DELIMITER ;

USE Gtask_GRP_doc;
CREATE TABLE IF NOT EXISTS task_userprofile (Sno INT AUTO_INCREMENT PRIMARY KEY, DtStamp DATETIME, UserSno INT, IDP_Img LONGBLOB);
CREATE TABLE IF NOT EXISTS task_images (Sno INT AUTO_INCREMENT PRIMARY KEY, DtStamp DATETIME, UserSno INT, TaskNo INT, Task_Img LONGBLOB);
CREATE TABLE IF NOT EXISTS task_images_path (Sno INT AUTO_INCREMENT PRIMARY KEY, DtStamp DATETIME, UserSno INT, TaskNo INT, Task_Path VARCHAR(500));

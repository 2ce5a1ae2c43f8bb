-- The MySQL schema the servers query, in one database (`game`): the common account database of
-- CommonDatabaseManager (its stored procedures) and the log tables GameLogManager inserts into
-- (table = eGameLogType name, columns = the e<Type>Column names in order). The server info
-- settings (GAME_SERVER_INFO "GameLog", LOBBY_SERVER_INFO "Common") point at this database.
-- Load: mysql -u root < data/sql/schema.sql
CREATE DATABASE IF NOT EXISTS `game` DEFAULT CHARACTER SET utf8mb4;
-- the servers' login on this machine (the "User ID" / "Password" of the settings)
CREATE USER IF NOT EXISTS 'game'@'127.0.0.1' IDENTIFIED BY 'game';
CREATE USER IF NOT EXISTS 'game'@'localhost' IDENTIFIED BY 'game';
GRANT ALL PRIVILEGES ON `game`.* TO 'game'@'127.0.0.1';
GRANT ALL PRIVILEGES ON `game`.* TO 'game'@'localhost';
USE `game`;

-- ---------------------------------------------------------------- common: accounts
CREATE TABLE IF NOT EXISTS `AccountInfo` (
  `PlayerId` VARCHAR(64) NOT NULL PRIMARY KEY,
  `ZAT` TEXT NULL,
  `Lang` VARCHAR(8) NULL,
  `Market` VARCHAR(32) NULL,
  `Country` VARCHAR(8) NULL,
  `NickName` VARCHAR(64) NULL,
  `ShardingIndex` INT NOT NULL DEFAULT 0,
  `ReloadDB` TINYINT NOT NULL DEFAULT 0,
  `WithDraw` TINYINT NOT NULL DEFAULT 0,
  `LastLoginTime` DATETIME NULL,
  `ModTime` DATETIME NULL,
  UNIQUE KEY `UX_AccountInfo_NickName` (`NickName`)
) DEFAULT CHARSET=utf8mb4;

-- the game databases (shards) accounts are spread over, with their account count
CREATE TABLE IF NOT EXISTS `GameDBInfo` (
  `DBIndex` INT NOT NULL PRIMARY KEY,
  `UserCount` INT NOT NULL DEFAULT 0
) DEFAULT CHARSET=utf8mb4;

INSERT IGNORE INTO `GameDBInfo` (`DBIndex`, `UserCount`) VALUES (1, 0);

-- each procedure is replaced in one statement: a load while the servers run leaves every one callable
DELIMITER //

CREATE OR REPLACE PROCEDURE `GetGameDBInfo`()
BEGIN
  SELECT `DBIndex`, `UserCount` FROM `GameDBInfo` ORDER BY `DBIndex`;
END //

CREATE OR REPLACE PROCEDURE `AddGameDBInfoCount`(IN pDBIndex INT)
BEGIN
  UPDATE `GameDBInfo` SET `UserCount` = `UserCount` + 1 WHERE `DBIndex` = pDBIndex;
  SELECT `DBIndex`, `UserCount` FROM `GameDBInfo` ORDER BY `DBIndex`;
END //

-- the account's columns in the order GetAccountDataCallback reads them
CREATE OR REPLACE PROCEDURE `GetAccountInfoByNickName`(IN pNickName VARCHAR(64))
BEGIN
  SELECT `PlayerId`, `ZAT`, `Lang`, `Market`, `Country`, `NickName`, `ShardingIndex`, `ReloadDB`
    FROM `AccountInfo` WHERE `NickName` = pNickName AND `WithDraw` = 0;
END //

CREATE OR REPLACE PROCEDURE `GetAccountInfoByPlayerId`(IN pPlayerId VARCHAR(64))
BEGIN
  SELECT `PlayerId`, `ZAT`, `Lang`, `Market`, `Country`, `NickName`, `ShardingIndex`, `ReloadDB`
    FROM `AccountInfo` WHERE `PlayerId` = pPlayerId AND `WithDraw` = 0;
END //

CREATE OR REPLACE PROCEDURE `GetAccountInfo`(IN pPlayerId VARCHAR(64))
BEGIN
  SELECT `PlayerId`, `ZAT`, `Lang`, `Market`, `Country`, `NickName`, `ShardingIndex`, `ReloadDB`
    FROM `AccountInfo` WHERE `PlayerId` = pPlayerId AND `WithDraw` = 0;
END //

-- pResult 1: the account is written; 0: another account holds the nickname
CREATE OR REPLACE PROCEDURE `SetAccountInfo`(IN pPlayerId VARCHAR(64), IN pZAT TEXT, IN pLang VARCHAR(8), IN pMarket VARCHAR(32),
  IN pCountry VARCHAR(8), IN pNickName VARCHAR(64), IN pShardingIndex INT, OUT pResult INT)
BEGIN
  IF EXISTS (SELECT 1 FROM `AccountInfo` WHERE `NickName` = pNickName AND `PlayerId` <> pPlayerId) THEN
    SET pResult = 0;
  ELSE
    INSERT INTO `AccountInfo` (`PlayerId`, `ZAT`, `Lang`, `Market`, `Country`, `NickName`, `ShardingIndex`, `ModTime`)
      VALUES (pPlayerId, pZAT, pLang, pMarket, pCountry, pNickName, pShardingIndex, NOW())
      ON DUPLICATE KEY UPDATE `ZAT` = pZAT, `Lang` = pLang, `Market` = pMarket, `Country` = pCountry,
        `NickName` = pNickName, `ShardingIndex` = pShardingIndex, `WithDraw` = 0, `ModTime` = NOW();
    SET pResult = 1;
  END IF;
END //

CREATE OR REPLACE PROCEDURE `UpdateLastLoginTime`(IN pPlayerId VARCHAR(64))
BEGIN
  UPDATE `AccountInfo` SET `LastLoginTime` = NOW(), `ModTime` = NOW() WHERE `PlayerId` = pPlayerId;
END //

CREATE OR REPLACE PROCEDURE `WithdrawUser`(IN pPlayerID VARCHAR(64))
BEGIN
  UPDATE `AccountInfo` SET `WithDraw` = 1, `ModTime` = NOW() WHERE `PlayerId` = pPlayerID;
END //

DELIMITER ;

-- ---------------------------------------------------------------- the database relay's values
-- the values that the relay stand-in (stubs/DatabaseRelay) keeps for GameDatabaseManager's and
-- CommonAgentDatabaseManager's requests: by database index, message type (bucket name), user and key
CREATE TABLE IF NOT EXISTS `RelayData` (
  `DatabaseIndex` INT NOT NULL,
  `MessageType` VARCHAR(64) NOT NULL,
  `UserUUID` VARCHAR(128) NOT NULL,
  `UUID` VARCHAR(191) NOT NULL,
  `Value` MEDIUMTEXT NOT NULL,
  PRIMARY KEY (`DatabaseIndex`, `MessageType`, `UserUUID`, `UUID`)
) DEFAULT CHARSET=utf8mb4;

-- ---------------------------------------------------------------- game logs
CREATE TABLE IF NOT EXISTS `ConnectLog` (
  `Id` BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  `EventDate` DATETIME(4) NULL,
  `LogType` TEXT NULL,
  `PlayerKey` TEXT NULL,
  `Device` TEXT NULL,
  `DeviceType` TEXT NULL,
  `NickName` TEXT NULL,
  `AccLevel` TEXT NULL,
  `HeroName` TEXT NULL,
  `HeroLevel` TEXT NULL,
  `HeroLevelExp` TEXT NULL,
  `TotalCrystal` TEXT NULL,
  `TotalGold` TEXT NULL,
  `TotalAP` TEXT NULL,
  `Etc` TEXT NULL
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `GoodsLog` (
  `Id` BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  `EventDate` DATETIME(4) NULL,
  `LogType` TEXT NULL,
  `PlayerKey` TEXT NULL,
  `NickName` TEXT NULL,
  `AccLevel` TEXT NULL,
  `HeroName` TEXT NULL,
  `HeroLevel` TEXT NULL,
  `Reason` TEXT NULL,
  `ChangeCrystal` TEXT NULL,
  `AfterCrystal` TEXT NULL,
  `ChangeGold` TEXT NULL,
  `AfterGold` TEXT NULL,
  `ChangeACrystal` TEXT NULL,
  `AfterACrystal` TEXT NULL,
  `ChangeAP` TEXT NULL,
  `AfterAP` TEXT NULL,
  `ChangeATicket` TEXT NULL,
  `AfterATicket` TEXT NULL,
  `ChangeGCoin` TEXT NULL,
  `AfterGCoin` TEXT NULL,
  `Etc` TEXT NULL
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `ItemLog` (
  `Id` BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  `EventDate` DATETIME(4) NULL,
  `LogType` TEXT NULL,
  `PlayerKey` TEXT NULL,
  `NickName` TEXT NULL,
  `AccLevel` TEXT NULL,
  `HeroName` TEXT NULL,
  `HeroLevel` TEXT NULL,
  `PropertyType` TEXT NULL,
  `ChangeProperty` TEXT NULL,
  `AfterProperty` TEXT NULL,
  `ReasonCode` TEXT NULL,
  `ItemName` TEXT NULL,
  `ItemSerial` TEXT NULL,
  `ItemAmount` TEXT NULL,
  `Etc` TEXT NULL
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `EnchantLog` (
  `Id` BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  `EventDate` DATETIME(4) NULL,
  `LogType` TEXT NULL,
  `PlayerKey` TEXT NULL,
  `NickName` TEXT NULL,
  `AccLevel` TEXT NULL,
  `HeroName` TEXT NULL,
  `HeroLevel` TEXT NULL,
  `ItemName` TEXT NULL,
  `UseItemName` TEXT NULL,
  `UseItemCount` TEXT NULL,
  `AfterItemCount` TEXT NULL,
  `UseGold` TEXT NULL,
  `BeforeLevel` TEXT NULL,
  `AfterLevel` TEXT NULL,
  `BeforeEnhance` TEXT NULL,
  `AfterEnhance` TEXT NULL,
  `BeforeGrade` TEXT NULL,
  `AfterGrade` TEXT NULL,
  `BeforeOption` TEXT NULL,
  `AfterOption` TEXT NULL,
  `UsePrevent` TEXT NULL,
  `Etc` TEXT NULL
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `HeroLog` (
  `Id` BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  `EventDate` DATETIME(4) NULL,
  `LogType` TEXT NULL,
  `PlayerKey` TEXT NULL,
  `NickName` TEXT NULL,
  `AccLevel` TEXT NULL,
  `HeroName` TEXT NULL,
  `HeroLevel` TEXT NULL,
  `SkillName` TEXT NULL,
  `BeforeSkillLevel` TEXT NULL,
  `AfterSkillLevel` TEXT NULL,
  `RemainPoint` TEXT NULL,
  `GetExp` TEXT NULL,
  `Etc` TEXT NULL
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `MasterLog` (
  `Id` BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  `EventDate` DATETIME(4) NULL,
  `LogType` TEXT NULL,
  `PlayerKey` TEXT NULL,
  `NickName` TEXT NULL,
  `MasterName` TEXT NULL,
  `ReasonCode` TEXT NULL,
  `BeforeGrade` TEXT NULL,
  `AfterGrade` TEXT NULL,
  `GetExp` TEXT NULL,
  `BeforeLevel` TEXT NULL,
  `AfterLevel` TEXT NULL,
  `BeforeSLevel` TEXT NULL,
  `AfterSLevel` TEXT NULL,
  `UseGold` TEXT NULL,
  `AfterGold` TEXT NULL,
  `UseSoulstone` TEXT NULL,
  `AfterSoulstone` TEXT NULL,
  `EssenceName` TEXT NULL,
  `UseEssence` TEXT NULL,
  `AfterEssence` TEXT NULL,
  `Potion` TEXT NULL,
  `UsePotion` TEXT NULL,
  `AfterPotion` TEXT NULL,
  `GetPotionExp` TEXT NULL,
  `AfterExp` TEXT NULL,
  `SkillName` TEXT NULL,
  `SkillLevelUp` TEXT NULL,
  `AfterSkillLevel` TEXT NULL,
  `Etc` TEXT NULL
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `StoryLog` (
  `Id` BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  `EventDate` DATETIME(4) NULL,
  `LogType` TEXT NULL,
  `PlayerKey` TEXT NULL,
  `NickName` TEXT NULL,
  `AccLevel` TEXT NULL,
  `HeroName` TEXT NULL,
  `HeroLevel` TEXT NULL,
  `GetHExp` TEXT NULL,
  `AfterHExp` TEXT NULL,
  `AfterHLevel` TEXT NULL,
  `UseAP` TEXT NULL,
  `AfterAP` TEXT NULL,
  `StageGrade` TEXT NULL,
  `StageEpisode` TEXT NULL,
  `StageNo` TEXT NULL,
  `Result` TEXT NULL,
  `Star` TEXT NULL,
  `GetGold` TEXT NULL,
  `AfterGold` TEXT NULL,
  `GetItem` TEXT NULL,
  `GetItemCount` TEXT NULL,
  `ItemGrade` TEXT NULL,
  `Resurrection` TEXT NULL,
  `UseCrystal` TEXT NULL,
  `AfterCrystal` TEXT NULL,
  `DetectBoss` TEXT NULL,
  `BossLevel` TEXT NULL,
  `Etc` TEXT NULL
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `ChallengeLog` (
  `Id` BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  `EventDate` DATETIME(4) NULL,
  `LogType` TEXT NULL,
  `PlayerKey` TEXT NULL,
  `NickName` TEXT NULL,
  `AccLevel` TEXT NULL,
  `HeroName` TEXT NULL,
  `HeroLevel` TEXT NULL,
  `GetHExp` TEXT NULL,
  `AfterHExp` TEXT NULL,
  `AfterHLevel` TEXT NULL,
  `DungeonType` TEXT NULL,
  `UseAP` TEXT NULL,
  `AfterAP` TEXT NULL,
  `StageGrade` TEXT NULL,
  `StageEpisode` TEXT NULL,
  `StageNo` TEXT NULL,
  `Result` TEXT NULL,
  `GetGold` TEXT NULL,
  `AfterGold` TEXT NULL,
  `GetItem` TEXT NULL,
  `GetItemCount` TEXT NULL,
  `ItemGrade` TEXT NULL,
  `Etc` TEXT NULL
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `ArenaLog` (
  `Id` BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  `EventDate` DATETIME(4) NULL,
  `LogType` TEXT NULL,
  `PlayerKey` TEXT NULL,
  `NickName` TEXT NULL,
  `AccLevel` TEXT NULL,
  `HeroName` TEXT NULL,
  `HeroLevel` TEXT NULL,
  `UseATicket` TEXT NULL,
  `AfterATicket` TEXT NULL,
  `Result` TEXT NULL,
  `Win` TEXT NULL,
  `Lose` TEXT NULL,
  `ChangeArenaPoint` TEXT NULL,
  `AfterArenaPoint` TEXT NULL,
  `GetACrystal` TEXT NULL,
  `AfterACrystal` TEXT NULL,
  `TargetNickName` TEXT NULL,
  `Etc` TEXT NULL
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `RaidLog` (
  `Id` BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  `EventDate` DATETIME(4) NULL,
  `LogType` TEXT NULL,
  `PlayerKey` TEXT NULL,
  `NickName` TEXT NULL,
  `AccLevel` TEXT NULL,
  `HeroName` TEXT NULL,
  `HeroLevel` TEXT NULL,
  `BossName` TEXT NULL,
  `BossLevel` TEXT NULL,
  `BossHp` TEXT NULL,
  `BossRemainHp` TEXT NULL,
  `UseAP` TEXT NULL,
  `AfterAP` TEXT NULL,
  `HeroAfterLevel` TEXT NULL,
  `HeroGetExp` TEXT NULL,
  `HeroTotalExp` TEXT NULL,
  `GetGold` TEXT NULL,
  `AfterGold` TEXT NULL,
  `BossDetector` TEXT NULL,
  `Etc` TEXT NULL
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `WBossLog` (
  `Id` BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  `EventDate` DATETIME(4) NULL,
  `LogType` TEXT NULL,
  `PlayerKey` TEXT NULL,
  `NickName` TEXT NULL,
  `AccLevel` TEXT NULL,
  `HeroName` TEXT NULL,
  `HeroLevel` TEXT NULL,
  `TryNo` TEXT NULL,
  `Stage` TEXT NULL,
  `BossName` TEXT NULL,
  `Wave` TEXT NULL,
  `RemainBossHP` TEXT NULL,
  `GetGold` TEXT NULL,
  `AfterGold` TEXT NULL,
  `GetItem` TEXT NULL,
  `GetItemCount` TEXT NULL,
  `ItemGrade` TEXT NULL,
  `Etc` TEXT NULL
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `QuestLog` (
  `Id` BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  `EventDate` DATETIME(4) NULL,
  `LogType` TEXT NULL,
  `PlayerKey` TEXT NULL,
  `NickName` TEXT NULL,
  `AccLevel` TEXT NULL,
  `HeroName` TEXT NULL,
  `HeroLevel` TEXT NULL,
  `MissionNo` TEXT NULL,
  `MissionType` TEXT NULL,
  `Etc` TEXT NULL
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `MailLog` (
  `Id` BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  `EventDate` DATETIME(4) NULL,
  `LogType` TEXT NULL,
  `PlayerKey` TEXT NULL,
  `NickName` TEXT NULL,
  `AccLevel` TEXT NULL,
  `HeroName` TEXT NULL,
  `HeroLevel` TEXT NULL,
  `MailSubject` TEXT NULL,
  `ItemName` TEXT NULL,
  `ItemSerial` TEXT NULL,
  `ItemAmount` TEXT NULL,
  `Etc` TEXT NULL
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `SocialLog` (
  `Id` BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  `EventDate` DATETIME(4) NULL,
  `LogType` TEXT NULL,
  `PlayerKey` TEXT NULL,
  `NickName` TEXT NULL,
  `AccLevel` TEXT NULL,
  `StateFriend` TEXT NULL,
  `TargetNickName` TEXT NULL,
  `Etc` TEXT NULL
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS `BillingLog` (
  `Id` BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  `EventDate` DATETIME(4) NULL,
  `LogType` TEXT NULL,
  `PlayerKey` TEXT NULL,
  `NickName` TEXT NULL,
  `AccLevel` TEXT NULL,
  `HeroName` TEXT NULL,
  `HeroLevel` TEXT NULL,
  `PurchaseDate` TEXT NULL,
  `Store` TEXT NULL,
  `OrderID` TEXT NULL,
  `Product` TEXT NULL,
  `Price` TEXT NULL,
  `Etc` TEXT NULL
) DEFAULT CHARSET=utf8mb4;


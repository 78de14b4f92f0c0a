-- Rp: receivables, payables, prices, rebates and their reports.

-- Receivable 1341 (APMoney), payable 1340 (ARMoney) and write-off 1345 (EraseType '1' receivable, '2' payable; EraseMoney).
-- CloseMoney: settled by gatherings/payments; IsHang: hung; IsClose: settled in full or closed by hand
-- (HandCloseType 1 writes the rest off into HandCloseMoney, 2 keeps it owed); InOutMainID/DscBillCode: the stock bill behind it.
CREATE TABLE Rp_NeedBill (
    NeedBillID INT NOT NULL PRIMARY KEY,
    NeedBillCode VARCHAR(30) NOT NULL,
    BillCode VARCHAR(4) NOT NULL,
    BillDate DATETIME NOT NULL, KjYear INT, Period INT,
    BaccCode VARCHAR(30),
    GPSortCode VARCHAR(30),
    PersonCode VARCHAR(30),
    ARMoney DECIMAL(18,4) NOT NULL DEFAULT 0,
    APMoney DECIMAL(18,4) NOT NULL DEFAULT 0,
    EraseType VARCHAR(10),
    EraseMoney DECIMAL(18,4) NOT NULL DEFAULT 0,
    CloseMoney DECIMAL(18,4) NOT NULL DEFAULT 0,
    HandCloseMoney DECIMAL(18,4) NOT NULL DEFAULT 0,
    HandCloseType TINYINT,
    IsHang TINYINT(1) NOT NULL DEFAULT 0,
    IsClose TINYINT(1) NOT NULL DEFAULT 0,
    InOutMainID INT,
    DscBillCode VARCHAR(4),
    Remark VARCHAR(200), Maker VARCHAR(30), MakeDate DATETIME, Checker VARCHAR(30), CheckDate DATETIME,
    KEY (BillCode, BillDate),
    KEY (BaccCode),
    KEY (InOutMainID)
);

-- Payment 1350 and gathering 1351: the money is in Rp_BackrollBill (CloseBillID), per bank
CREATE TABLE Rp_CloseBill (
    CloseBillID INT NOT NULL PRIMARY KEY,
    CloseBillCode VARCHAR(30) NOT NULL,
    BillCode VARCHAR(4) NOT NULL,
    BillDate DATETIME NOT NULL, KjYear INT, Period INT,
    BaccCode VARCHAR(30),
    GPSortCode VARCHAR(30),
    PersonCode VARCHAR(30),
    InOutMainID INT,
    NeedBillID INT,
    Remark VARCHAR(200), Maker VARCHAR(30), MakeDate DATETIME, Checker VARCHAR(30), CheckDate DATETIME,
    KEY (InOutMainID),
    KEY (NeedBillID)
);

-- The bank journal: one row per bank and bill (BillCode/BillID: the bill that moves the money; BackrollID its ID).
-- StartFlag 1 = bank opening balance 1410. Gy_Bank.MoneyBalance follows it by the triggers below.
CREATE TABLE Rp_BackrollBill (
    BackrollSubID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    BackrollID INT NOT NULL,
    BackrollCode VARCHAR(30),
    BillCode VARCHAR(4),
    BillID INT,
    BillDate DATETIME,
    KjYear INT,
    Period INT,
    BankCode VARCHAR(30) NOT NULL,
    InFundMoney DECIMAL(18,4) NOT NULL DEFAULT 0,
    OutFundMoney DECIMAL(18,4) NOT NULL DEFAULT 0,
    InOutFlag TINYINT(1) NOT NULL DEFAULT 1,
    StartFlag TINYINT(1) NOT NULL DEFAULT 0,
    CloseBillID INT,
    DayChargeBillID INT,
    BackTradeID INT,
    Remark VARCHAR(200), Maker VARCHAR(30), MakeDate DATETIME, Checker VARCHAR(30), CheckDate DATETIME,
    KEY (BackrollID),
    KEY (BankCode, BillDate),
    KEY (CloseBillID),
    KEY (DayChargeBillID)
);

-- Day charges 1390 (money per bank in Rp_BackrollBill.DayChargeBillID) and bank transfers 1420
CREATE TABLE Rp_DayChargeBill (
    DayChargeBillID INT NOT NULL PRIMARY KEY,
    DayChargeBillCode VARCHAR(30) NOT NULL,
    BillDate DATETIME NOT NULL, KjYear INT, Period INT,
    ChargeSortCode VARCHAR(30),
    PersonCode VARCHAR(30),
    Remark VARCHAR(200), Maker VARCHAR(30), MakeDate DATETIME, Checker VARCHAR(30), CheckDate DATETIME
);

CREATE TABLE Rp_BackTradeBill (
    BackTradeID INT NOT NULL PRIMARY KEY,
    BackTradeCode VARCHAR(30) NOT NULL,
    BillDate DATETIME NOT NULL, KjYear INT, Period INT,
    PersonCode VARCHAR(30),
    InBankCode VARCHAR(30),
    OutBankCode VARCHAR(30),
    TradeMoney DECIMAL(18,4) NOT NULL DEFAULT 0,
    Remark VARCHAR(200), Maker VARCHAR(30), MakeDate DATETIME, Checker VARCHAR(30), CheckDate DATETIME
);

-- Opening receivables/payables 1310 per partner and GP sort
CREATE TABLE Rp_StartMain (
    StartMainID INT NOT NULL PRIMARY KEY,
    StartCode VARCHAR(30) NOT NULL,
    BillDate DATETIME NOT NULL,
    PersonCode VARCHAR(30),
    Remark VARCHAR(200), Maker VARCHAR(30), MakeDate DATETIME, Checker VARCHAR(30), CheckDate DATETIME
);

CREATE TABLE Rp_StartSub (
    StartMainID INT NOT NULL,
    StartSubID INT NOT NULL,
    BaccCode VARCHAR(30),
    GPSortCode VARCHAR(30),
    BillMoney DECIMAL(18,4) NOT NULL DEFAULT 0,
    RemarkSub VARCHAR(200),
    PRIMARY KEY (StartMainID, StartSubID),
    KEY (BaccCode)
);

-- Price lists: 1320 purchase price, 1321 sales quotation; in force from EffictDate once checked
CREATE TABLE Rp_PriceMain (
    PriceMainID INT NOT NULL PRIMARY KEY,
    PriceCode VARCHAR(30) NOT NULL,
    BillCode VARCHAR(4) NOT NULL,
    BillDate DATETIME NOT NULL,
    EffictDate DATETIME,
    Remark VARCHAR(200), Maker VARCHAR(30), MakeDate DATETIME, Checker VARCHAR(30), CheckDate DATETIME
);

CREATE TABLE Rp_PriceSub (
    PriceMainID INT NOT NULL,
    PriceSubID INT NOT NULL,
    MaterialCode VARCHAR(30) NOT NULL,
    FixPrice DECIMAL(18,6) NOT NULL DEFAULT 0,
    RemarkSub VARCHAR(200),
    PRIMARY KEY (PriceMainID, PriceSubID),
    KEY (MaterialCode)
);

-- Rebates per unit: 1330 purchase, 1331 sales; in force from EffictDate once checked
CREATE TABLE Rp_ReProfitMain (
    ReProfitMainID INT NOT NULL PRIMARY KEY,
    ReProfitCode VARCHAR(30) NOT NULL,
    BillCode VARCHAR(4) NOT NULL,
    BillDate DATETIME NOT NULL,
    EffictDate DATETIME,
    Remark VARCHAR(200), Maker VARCHAR(30), MakeDate DATETIME, Checker VARCHAR(30), CheckDate DATETIME
);

CREATE TABLE Rp_ReProfitSub (
    ReProfitMainID INT NOT NULL,
    ReProfitSubID INT NOT NULL,
    MaterialCode VARCHAR(30) NOT NULL,
    ReProfitRate DECIMAL(18,6) NOT NULL DEFAULT 0,
    RemarkSub VARCHAR(200),
    PRIMARY KEY (ReProfitMainID, ReProfitSubID),
    KEY (MaterialCode)
);

-- Cost price adjustments 1370: the stock items' cost goes from CostPrice to AdjustPrice
CREATE TABLE Rp_AdjustMain (
    AdjustMainID INT NOT NULL PRIMARY KEY,
    AdjustCode VARCHAR(30),
    BillCode VARCHAR(4) NOT NULL,
    BillDate DATETIME NOT NULL, KjYear INT, Period INT,
    CountermanCode VARCHAR(30),
    Remark VARCHAR(200), Maker VARCHAR(30), MakeDate DATETIME, Checker VARCHAR(30), CheckDate DATETIME
);

CREATE TABLE Rp_AdjustSub (
    AdjustMainID INT NOT NULL,
    AdjustSubID INT NOT NULL,
    MatInCode VARCHAR(61) NOT NULL,
    AdjustPrice DECIMAL(18,6) NOT NULL DEFAULT 0,
    CostPrice DECIMAL(18,6) NOT NULL DEFAULT 0,
    RemarkSub VARCHAR(200),
    PRIMARY KEY (AdjustMainID, AdjustSubID)
);

-- The bank balance follows the journal
CREATE TRIGGER Rp_Tr_BackrollInsert AFTER INSERT ON Rp_BackrollBill FOR EACH ROW
    UPDATE Gy_Bank SET MoneyBalance = MoneyBalance + NEW.InFundMoney - NEW.OutFundMoney WHERE BankCode = NEW.BankCode;
CREATE TRIGGER Rp_Tr_BackrollDelete AFTER DELETE ON Rp_BackrollBill FOR EACH ROW
    UPDATE Gy_Bank SET MoneyBalance = MoneyBalance - OLD.InFundMoney + OLD.OutFundMoney WHERE BankCode = OLD.BankCode;

-- Views: the bills with the names of what they refer to
CREATE VIEW Rp_V_NeedBill AS
SELECT N.*, N.ARMoney + N.APMoney AS NeedMoney, N.ARMoney + N.APMoney - N.CloseMoney - N.HandCloseMoney AS NoCloseMoney,
       B.BaccName, G.GPSortName, P.PersonName, M.UserName AS MakerName, C.UserName AS CheckerName
FROM Rp_NeedBill N LEFT JOIN Gy_Bacc B ON B.BaccCode = N.BaccCode LEFT JOIN Gy_GPSort G ON G.GPSortCode = N.GPSortCode
     LEFT JOIN Gy_Person P ON P.PersonCode = N.PersonCode LEFT JOIN Gy_User M ON M.UserCode = N.Maker
     LEFT JOIN Gy_User C ON C.UserCode = N.Checker;

CREATE VIEW Rp_V_DueFrom AS SELECT * FROM Rp_V_NeedBill WHERE BillCode = '1341';
CREATE VIEW Rp_V_DueTo AS SELECT * FROM Rp_V_NeedBill WHERE BillCode = '1340';
CREATE VIEW Rp_V_Erase AS SELECT * FROM Rp_V_NeedBill WHERE BillCode = '1345';

-- Payments and gatherings; CloseMoney is the money paid out (1350) or taken in (1351)
CREATE VIEW Rp_V_CloseBill AS
SELECT A.*, N.NeedBillCode,
       (SELECT IFNULL(SUM(IF(A.BillCode = '1350', R.OutFundMoney - R.InFundMoney, R.InFundMoney - R.OutFundMoney)), 0)
        FROM Rp_BackrollBill R WHERE R.CloseBillID = A.CloseBillID) AS CloseMoney,
       B.BaccName, G.GPSortName, P.PersonName, M.UserName AS MakerName, C.UserName AS CheckerName
FROM Rp_CloseBill A LEFT JOIN Rp_NeedBill N ON N.NeedBillID = A.NeedBillID
     LEFT JOIN Gy_Bacc B ON B.BaccCode = A.BaccCode LEFT JOIN Gy_GPSort G ON G.GPSortCode = A.GPSortCode
     LEFT JOIN Gy_Person P ON P.PersonCode = A.PersonCode LEFT JOIN Gy_User M ON M.UserCode = A.Maker
     LEFT JOIN Gy_User C ON C.UserCode = A.Checker;

CREATE VIEW Rp_V_Payment AS SELECT * FROM Rp_V_CloseBill WHERE BillCode = '1350';
CREATE VIEW Rp_V_Gathering AS SELECT * FROM Rp_V_CloseBill WHERE BillCode = '1351';

CREATE VIEW Rp_V_DayCharge AS
SELECT D.*, (SELECT IFNULL(SUM(R.OutFundMoney - R.InFundMoney), 0) FROM Rp_BackrollBill R
             WHERE R.DayChargeBillID = D.DayChargeBillID) AS ChargeMoney,
       S.ChargeSortName, P.PersonName, M.UserName AS MakerName, C.UserName AS CheckerName
FROM Rp_DayChargeBill D LEFT JOIN Gy_ChargeSort S ON S.ChargeSortCode = D.ChargeSortCode
     LEFT JOIN Gy_Person P ON P.PersonCode = D.PersonCode LEFT JOIN Gy_User M ON M.UserCode = D.Maker
     LEFT JOIN Gy_User C ON C.UserCode = D.Checker;

CREATE VIEW Rp_V_BackTrade AS
SELECT T.*, P.PersonName, I.BankName AS InBankName, O.BankName AS OutBankName, M.UserName AS MakerName, C.UserName AS CheckerName
FROM Rp_BackTradeBill T LEFT JOIN Gy_Person P ON P.PersonCode = T.PersonCode
     LEFT JOIN Gy_Bank I ON I.BankCode = T.InBankCode LEFT JOIN Gy_Bank O ON O.BankCode = T.OutBankCode
     LEFT JOIN Gy_User M ON M.UserCode = T.Maker LEFT JOIN Gy_User C ON C.UserCode = T.Checker;

-- Bank opening balances 1410: every row, the bill and its banks
CREATE VIEW Rp_V_BankBanlance AS
SELECT R.BackrollID, R.BackrollCode, R.BillDate, R.KjYear, R.Period, R.BankCode, K.BankName, K.BankAccount, R.InFundMoney,
       R.Remark, R.Maker, M.UserName AS MakerName, R.MakeDate, R.Checker, C.UserName AS CheckerName, R.CheckDate
FROM Rp_BackrollBill R LEFT JOIN Gy_Bank K ON K.BankCode = R.BankCode LEFT JOIN Gy_User M ON M.UserCode = R.Maker
     LEFT JOIN Gy_User C ON C.UserCode = R.Checker
WHERE R.StartFlag = 1;

CREATE VIEW Rp_V_BankBanlanceMain AS
SELECT BackrollID, MAX(BackrollCode) AS BackrollCode, MAX(BillDate) AS BillDate, MAX(KjYear) AS KjYear, MAX(Period) AS Period,
       SUM(InFundMoney) AS InFundMoney, MAX(Remark) AS Remark, MAX(Maker) AS Maker, MAX(MakerName) AS MakerName,
       MAX(MakeDate) AS MakeDate, MAX(Checker) AS Checker, MAX(CheckerName) AS CheckerName, MAX(CheckDate) AS CheckDate
FROM Rp_V_BankBanlance GROUP BY BackrollID;

CREATE VIEW Rp_V_BankBanlanceSub AS
SELECT BackrollID, BankCode, BankName, BankAccount, InFundMoney, Remark FROM Rp_V_BankBanlance;

-- Opening receivables/payables 1310
CREATE VIEW Rp_V_BaccBanlanceMain AS
SELECT S.*, P.PersonName, M.UserName AS MakerName, C.UserName AS CheckerName
FROM Rp_StartMain S LEFT JOIN Gy_Person P ON P.PersonCode = S.PersonCode LEFT JOIN Gy_User M ON M.UserCode = S.Maker
     LEFT JOIN Gy_User C ON C.UserCode = S.Checker;

CREATE VIEW Rp_V_BaccBanlanceSub AS
SELECT S.*, B.BaccName, B.BaccType, G.GPSortName
FROM Rp_StartSub S LEFT JOIN Gy_Bacc B ON B.BaccCode = S.BaccCode LEFT JOIN Gy_GPSort G ON G.GPSortCode = S.GPSortCode;

CREATE VIEW Rp_V_BaccBanlance AS
SELECT M.*, S.StartSubID, S.BaccCode, S.BaccName, S.BaccType, S.GPSortCode, S.GPSortName, S.BillMoney, S.RemarkSub
FROM Rp_V_BaccBanlanceMain M JOIN Rp_V_BaccBanlanceSub S ON S.StartMainID = M.StartMainID;

-- What each partner owes (customers) or is owed (suppliers), per GP sort: opening + bills - settled - written off
CREATE VIEW Rp_V_BaccOwe AS
SELECT T.BaccCode, B.BaccName, B.BaccType, T.GPSortCode, SUM(T.StartMoney) AS StartMoney, SUM(T.NeedMoney) AS NeedMoney,
       SUM(T.CloseMoney) AS CloseMoney, SUM(T.EraseMoney) AS EraseMoney,
       SUM(T.StartMoney + T.NeedMoney - T.CloseMoney - T.EraseMoney) AS OweMoney
FROM (SELECT BaccCode, GPSortCode, BillMoney AS StartMoney, 0 AS NeedMoney, 0 AS CloseMoney, 0 AS EraseMoney FROM Rp_StartSub
      UNION ALL
      SELECT BaccCode, GPSortCode, 0, ARMoney + APMoney, 0, EraseMoney + HandCloseMoney FROM Rp_NeedBill
      UNION ALL
      SELECT BaccCode, GPSortCode, 0, 0, CloseMoney, 0 FROM Rp_V_CloseBill) T
     LEFT JOIN Gy_Bacc B ON B.BaccCode = T.BaccCode
GROUP BY T.BaccCode, B.BaccName, B.BaccType, T.GPSortCode;

-- Price and rebate bills: main, sub, and both flattened
CREATE VIEW Rp_V_PriceMain AS
SELECT A.*, M.UserName AS MakerName, C.UserName AS CheckerName
FROM Rp_PriceMain A LEFT JOIN Gy_User M ON M.UserCode = A.Maker LEFT JOIN Gy_User C ON C.UserCode = A.Checker;

CREATE VIEW Rp_V_PriceSub AS
SELECT S.*, A.BillCode, I.MaterialName, I.Model, I.MaterialSortCode, I.UnitCode, U.UnitName
FROM Rp_PriceSub S JOIN Rp_PriceMain A ON A.PriceMainID = S.PriceMainID LEFT JOIN Gy_MaterialInfo I ON I.MaterialCode = S.MaterialCode
     LEFT JOIN Gy_Unit U ON U.UnitCode = I.UnitCode;

CREATE VIEW Rp_V_SellPriceMain AS SELECT * FROM Rp_V_PriceMain WHERE BillCode = '1321';
CREATE VIEW Rp_V_SellPriceSub AS SELECT * FROM Rp_V_PriceSub WHERE BillCode = '1321';
CREATE VIEW Rp_V_StockPriceMain AS SELECT * FROM Rp_V_PriceMain WHERE BillCode = '1320';
CREATE VIEW Rp_V_StockPriceSub AS SELECT * FROM Rp_V_PriceSub WHERE BillCode = '1320';
CREATE VIEW Rp_V_SellPrice AS
SELECT M.*, S.PriceSubID, S.MaterialCode, S.MaterialName, S.Model, S.MaterialSortCode, S.UnitName, S.FixPrice, S.RemarkSub
FROM Rp_V_SellPriceMain M JOIN Rp_V_SellPriceSub S ON S.PriceMainID = M.PriceMainID;
CREATE VIEW Rp_V_StockPrice AS
SELECT M.*, S.PriceSubID, S.MaterialCode, S.MaterialName, S.Model, S.MaterialSortCode, S.UnitName, S.FixPrice, S.RemarkSub
FROM Rp_V_StockPriceMain M JOIN Rp_V_StockPriceSub S ON S.PriceMainID = M.PriceMainID;

CREATE VIEW Rp_V_ReProfitMain AS
SELECT A.*, M.UserName AS MakerName, C.UserName AS CheckerName
FROM Rp_ReProfitMain A LEFT JOIN Gy_User M ON M.UserCode = A.Maker LEFT JOIN Gy_User C ON C.UserCode = A.Checker;

CREATE VIEW Rp_V_ReProfitSub AS
SELECT S.*, A.BillCode, I.MaterialName, I.Model, I.MaterialSortCode, I.UnitCode, U.UnitName
FROM Rp_ReProfitSub S JOIN Rp_ReProfitMain A ON A.ReProfitMainID = S.ReProfitMainID
     LEFT JOIN Gy_MaterialInfo I ON I.MaterialCode = S.MaterialCode LEFT JOIN Gy_Unit U ON U.UnitCode = I.UnitCode;

CREATE VIEW Rp_V_SellReProfitMain AS SELECT * FROM Rp_V_ReProfitMain WHERE BillCode = '1331';
CREATE VIEW Rp_V_SellReProfitSub AS SELECT * FROM Rp_V_ReProfitSub WHERE BillCode = '1331';
CREATE VIEW Rp_V_StockReProfitMain AS SELECT * FROM Rp_V_ReProfitMain WHERE BillCode = '1330';
CREATE VIEW Rp_V_StockReProfitSub AS SELECT * FROM Rp_V_ReProfitSub WHERE BillCode = '1330';
CREATE VIEW Rp_V_SellReProfit AS
SELECT M.*, S.ReProfitSubID, S.MaterialCode, S.MaterialName, S.Model, S.MaterialSortCode, S.UnitName, S.ReProfitRate, S.RemarkSub
FROM Rp_V_SellReProfitMain M JOIN Rp_V_SellReProfitSub S ON S.ReProfitMainID = M.ReProfitMainID;
CREATE VIEW Rp_V_StockReProfit AS
SELECT M.*, S.ReProfitSubID, S.MaterialCode, S.MaterialName, S.Model, S.MaterialSortCode, S.UnitName, S.ReProfitRate, S.RemarkSub
FROM Rp_V_StockReProfitMain M JOIN Rp_V_StockReProfitSub S ON S.ReProfitMainID = M.ReProfitMainID;

-- Cost price adjustments 1370
CREATE VIEW Rp_V_StockPriceAdJustMain AS
SELECT A.*, P.PersonName AS CountermanName, M.UserName AS MakerName, C.UserName AS CheckerName
FROM Rp_AdjustMain A LEFT JOIN Gy_Person P ON P.PersonCode = A.CountermanCode LEFT JOIN Gy_User M ON M.UserCode = A.Maker
     LEFT JOIN Gy_User C ON C.UserCode = A.Checker;

CREATE VIEW Rp_V_StockPriceAdJustSub AS
SELECT S.*, G.MaterialCode, G.ColorCode, K.ColorName, I.MaterialName, I.Model, U.UnitName
FROM Rp_AdjustSub S LEFT JOIN Gy_Material G ON G.MatInCode = S.MatInCode LEFT JOIN Gy_MaterialInfo I ON I.MaterialCode = G.MaterialCode
     LEFT JOIN Gy_Color K ON K.ColorCode = G.ColorCode LEFT JOIN Gy_Unit U ON U.UnitCode = I.UnitCode;

CREATE VIEW Rp_V_StockPriceAdJust AS
SELECT M.*, S.AdjustSubID, S.MatInCode, S.MaterialCode, S.ColorCode, S.ColorName, S.MaterialName, S.Model, S.UnitName,
       S.AdjustPrice, S.CostPrice, S.RemarkSub
FROM Rp_V_StockPriceAdJustMain M JOIN Rp_V_StockPriceAdJustSub S ON S.AdjustMainID = M.AdjustMainID;

DELIMITER //
-- The price (1320/1321) or rebate rate (1330/1331) of a material in force at a date: the latest checked bill
-- effective by then, else the material's own price (rebate 0)
CREATE FUNCTION Rp_Fn_GetQuote(pBillCode VARCHAR(4), pMaterialCode VARCHAR(30), pDate DATETIME) RETURNS DECIMAL(18,6)
READS SQL DATA
BEGIN
    DECLARE vValue DECIMAL(18,6);
    IF pBillCode IN ('1320', '1321') THEN
        SELECT S.FixPrice INTO vValue FROM Rp_PriceSub S JOIN Rp_PriceMain M ON M.PriceMainID = S.PriceMainID
        WHERE M.BillCode = pBillCode AND S.MaterialCode = pMaterialCode AND IFNULL(M.Checker, '') NOT IN ('', 'null')
          AND IFNULL(M.EffictDate, M.BillDate) <= pDate
        ORDER BY IFNULL(M.EffictDate, M.BillDate) DESC, M.PriceMainID DESC, S.PriceSubID DESC LIMIT 1;
        IF vValue IS NULL THEN
            SELECT IF(pBillCode = '1321', SellPrice, PurPrice) INTO vValue FROM Gy_MaterialInfo WHERE MaterialCode = pMaterialCode;
        END IF;
    ELSE
        SELECT S.ReProfitRate INTO vValue FROM Rp_ReProfitSub S JOIN Rp_ReProfitMain M ON M.ReProfitMainID = S.ReProfitMainID
        WHERE M.BillCode = pBillCode AND S.MaterialCode = pMaterialCode AND IFNULL(M.Checker, '') NOT IN ('', 'null')
          AND IFNULL(M.EffictDate, M.BillDate) <= pDate
        ORDER BY IFNULL(M.EffictDate, M.BillDate) DESC, M.ReProfitMainID DESC, S.ReProfitSubID DESC LIMIT 1;
    END IF;
    RETURN IFNULL(vValue, 0);
END //
DELIMITER ;

-- The material picker of the price and rebate bills, with the prices and rates in force today
CREATE VIEW Rp_V_MatertialRefer AS
SELECT I.MaterialSortCode, S.MaterialSortName, I.MaterialCode, I.MaterialName, I.Model, I.UnitCode, U.UnitName,
       Rp_Fn_GetQuote('1321', I.MaterialCode, NOW()) AS SellPrice, Rp_Fn_GetQuote('1320', I.MaterialCode, NOW()) AS PurPrice,
       Rp_Fn_GetQuote('1331', I.MaterialCode, NOW()) AS SellReProfitRate,
       Rp_Fn_GetQuote('1330', I.MaterialCode, NOW()) AS StockReProfitRate
FROM Gy_MaterialInfo I LEFT JOIN Gy_MaterialSort S ON S.MaterialSortCode = I.MaterialSortCode
     LEFT JOIN Gy_Unit U ON U.UnitCode = I.UnitCode
WHERE IFNULL(I.StopFlag, 0) = 0;

DELIMITER //
-- What every bill procedure checks first: the bill exists for check/uncheck, a checked bill is neither changed
-- nor checked again, an unchecked one not unchecked. The bill: pKey = pID in pMain (and its BillCode when given).
CREATE PROCEDURE Rp_Sp_BillState(pMain VARCHAR(64), pKey VARCHAR(64), pID INT, pBillCode VARCHAR(4), pOption INT)
BEGIN
    SET @RpWhere = CONCAT(pKey, ' = ', IFNULL(pID, 0), IF(pBillCode IS NULL, '', CONCAT(' AND BillCode = ', QUOTE(pBillCode))));
    SET @RpSql = CONCAT('SELECT COUNT(*), IFNULL(MAX(Checker), '''') NOT IN ('''', ''null'') INTO @RpFound, @RpChecked FROM ',
                        pMain, ' WHERE ', @RpWhere);
    PREPARE RpStatement FROM @RpSql;
    EXECUTE RpStatement;
    DEALLOCATE PREPARE RpStatement;
    IF @RpFound = 0 AND pOption IN (3, 4) THEN
        SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = '该单据不存在,可能已被其他用户删除！';
    ELSEIF @RpChecked AND pOption = 2 THEN
        SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = '当前单据已审核,不能修改！';
    ELSEIF @RpChecked AND pOption = 3 THEN
        SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = '当前单据已审核！';
    ELSEIF NOT @RpChecked AND pOption IN (4, 5, 6, 7) THEN
        SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = '当前单据未审核！';
    END IF;
END //

-- Actions 2 (delete the bill: pSub rows, then pMain), 3 (check) and 4 (uncheck) of every bill, after Rp_Sp_BillState
CREATE PROCEDURE Rp_Sp_BillAction(pMain VARCHAR(64), pSub VARCHAR(64), pKey VARCHAR(64), pID INT, pBillCode VARCHAR(4),
                                  pOption INT, pChecker VARCHAR(30), pCheckDate DATETIME)
BEGIN
    CALL Rp_Sp_BillState(pMain, pKey, pID, pBillCode, pOption);
    IF pOption = 2 AND pSub IS NOT NULL THEN
        SET @RpSql = CONCAT('DELETE FROM ', pSub, ' WHERE ', pKey, ' = ', IFNULL(pID, 0));
        PREPARE RpStatement FROM @RpSql;
        EXECUTE RpStatement;
        DEALLOCATE PREPARE RpStatement;
    END IF;
    IF pOption IN (2, 3, 4) THEN
        SET @RpChecker = pChecker, @RpCheckDate = pCheckDate;
        SET @RpSql = CONCAT(IF(pOption = 2, 'DELETE FROM ', 'UPDATE '), pMain,
                            IF(pOption = 3, ' SET Checker = @RpChecker, CheckDate = @RpCheckDate', ''),
                            IF(pOption = 4, ' SET Checker = NULL, CheckDate = NULL', ''), ' WHERE ', @RpWhere);
        PREPARE RpStatement FROM @RpSql;
        EXECUTE RpStatement;
        DEALLOCATE PREPARE RpStatement;
    END IF;
END //

-- The bank rows of a payment (pIn 0) or gathering (pIn 1) from the #Rp_BankInfo split
CREATE PROCEDURE Rp_Sp_CloseBillPost(pCloseBillID INT, pIn INT)
BEGIN
    INSERT INTO Rp_BackrollBill (BackrollID, BackrollCode, BillCode, BillID, BillDate, KjYear, Period, BankCode,
                                 InFundMoney, OutFundMoney, InOutFlag, CloseBillID, Remark, Maker, MakeDate)
    SELECT C.CloseBillID, C.CloseBillCode, C.BillCode, C.CloseBillID, C.BillDate, C.KjYear, C.Period, T.BankCode,
           IF(pIn = 1, SUM(T.TradeMoney), 0), IF(pIn = 1, 0, SUM(T.TradeMoney)), pIn, C.CloseBillID, C.Remark, C.Maker, C.MakeDate
    FROM Rp_CloseBill C JOIN tmp_Rp_BankInfo T
    WHERE C.CloseBillID = pCloseBillID
    GROUP BY T.BankCode HAVING SUM(T.TradeMoney) <> 0;
END //

-- Refuses to settle more of a receivable/payable than is open (pMoney: the amount about to be settled)
CREATE PROCEDURE Rp_Sp_NeedBillOpen(pNeedBillID INT, pMoney DECIMAL(18,4))
BEGIN
    DECLARE vOpen DECIMAL(18,4);
    SELECT ARMoney + APMoney - CloseMoney - HandCloseMoney INTO vOpen FROM Rp_NeedBill
    WHERE NeedBillID = pNeedBillID AND BillCode IN ('1340', '1341');
    IF pMoney > vOpen THEN
        SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = '结算金额不能大于未结算金额！';
    END IF;
END //

-- Sums the settlements of a receivable/payable into CloseMoney; settled in full (or closed by hand) means closed
CREATE PROCEDURE Rp_Sp_NeedBillSum(pNeedBillID INT)
BEGIN
    UPDATE Rp_NeedBill N SET N.CloseMoney =
        (SELECT IFNULL(SUM(ABS(R.InFundMoney - R.OutFundMoney)), 0) FROM Rp_BackrollBill R
         JOIN Rp_CloseBill C ON C.CloseBillID = R.CloseBillID WHERE C.NeedBillID = N.NeedBillID)
    WHERE N.NeedBillID = pNeedBillID AND N.BillCode IN ('1340', '1341');
    UPDATE Rp_NeedBill SET IsClose = HandCloseType IS NOT NULL OR (ARMoney + APMoney <> 0 AND CloseMoney >= ARMoney + APMoney)
    WHERE NeedBillID = pNeedBillID AND BillCode IN ('1340', '1341');
END //

-- Receivable 1341 / payable 1340: 1 post (the source bill's code), 2 reverse and delete, 3 check, 4 uncheck,
-- 5 settle from #Rp_BankInfo into a new gathering 1351 / payment 1350, 6 hang, 7 close by hand (pHandCloseType)
CREATE PROCEDURE Rp_Sp_NeedBillAction(pBillCode VARCHAR(4), pNeedBillID INT, pOption INT, pChecker VARCHAR(30), pCheckDate DATETIME,
                                      pUserCode VARCHAR(30), pBillDate DATETIME, pHandCloseType INT, pAccountmanCode VARCHAR(30))
BEGIN
    DECLARE vSerial, vCloseBillID INT DEFAULT 0;
    DECLARE vMoney DECIMAL(18,4);
    DECLARE vCloseCode VARCHAR(4) DEFAULT IF(pBillCode = '1341', '1351', '1350');
    DECLARE vCloseBillCode VARCHAR(30);
    CALL Rp_Sp_BillState('Rp_NeedBill', 'NeedBillID', pNeedBillID, pBillCode, pOption);
    IF pOption IN (4, 5, 6, 7) AND EXISTS (SELECT 1 FROM Rp_NeedBill WHERE NeedBillID = pNeedBillID AND IsClose = 1) THEN
        SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = '当前单据已关闭！';
    ELSEIF pOption = 4 AND EXISTS (SELECT 1 FROM Rp_NeedBill WHERE NeedBillID = pNeedBillID AND CloseMoney <> 0) THEN
        SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = '当前单据已结算,不能弃审！';
    END IF;
    CASE pOption
    WHEN 1 THEN
        UPDATE Rp_NeedBill N JOIN Gy_InOutMain I ON I.InOutMainID = N.InOutMainID SET N.DscBillCode = I.BillCode
        WHERE N.NeedBillID = pNeedBillID;
    WHEN 5 THEN
        SELECT IFNULL(SUM(TradeMoney), 0) INTO vMoney FROM tmp_Rp_BankInfo;
        IF vMoney <= 0 THEN
            SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = '结算金额必须大于零！';
        END IF;
        CALL Rp_Sp_NeedBillOpen(pNeedBillID, vMoney);
        SET pBillDate = IFNULL(pBillDate, NOW());
        -- a new bill ID and number, as Gy_Sp_GetIdCode gives them
        UPDATE Gy_BillId SET LastID = LastID + 1;
        SELECT LastID INTO vCloseBillID FROM Gy_BillId;
        SELECT IFNULL(MAX(Serial), 0) + 1 INTO vSerial FROM Gy_BillSerial WHERE BillCode = vCloseCode AND BillDate = DATE(pBillDate);
        INSERT INTO Gy_BillSerial (BillCode, BillDate, Serial) VALUES (vCloseCode, DATE(pBillDate), vSerial)
            ON DUPLICATE KEY UPDATE Serial = vSerial;
        SELECT CONCAT(BillPrefix, DATE_FORMAT(pBillDate, '%Y%m%d'), LPAD(vSerial, 3, '0')) INTO vCloseBillCode
        FROM Gy_Bill WHERE BillCode = vCloseCode;
        INSERT INTO Rp_CloseBill (CloseBillID, CloseBillCode, BillCode, BillDate, KjYear, Period, BaccCode, GPSortCode, PersonCode,
                                  InOutMainID, NeedBillID, Remark, Maker, MakeDate)
        SELECT vCloseBillID, vCloseBillCode, vCloseCode, pBillDate, IFNULL(K.KjYear, YEAR(pBillDate)), IFNULL(K.Period, MONTH(pBillDate)),
               N.BaccCode, N.GPSortCode, IFNULL(pAccountmanCode, N.PersonCode), N.InOutMainID, N.NeedBillID, N.NeedBillCode,
               pUserCode, NOW()
        FROM Rp_NeedBill N LEFT JOIN Gy_Kjrlb K ON pBillDate BETWEEN K.BeginDate AND K.EndDate
        WHERE N.NeedBillID = pNeedBillID;
        CALL Rp_Sp_CloseBillPost(vCloseBillID, pBillCode = '1341');
        UPDATE Rp_NeedBill SET IsHang = 0 WHERE NeedBillID = pNeedBillID;
        CALL Rp_Sp_NeedBillSum(pNeedBillID);
    WHEN 6 THEN
        UPDATE Rp_NeedBill SET IsHang = 1 WHERE NeedBillID = pNeedBillID;
    WHEN 7 THEN
        UPDATE Rp_NeedBill SET IsClose = 1, IsHang = 0, HandCloseType = IFNULL(pHandCloseType, 1),
               HandCloseMoney = IF(IFNULL(pHandCloseType, 1) = 1, ARMoney + APMoney - CloseMoney, 0)
        WHERE NeedBillID = pNeedBillID;
    ELSE
        CALL Rp_Sp_BillAction('Rp_NeedBill', NULL, 'NeedBillID', pNeedBillID, pBillCode, pOption, pChecker, pCheckDate);
        UPDATE Rp_NeedBill SET IsHang = 0 WHERE NeedBillID = pNeedBillID AND pOption = 4;
    END CASE;
END //

CREATE PROCEDURE Rp_Sp_DueFromAction(pNeedBillID INT, pOption INT, pChecker VARCHAR(30), pCheckDate DATETIME,
                                     pUserCode VARCHAR(30), pBillDate DATETIME, pHandCloseType INT, pAccountmanCode VARCHAR(30))
BEGIN
    CALL Rp_Sp_NeedBillAction('1341', pNeedBillID, pOption, pChecker, pCheckDate, pUserCode, pBillDate, pHandCloseType, pAccountmanCode);
END //

CREATE PROCEDURE Rp_Sp_DueToAction(pNeedBillID INT, pOption INT, pChecker VARCHAR(30), pCheckDate DATETIME,
                                   pUserCode VARCHAR(30), pBillDate DATETIME, pHandCloseType INT, pAccountmanCode VARCHAR(30))
BEGIN
    CALL Rp_Sp_NeedBillAction('1340', pNeedBillID, pOption, pChecker, pCheckDate, pUserCode, pBillDate, pHandCloseType, pAccountmanCode);
END //

-- Write-off 1345: the partner's open amount goes down by EraseMoney (Rp_V_BaccOwe)
CREATE PROCEDURE Rp_Sp_EraseAction(pNeedBillID INT, pOption INT, pChecker VARCHAR(30), pCheckDate DATETIME)
BEGIN
    CALL Rp_Sp_BillAction('Rp_NeedBill', NULL, 'NeedBillID', pNeedBillID, '1345', pOption, pChecker, pCheckDate);
END //

-- Before a manual close: ResultType 1 asks yes/no (yes: close, writing the rest off), 2 asks yes/no/cancel
-- (yes: close keeping the rest owed, no: write it off), 3 only tells why the bill cannot be closed
CREATE PROCEDURE Rp_Sp_NeedBillHandCloseJudge(pBillCode VARCHAR(4), pNeedBillID INT)
BEGIN
    SELECT CASE WHEN N.NeedBillID IS NULL OR IFNULL(N.Checker, '') IN ('', 'null') OR N.IsClose = 1 THEN 3
                WHEN N.CloseMoney = 0 THEN 1 ELSE 2 END AS ResultType,
           CASE WHEN N.NeedBillID IS NULL THEN '该单据不存在,可能已被其他用户删除！'
                WHEN IFNULL(N.Checker, '') IN ('', 'null') THEN '当前单据未审核,不能关闭！'
                WHEN N.IsClose = 1 THEN '当前单据已关闭！'
                WHEN N.CloseMoney = 0 THEN CONCAT('该单据尚未结算,关闭后未结算金额', FORMAT(N.ARMoney + N.APMoney, 2), '将冲销,确定关闭吗？')
                ELSE CONCAT('该单据已结算', FORMAT(N.CloseMoney, 2), ',未结算', FORMAT(N.ARMoney + N.APMoney - N.CloseMoney, 2),
                            '。是:保留未结算金额并关闭；否:冲销未结算金额并关闭') END AS ResultMessage
    FROM (SELECT 1 AS One) O LEFT JOIN Rp_NeedBill N ON N.NeedBillID = pNeedBillID AND N.BillCode = pBillCode;
END //

CREATE PROCEDURE Rp_Sp_DueFromGatheringHandCloseJudgeAction(pNeedBillID INT)
BEGIN
    CALL Rp_Sp_NeedBillHandCloseJudge('1341', pNeedBillID);
END //

CREATE PROCEDURE Rp_Sp_DueToPaymentHandCloseJudgeAction(pNeedBillID INT)
BEGIN
    CALL Rp_Sp_NeedBillHandCloseJudge('1340', pNeedBillID);
END //

-- Payment 1350 / gathering 1351: 1 books the #Rp_BankInfo split per bank and settles the need bill it names,
-- 2 reverses and deletes, 3 check, 4 uncheck
CREATE PROCEDURE Rp_Sp_CloseBillAction(pBillCode VARCHAR(4), pCloseBillID INT, pOption INT, pChecker VARCHAR(30), pCheckDate DATETIME)
BEGIN
    DECLARE vNeedBillID INT;
    DECLARE vMoney DECIMAL(18,4);
    SELECT MAX(NeedBillID) INTO vNeedBillID FROM Rp_CloseBill WHERE CloseBillID = pCloseBillID AND BillCode = pBillCode;
    CALL Rp_Sp_BillAction('Rp_CloseBill', NULL, 'CloseBillID', pCloseBillID, pBillCode, pOption, pChecker, pCheckDate);
    IF pOption = 1 THEN
        SELECT IFNULL(SUM(TradeMoney), 0) INTO vMoney FROM tmp_Rp_BankInfo;
        CALL Rp_Sp_NeedBillOpen(vNeedBillID, vMoney);
        CALL Rp_Sp_CloseBillPost(pCloseBillID, pBillCode = '1351');
    ELSEIF pOption = 2 THEN
        DELETE FROM Rp_BackrollBill WHERE CloseBillID = pCloseBillID;
    END IF;
    CALL Rp_Sp_NeedBillSum(vNeedBillID);
END //

CREATE PROCEDURE Rp_Sp_PaymentAction(pCloseBillID INT, pOption INT, pChecker VARCHAR(30), pCheckDate DATETIME)
BEGIN
    CALL Rp_Sp_CloseBillAction('1350', pCloseBillID, pOption, pChecker, pCheckDate);
END //

CREATE PROCEDURE Rp_Sp_GatheringAction(pCloseBillID INT, pOption INT, pChecker VARCHAR(30), pCheckDate DATETIME)
BEGIN
    CALL Rp_Sp_CloseBillAction('1351', pCloseBillID, pOption, pChecker, pCheckDate);
END //

-- Day charge 1390: 1 pays the #Rp_BankInfo split out of the banks, 2 takes it back and deletes the bill
CREATE PROCEDURE Rp_Sp_DayChargeAction(pDayChargeBillID INT, pOption INT, pChecker VARCHAR(30), pCheckDate DATETIME)
BEGIN
    CALL Rp_Sp_BillAction('Rp_DayChargeBill', NULL, 'DayChargeBillID', pDayChargeBillID, NULL, pOption, pChecker, pCheckDate);
    IF pOption = 1 THEN
        INSERT INTO Rp_BackrollBill (BackrollID, BackrollCode, BillCode, BillID, BillDate, KjYear, Period, BankCode,
                                     OutFundMoney, InOutFlag, DayChargeBillID, Remark, Maker, MakeDate)
        SELECT D.DayChargeBillID, D.DayChargeBillCode, '1390', D.DayChargeBillID, D.BillDate, D.KjYear, D.Period, T.BankCode,
               SUM(T.TradeMoney), 0, D.DayChargeBillID, D.Remark, D.Maker, D.MakeDate
        FROM Rp_DayChargeBill D JOIN tmp_Rp_BankInfo T
        WHERE D.DayChargeBillID = pDayChargeBillID
        GROUP BY T.BankCode HAVING SUM(T.TradeMoney) <> 0;
    ELSEIF pOption = 2 THEN
        DELETE FROM Rp_BackrollBill WHERE DayChargeBillID = pDayChargeBillID;
    END IF;
END //

-- Bank transfer 1420: 1 moves TradeMoney out of OutBankCode into InBankCode
CREATE PROCEDURE Rp_Sp_BackTradeAction(pBackTradeID INT, pOption INT, pChecker VARCHAR(30), pCheckDate DATETIME)
BEGIN
    CALL Rp_Sp_BillAction('Rp_BackTradeBill', NULL, 'BackTradeID', pBackTradeID, NULL, pOption, pChecker, pCheckDate);
    IF pOption = 1 THEN
        INSERT INTO Rp_BackrollBill (BackrollID, BackrollCode, BillCode, BillID, BillDate, KjYear, Period, BankCode,
                                     InFundMoney, OutFundMoney, InOutFlag, BackTradeID, Remark, Maker, MakeDate)
        SELECT T.BackTradeID, T.BackTradeCode, '1420', T.BackTradeID, T.BillDate, T.KjYear, T.Period, IF(D.N = 1, T.InBankCode, T.OutBankCode),
               IF(D.N = 1, T.TradeMoney, 0), IF(D.N = 1, 0, T.TradeMoney), D.N, T.BackTradeID, T.Remark, T.Maker, T.MakeDate
        FROM Rp_BackTradeBill T JOIN (SELECT 0 AS N UNION ALL SELECT 1) D
        WHERE T.BackTradeID = pBackTradeID;
    ELSEIF pOption = 2 THEN
        DELETE FROM Rp_BackrollBill WHERE BackTradeID = pBackTradeID;
    END IF;
END //

-- Bank opening balances 1410: the journal rows are the bill (StartFlag 1); 1 marks them as the bill's rows
CREATE PROCEDURE Rp_Sp_BankBanlanceAction(pBackrollID INT, pOption INT, pChecker VARCHAR(30), pCheckDate DATETIME)
BEGIN
    UPDATE Rp_BackrollBill SET BillCode = '1410', BillID = BackrollID WHERE BackrollID = pBackrollID AND StartFlag = 1;
    CALL Rp_Sp_BillAction('Rp_BackrollBill', NULL, 'BackrollID', pBackrollID, '1410', pOption, pChecker, pCheckDate);
END //

-- Opening receivables/payables 1310 (owed amounts in Rp_V_BaccOwe)
CREATE PROCEDURE Rp_Sp_BaccBanlanceAction(pStartMainID INT, pOption INT, pChecker VARCHAR(30), pCheckDate DATETIME)
BEGIN
    CALL Rp_Sp_BillAction('Rp_StartMain', 'Rp_StartSub', 'StartMainID', pStartMainID, NULL, pOption, pChecker, pCheckDate);
END //

-- Price lists 1321/1320 and rebates 1331/1330: a checked bill is in force from its EffictDate on (Rp_Fn_GetQuote)
CREATE PROCEDURE Rp_Sp_SellPriceAction(pPriceMainID INT, pOption INT, pChecker VARCHAR(30), pCheckDate DATETIME)
BEGIN
    CALL Rp_Sp_BillAction('Rp_PriceMain', 'Rp_PriceSub', 'PriceMainID', pPriceMainID, '1321', pOption, pChecker, pCheckDate);
END //

CREATE PROCEDURE Rp_Sp_StockPriceAction(pPriceMainID INT, pOption INT, pChecker VARCHAR(30), pCheckDate DATETIME)
BEGIN
    CALL Rp_Sp_BillAction('Rp_PriceMain', 'Rp_PriceSub', 'PriceMainID', pPriceMainID, '1320', pOption, pChecker, pCheckDate);
END //

CREATE PROCEDURE Rp_Sp_SellReProfitAction(pReProfitMainID INT, pOption INT, pChecker VARCHAR(30), pCheckDate DATETIME)
BEGIN
    CALL Rp_Sp_BillAction('Rp_ReProfitMain', 'Rp_ReProfitSub', 'ReProfitMainID', pReProfitMainID, '1331', pOption, pChecker, pCheckDate);
END //

CREATE PROCEDURE Rp_Sp_StockReProfitAction(pReProfitMainID INT, pOption INT, pChecker VARCHAR(30), pCheckDate DATETIME)
BEGIN
    CALL Rp_Sp_BillAction('Rp_ReProfitMain', 'Rp_ReProfitSub', 'ReProfitMainID', pReProfitMainID, '1330', pOption, pChecker, pCheckDate);
END //

-- Cost price adjustment 1370: 1 sets the items' cost to AdjustPrice and revalues their stock, 2 puts CostPrice back
CREATE PROCEDURE Rp_Sp_StockPriceAdjustAction(pAdjustMainID INT, pOption INT, pChecker VARCHAR(30), pCheckDate DATETIME)
BEGIN
    CALL Rp_Sp_BillState('Rp_AdjustMain', 'AdjustMainID', pAdjustMainID, NULL, pOption);
    IF pOption IN (1, 2) THEN
        UPDATE Gy_Material G JOIN Rp_AdjustSub S ON S.MatInCode = G.MatInCode
        SET G.CostPrice = IF(pOption = 1, S.AdjustPrice, S.CostPrice) WHERE S.AdjustMainID = pAdjustMainID;
        UPDATE Kf_NowQuantity Q JOIN Rp_AdjustSub S ON S.MatInCode = Q.MatInCode
        SET Q.NowMoney = ROUND(Q.NowQuantity * IF(pOption = 1, S.AdjustPrice, S.CostPrice), 4) WHERE S.AdjustMainID = pAdjustMainID;
    END IF;
    CALL Rp_Sp_BillAction('Rp_AdjustMain', 'Rp_AdjustSub', 'AdjustMainID', pAdjustMainID, NULL, pOption, pChecker, pCheckDate);
END //
DELIMITER ;

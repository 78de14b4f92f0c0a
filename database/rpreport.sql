-- Rp: financial posting of stock documents, and the receivable, payable and fund reports.

-- Transfers (过帐): the checked stock documents as finance sees them. Lines of returns (1021, 1031) show their
-- quantities and money positive, as their bills do; CostMoney is what an issue took out of stock.
CREATE VIEW Rp_V_InOutTransferMain AS SELECT * FROM Kf_V_InOutMain WHERE Checker IS NOT NULL;

CREATE VIEW Rp_V_InOutTransferSub AS
SELECT M.BillCode, S.InOutMainID, S.InOutSubID, S.MatInCode, G.MaterialCode, I.MaterialName, I.Model, I.MaterialSortCode,
       G.ColorCode, C.ColorName, U.UnitName, X.Sign * S.InQuantity AS InQuantity, X.Sign * S.InMoney AS InMoney,
       X.Sign * S.OutQuantity AS OutQuantity, X.Sign * S.OutMoney AS OutMoney, S.FactPrice, S.CostPrice,
       ROUND(X.Sign * S.OutQuantity * S.CostPrice, 4) AS CostMoney, S.InReProfitRate, X.Sign * S.InReProfit AS InReProfit,
       S.OutReProfitRate, X.Sign * S.OutReProfit AS OutReProfit, X.Sign * S.BoxQuantity AS BoxQuantity, S.UnitWeight,
       S.RemarkSub, S.IsLookOver
FROM Gy_InOutSub S JOIN Gy_InOutMain M ON M.InOutMainID = S.InOutMainID
     JOIN (SELECT InOutMainID, IF(BillCode IN ('1021', '1031'), -1, 1) AS Sign FROM Gy_InOutMain) X ON X.InOutMainID = M.InOutMainID
     LEFT JOIN Gy_Material G ON G.MatInCode = S.MatInCode LEFT JOIN Gy_MaterialInfo I ON I.MaterialCode = G.MaterialCode
     LEFT JOIN Gy_Color C ON C.ColorCode = G.ColorCode LEFT JOIN Gy_Unit U ON U.UnitCode = I.UnitCode;

CREATE VIEW Rp_V_InOutTransfer AS
SELECT M.*, S.InOutSubID, S.MatInCode, S.MaterialCode, S.MaterialName, S.Model, S.MaterialSortCode, S.ColorCode, S.ColorName,
       S.UnitName, S.InQuantity, S.InMoney, S.OutQuantity, S.OutMoney, S.FactPrice, S.CostPrice, S.CostMoney, S.InReProfitRate,
       S.InReProfit, S.OutReProfitRate, S.OutReProfit, S.BoxQuantity, S.UnitWeight, S.RemarkSub, S.IsLookOver
FROM Rp_V_InOutTransferMain M JOIN Rp_V_InOutTransferSub S ON S.InOutMainID = M.InOutMainID;

CREATE VIEW Rp_V_StockInTransfer AS SELECT * FROM Rp_V_InOutTransfer WHERE BillCode = '1020';
CREATE VIEW Rp_V_StockInTransferMain AS SELECT * FROM Rp_V_InOutTransferMain WHERE BillCode = '1020';
CREATE VIEW Rp_V_StockInTransferQueryMain AS SELECT * FROM Rp_V_InOutTransferMain WHERE BillCode = '1020';
CREATE VIEW Rp_V_StockInTransferSub AS SELECT * FROM Rp_V_InOutTransferSub WHERE BillCode = '1020';
CREATE VIEW Rp_V_StockExitTransfer AS SELECT * FROM Rp_V_InOutTransfer WHERE BillCode = '1021';
CREATE VIEW Rp_V_StockExitTransferMain AS SELECT * FROM Rp_V_InOutTransferMain WHERE BillCode = '1021';
CREATE VIEW Rp_V_StockExitTransferQueryMain AS SELECT * FROM Rp_V_InOutTransferMain WHERE BillCode = '1021';
CREATE VIEW Rp_V_StockExitTransferSub AS SELECT * FROM Rp_V_InOutTransferSub WHERE BillCode = '1021';
CREATE VIEW Rp_V_SellOutTransfer AS SELECT * FROM Rp_V_InOutTransfer WHERE BillCode = '1030';
CREATE VIEW Rp_V_SellOutTransferMain AS SELECT * FROM Rp_V_InOutTransferMain WHERE BillCode = '1030';
CREATE VIEW Rp_V_SellOutTransferQueryMain AS SELECT * FROM Rp_V_InOutTransferMain WHERE BillCode = '1030';
CREATE VIEW Rp_V_SellOutTransferSub AS SELECT * FROM Rp_V_InOutTransferSub WHERE BillCode = '1030';
CREATE VIEW Rp_V_SellExitTransfer AS SELECT * FROM Rp_V_InOutTransfer WHERE BillCode = '1031';
CREATE VIEW Rp_V_SellExitTransferMain AS SELECT * FROM Rp_V_InOutTransferMain WHERE BillCode = '1031';
CREATE VIEW Rp_V_SellExitTransferQueryMain AS SELECT * FROM Rp_V_InOutTransferMain WHERE BillCode = '1031';
CREATE VIEW Rp_V_SellExitTransferSub AS SELECT * FROM Rp_V_InOutTransferSub WHERE BillCode = '1031';
CREATE VIEW Rp_V_OtherInTransfer AS SELECT * FROM Rp_V_InOutTransfer WHERE BillCode = '1040';
CREATE VIEW Rp_V_OtherInTransferMain AS SELECT * FROM Rp_V_InOutTransferMain WHERE BillCode = '1040';
CREATE VIEW Rp_V_OtherInTransferQueryMain AS SELECT * FROM Rp_V_InOutTransferMain WHERE BillCode = '1040';
CREATE VIEW Rp_V_OtherInTransferSub AS SELECT * FROM Rp_V_InOutTransferSub WHERE BillCode = '1040';
CREATE VIEW Rp_V_OtherOutTransfer AS SELECT * FROM Rp_V_InOutTransfer WHERE BillCode = '1041';
CREATE VIEW Rp_V_OtherOutTransferMain AS SELECT * FROM Rp_V_InOutTransferMain WHERE BillCode = '1041';
CREATE VIEW Rp_V_OtherOutTransferQueryMain AS SELECT * FROM Rp_V_InOutTransferMain WHERE BillCode = '1041';
CREATE VIEW Rp_V_OtherOutTransferSub AS SELECT * FROM Rp_V_InOutTransferSub WHERE BillCode = '1041';

-- Transfers between warehouses 1080
CREATE VIEW Rp_V_MoveTransferMain AS
SELECT M.*, A.PersonName AS AccountmanName, UW.UserName AS CWCheckerName
FROM Kf_V_MoveMain M LEFT JOIN Gy_Person A ON A.PersonCode = M.AccountmanCode LEFT JOIN Gy_User UW ON UW.UserCode = M.CWChecker
WHERE M.Checker IS NOT NULL;

CREATE VIEW Rp_V_MoveTransferSub AS
SELECT MoveMainID, MoveSubID, MatInCode, MaterialCode, MaterialName, Model, MaterialSortCode, ColorCode, ColorName, UnitName,
       Quantity, Price, FMoney, RemarkSub
FROM Kf_V_MoveSub;

CREATE VIEW Rp_V_MoveTransfer AS
SELECT M.*, S.MoveSubID, S.MatInCode, S.MaterialCode, S.MaterialName, S.Model, S.MaterialSortCode, S.ColorCode, S.ColorName,
       S.UnitName, S.Quantity, S.Price, S.FMoney, S.RemarkSub
FROM Rp_V_MoveTransferMain M JOIN Rp_V_MoveTransferSub S ON S.MoveMainID = M.MoveMainID;

-- Every movement of what partners owe, one row per bill: receivables (AR: 1341 and write-offs of EraseType '1'),
-- payables (AP: 1340, EraseType '2'), settlements (1351 gathering AR, 1350 payment AP; booked as made) and opening
-- balances 1310 (StartMoney). YM = KjYear * 100 + Period; Checked 0 = an unchecked bill.
CREATE VIEW Rp_V_GPFlow AS
SELECT N.BillCode, N.NeedBillID AS BillID, N.NeedBillCode AS BillNo, N.BillDate,
       IFNULL(N.KjYear * 100 + N.Period, EXTRACT(YEAR_MONTH FROM N.BillDate)) AS YM, N.BaccCode, N.GPSortCode, N.InOutMainID,
       IFNULL(N.Checker, '') NOT IN ('', 'null') AS Checked, 0 AS StartMoney,
       IF(N.BillCode = '1340', N.ARMoney, 0) AS APNeedMoney, 0 AS APCloseMoney,
       IF(N.BillCode = '1340', N.HandCloseMoney, IF(N.BillCode = '1345' AND N.EraseType = '2', N.EraseMoney, 0)) AS APEraseMoney,
       IF(N.BillCode = '1341', N.APMoney, 0) AS ARNeedMoney, 0 AS ARCloseMoney,
       IF(N.BillCode = '1341', N.HandCloseMoney, IF(N.BillCode = '1345' AND N.EraseType <> '2', N.EraseMoney, 0)) AS AREraseMoney
FROM Rp_NeedBill N
UNION ALL
SELECT C.BillCode, C.CloseBillID, C.CloseBillCode, C.BillDate, IFNULL(C.KjYear * 100 + C.Period, EXTRACT(YEAR_MONTH FROM C.BillDate)),
       C.BaccCode, C.GPSortCode, C.InOutMainID, 1, 0, 0, IF(C.BillCode = '1350', C.CloseMoney, 0), 0,
       0, IF(C.BillCode = '1351', C.CloseMoney, 0), 0
FROM Rp_V_CloseBill C
UNION ALL
SELECT '1310', M.StartMainID, M.StartCode, M.BillDate, EXTRACT(YEAR_MONTH FROM M.BillDate), S.BaccCode, S.GPSortCode, NULL,
       IFNULL(M.Checker, '') NOT IN ('', 'null'), S.BillMoney, 0, 0, 0, 0, 0, 0
FROM Rp_StartMain M JOIN Rp_StartSub S ON S.StartMainID = M.StartMainID;

-- The bank journal with the bill behind each row (1350, 1351, 1390, 1420, 1410; stock documents book 1350/1351)
CREATE VIEW Rp_V_BackrollDetailInfo AS
SELECT R.BackrollSubID, R.BackrollID, R.BackrollCode, R.BillCode, R.BillID, R.BillDate, R.KjYear, R.Period, R.BankCode, K.BankName,
       K.BankAccount, R.InFundMoney, R.OutFundMoney, R.InFundMoney - R.OutFundMoney AS FundMoney, R.StartFlag, R.Remark,
       R.Maker, M.UserName AS MakerName
FROM Rp_BackrollBill R LEFT JOIN Gy_Bank K ON K.BankCode = R.BankCode LEFT JOIN Gy_User M ON M.UserCode = R.Maker;

-- Purchases and their rebates, one row per line of a posted stock-in or stock-exit
CREATE VIEW Rp_V_StockReProfitStatInfo AS
SELECT M.BillCode, M.InOutMainID, M.InOutCode, M.BillDate, M.KjYear, M.Period, M.WareHouseCode, M.BaccCode, M.BaccName,
       M.CountermanCode, M.CountermanName, S.MaterialSortCode, T.MaterialSortName, S.MaterialCode, S.MaterialName,
       S.Model AS ModelName, S.ColorCode, S.ColorName, S.UnitName, IF(M.BillCode = '1021', -1, 1) * S.InQuantity AS InQuantity,
       IF(M.BillCode = '1021', -1, 1) * S.InMoney AS InMoney, IF(M.BillCode = '1021', -1, 1) * S.InReProfit AS InReProfit
FROM Rp_V_InOutTransferMain M JOIN Rp_V_InOutTransferSub S ON S.InOutMainID = M.InOutMainID
     LEFT JOIN Gy_MaterialSort T ON T.MaterialSortCode = S.MaterialSortCode
WHERE M.BillCode IN ('1020', '1021') AND M.CWChecker IS NOT NULL;

-- The cost of stock follows the lines of checked bills that the financial check reprices
CREATE TRIGGER Rp_Tr_InOutSubCost AFTER UPDATE ON Gy_InOutSub FOR EACH ROW
    UPDATE Kf_NowQuantity N JOIN Gy_InOutMain M ON M.WareHouseCode = N.WareHouseCode AND M.InOutMainID = NEW.InOutMainID
    SET N.NowMoney = N.NowMoney + NEW.InMoney - OLD.InMoney
    WHERE N.MatInCode = NEW.MatInCode AND M.Checker IS NOT NULL AND NEW.InMoney <> OLD.InMoney;
CREATE TRIGGER Rp_Tr_MoveSubCost AFTER UPDATE ON Kf_MoveSub FOR EACH ROW
    UPDATE Kf_NowQuantity N JOIN Kf_MoveMain M ON M.MoveMainID = NEW.MoveMainID
           AND N.WareHouseCode IN (M.WareHouseOutCode, M.WareHouseInCode)
    SET N.NowMoney = N.NowMoney + IF(N.WareHouseCode = M.WareHouseInCode, 1, -1) * (NEW.FMoney - OLD.FMoney)
    WHERE N.MatInCode = NEW.MatInCode AND M.Checker IS NOT NULL AND NEW.FMoney <> OLD.FMoney;

DELIMITER //
-- A report argument: the text 'null' or nothing means no filter
CREATE FUNCTION Rp_Fn_Arg(pValue VARCHAR(200)) RETURNS VARCHAR(200) DETERMINISTIC
    RETURN NULLIF(NULLIF(TRIM(pValue), 'null'), '') //

-- The summary lines of a document for its financial check, one per material (table-valued, as a temporary table)
CREATE PROCEDURE Kf_Fn_GetInOutSumSub(pInOutMainID INT)
BEGIN
    CREATE OR REPLACE TEMPORARY TABLE Kf_Fn_GetInOutSumSub AS
    SELECT InOutMainID, MaterialCode, MAX(MaterialName) AS MaterialName, MAX(Model) AS Model, MAX(UnitName) AS UnitName,
           SUM(InQuantity) AS InQuantity, SUM(InMoney) AS InMoney, SUM(OutQuantity) AS OutQuantity, SUM(OutMoney) AS OutMoney,
           IFNULL(ROUND(SUM(InMoney + OutMoney) / NULLIF(SUM(InQuantity + OutQuantity), 0), 6), MAX(FactPrice)) AS FactPrice,
           MAX(InReProfitRate) AS InReProfitRate, SUM(InReProfit) AS InReProfit, MAX(OutReProfitRate) AS OutReProfitRate,
           SUM(OutReProfit) AS OutReProfit, IFNULL(ROUND(SUM(CostMoney) / NULLIF(SUM(OutQuantity), 0), 6), 0) AS CostPrice,
           SUM(CostMoney) AS CostMoney, SUM(BoxQuantity) AS BoxQuantity, MAX(UnitWeight) AS UnitWeight
    FROM Rp_V_InOutTransferSub WHERE InOutMainID = pInOutMainID GROUP BY InOutMainID, MaterialCode ORDER BY MaterialCode;
END //

CREATE PROCEDURE Kf_Fn_GetMoveSumSub(pMoveMainID INT)
BEGIN
    CREATE OR REPLACE TEMPORARY TABLE Kf_Fn_GetMoveSumSub AS
    SELECT MoveMainID, MaterialCode, MAX(MaterialName) AS MaterialName, MAX(Model) AS Model, MAX(UnitName) AS UnitName,
           SUM(Quantity) AS Quantity, IFNULL(ROUND(SUM(FMoney) / NULLIF(SUM(Quantity), 0), 6), MAX(Price)) AS Price,
           SUM(FMoney) AS FMoney
    FROM Rp_V_MoveTransferSub WHERE MoveMainID = pMoveMainID GROUP BY MoveMainID, MaterialCode ORDER BY MaterialCode;
END //

-- The collect views of a transfer are those of any bill by its ID
CREATE PROCEDURE Kf_Fn_GetMoveCollectMaterial(pMoveMainID INT)
    BEGIN CALL Kf_Fn_GetInOutCollectMaterial(pMoveMainID); CREATE OR REPLACE TEMPORARY TABLE Kf_Fn_GetMoveCollectMaterial AS SELECT * FROM Kf_Fn_GetInOutCollectMaterial; END //
CREATE PROCEDURE Kf_Fn_GetMoveCollectQuantity(pMoveMainID INT)
    BEGIN CALL Kf_Fn_GetInOutCollectQuantity(pMoveMainID); CREATE OR REPLACE TEMPORARY TABLE Kf_Fn_GetMoveCollectQuantity AS SELECT * FROM Kf_Fn_GetInOutCollectQuantity; END //
CREATE PROCEDURE Kf_Fn_GetMoveCollectMoney(pMoveMainID INT)
    BEGIN CALL Kf_Fn_GetInOutCollectMoney(pMoveMainID); CREATE OR REPLACE TEMPORARY TABLE Kf_Fn_GetMoveCollectMoney AS SELECT * FROM Kf_Fn_GetInOutCollectMoney; END //

-- What the financial check (5) and its undo (6) refuse
CREATE PROCEDURE Rp_Sp_TransferGuard(pFound INT, pAction INT, pChecker VARCHAR(30), pCWChecker VARCHAR(30))
BEGIN
    IF pFound = 0 THEN
        SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = '该单据不存在,可能已被其他用户删除！';
    ELSEIF pAction = 5 AND pChecker IS NULL THEN
        SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = '当前单据未审核,不能财务审核！';
    ELSEIF pAction = 5 AND pCWChecker IS NOT NULL THEN
        SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = '当前单据已财务审核！';
    ELSEIF pAction = 6 AND pCWChecker IS NULL THEN
        SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = '当前单据未财务审核！';
    END IF;
END //

CREATE PROCEDURE Rp_Sp_NewBillID(OUT pID INT)
BEGIN
    UPDATE Gy_BillId SET LastID = LastID + 1;
    SELECT LastID INTO pID FROM Gy_BillId;
END //

-- Financial check (5) of an in/out document, after the business rule has priced its lines: a stock-in 1020 / exit 1021
-- owes the supplier a payable 1340, a sell-out 1030 / exit 1031 makes the customer owe a receivable 1341, each for the
-- lines' money less their rebates (returns negative), checked, numbered as the document, in the GP sort of its
-- materials. A #Rp_BankInfo split settles it at once: a payment 1350 or gathering 1351 of the same number, booked per
-- bank (refunds of returns the other way). The cost of stock follows the repriced lines (Rp_Tr_InOutSubCost).
-- 6 takes all that back, unless the receivable/payable has been settled or closed since.
CREATE PROCEDURE Rp_Sp_InOutTransfer(pInOutMainID INT, pAction INT, pCWChecker VARCHAR(30), pCWCheckDate VARCHAR(40))
BEGIN
    DECLARE vFound, vNeedBillID, vCloseBillID INT DEFAULT 0;
    DECLARE vBillCode, vNeedCode VARCHAR(4);
    DECLARE vChecker, vCWChecker VARCHAR(30);
    DECLARE vMoney DECIMAL(18,4) DEFAULT 0;
    DECLARE CONTINUE HANDLER FOR SQLSTATE '42S02' SET vMoney = 0;
    SELECT 1, BillCode, Checker, CWChecker INTO vFound, vBillCode, vChecker, vCWChecker
    FROM Gy_InOutMain WHERE InOutMainID = pInOutMainID;
    CALL Rp_Sp_TransferGuard(vFound, pAction, vChecker, vCWChecker);
    SET vNeedCode = CASE WHEN vBillCode IN ('1020', '1021') THEN '1340' WHEN vBillCode IN ('1030', '1031') THEN '1341' END;
    IF pAction = 5 AND vNeedCode IS NOT NULL THEN
        CALL Rp_Sp_NewBillID(vNeedBillID);
        INSERT INTO Rp_NeedBill (NeedBillID, NeedBillCode, BillCode, BillDate, KjYear, Period, BaccCode, GPSortCode, PersonCode,
                                 ARMoney, APMoney, InOutMainID, DscBillCode, Remark, Maker, MakeDate, Checker, CheckDate)
        SELECT vNeedBillID, M.InOutCode, vNeedCode, M.BillDate, M.KjYear, M.Period, M.BaccCode,
               (SELECT MIN(D.GPSortCode) FROM Gy_InOutSub S JOIN Gy_Material G ON G.MatInCode = S.MatInCode
                JOIN Gy_GPSortDetail D ON D.MaterialCode = G.MaterialCode WHERE S.InOutMainID = M.InOutMainID),
               IFNULL(M.AccountmanCode, M.PersonCode), IF(vNeedCode = '1340', T.Money, 0), IF(vNeedCode = '1341', T.Money, 0),
               M.InOutMainID, M.BillCode, M.Remark, pCWChecker, NOW(), pCWChecker, IFNULL(pCWCheckDate, NOW())
        FROM Gy_InOutMain M JOIN (SELECT IFNULL(SUM(InMoney + OutMoney - IFNULL(InReProfit, 0) - IFNULL(OutReProfit, 0)), 0) AS Money
                                  FROM Gy_InOutSub WHERE InOutMainID = pInOutMainID) T
        WHERE M.InOutMainID = pInOutMainID;
        SELECT IFNULL(SUM(TradeMoney), 0) INTO vMoney FROM tmp_Rp_BankInfo;
        IF vMoney <> 0 THEN
            CALL Rp_Sp_NewBillID(vCloseBillID);
            INSERT INTO Rp_CloseBill (CloseBillID, CloseBillCode, BillCode, BillDate, KjYear, Period, BaccCode, GPSortCode,
                                      PersonCode, InOutMainID, NeedBillID, Remark, Maker, MakeDate)
            SELECT vCloseBillID, NeedBillCode, IF(vNeedCode = '1340', '1350', '1351'), BillDate, KjYear, Period, BaccCode,
                   GPSortCode, PersonCode, InOutMainID, NeedBillID, Remark, Maker, MakeDate
            FROM Rp_NeedBill WHERE NeedBillID = vNeedBillID;
            CALL Rp_Sp_CloseBillPost(vCloseBillID, vBillCode IN ('1021', '1030'));
            UPDATE Rp_NeedBill SET CloseMoney = (SELECT CloseMoney FROM Rp_V_CloseBill WHERE CloseBillID = vCloseBillID)
            WHERE NeedBillID = vNeedBillID;
            UPDATE Rp_NeedBill SET IsClose = CloseMoney = ARMoney + APMoney WHERE NeedBillID = vNeedBillID;
        END IF;
    ELSEIF pAction = 6 THEN
        IF EXISTS (SELECT 1 FROM Rp_NeedBill N WHERE N.InOutMainID = pInOutMainID AND N.BillCode IN ('1340', '1341')
                   AND (N.HandCloseType IS NOT NULL OR EXISTS (SELECT 1 FROM Rp_CloseBill C WHERE C.NeedBillID = N.NeedBillID
                        AND (C.CloseBillCode <> N.NeedBillCode OR IFNULL(C.Checker, '') NOT IN ('', 'null'))))) THEN
            SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = '当前单据已结算,不能反财务审核！';
        END IF;
        DELETE R FROM Rp_BackrollBill R JOIN Rp_CloseBill C ON C.CloseBillID = R.CloseBillID WHERE C.InOutMainID = pInOutMainID;
        DELETE FROM Rp_CloseBill WHERE InOutMainID = pInOutMainID;
        DELETE FROM Rp_NeedBill WHERE InOutMainID = pInOutMainID AND BillCode IN ('1340', '1341');
    END IF;
    UPDATE Gy_InOutMain SET CWChecker = IF(pAction = 5, IFNULL(pCWChecker, ''), NULL),
           CWCheckDate = IF(pAction = 5, IFNULL(pCWCheckDate, NOW()), NULL)
    WHERE InOutMainID = pInOutMainID AND pAction IN (5, 6);
END //

-- Financial check (5) and undo (6) of a transfer 1080: the repriced lines move the cost between the warehouses
-- (Rp_Tr_MoveSubCost)
CREATE PROCEDURE Rp_Sp_MoveTransfer(pMoveMainID INT, pAction INT, pCWChecker VARCHAR(30), pCWCheckDate VARCHAR(40))
BEGIN
    DECLARE vFound INT DEFAULT 0;
    DECLARE vChecker, vCWChecker VARCHAR(30);
    SELECT 1, Checker, CWChecker INTO vFound, vChecker, vCWChecker FROM Kf_MoveMain WHERE MoveMainID = pMoveMainID;
    CALL Rp_Sp_TransferGuard(vFound, pAction, vChecker, vCWChecker);
    UPDATE Kf_MoveMain SET CWChecker = IF(pAction = 5, IFNULL(pCWChecker, ''), NULL),
           CWCheckDate = IF(pAction = 5, IFNULL(pCWCheckDate, NOW()), NULL)
    WHERE MoveMainID = pMoveMainID AND pAction IN (5, 6);
END //

-- Receivables and payables per period (RadCheck 0: per partner, 1: per GP sort, 2: both, 3: per bill): what was owed
-- at the start (opening bills and earlier movements), the period's bills, settlements and write-offs, and the end.
-- Only checked receivable/payable/opening bills unless pIncludeNoCheckBill is 1.
CREATE PROCEDURE Rp_Sp_GPSumInfoAction(pKjYearStart INT, pKjYearEnd INT, pPeriodStart INT, pPeriodEnd INT, pBaccCode VARCHAR(30),
                                       pGPSortCode VARCHAR(30), pRadCheck INT, pIncludeNoCheckBill INT)
BEGIN
    DECLARE vRad INT DEFAULT IFNULL(pRadCheck, 0);
    SELECT T.KjYear, T.Period, T.BillCode, T.BillID, T.BillNo, T.BillDate, T.BaccCode, B.BaccName, T.GPSortCode, G.GPSortName,
           T.StartMoney, T.APNeedMoney, T.APCloseMoney, T.APEraseMoney, T.APNeedMoney - T.APCloseMoney - T.APEraseMoney AS APDiffMoney,
           T.ARNeedMoney, T.ARCloseMoney, T.AREraseMoney, T.ARNeedMoney - T.ARCloseMoney - T.AREraseMoney AS ARDiffMoney,
           T.StartMoney + T.APNeedMoney - T.APCloseMoney - T.APEraseMoney + T.ARNeedMoney - T.ARCloseMoney - T.AREraseMoney AS EndMoney
    FROM (SELECT K.KjYear, K.Period, IF(vRad = 3, F.BillCode, NULL) AS BillCode, IF(vRad = 3, F.BillID, NULL) AS BillID,
                 IF(vRad = 3, MAX(F.BillNo), NULL) AS BillNo, IF(vRad = 3, MAX(F.BillDate), NULL) AS BillDate,
                 IF(vRad = 1, NULL, F.BaccCode) AS BaccCode, IF(vRad = 0, NULL, F.GPSortCode) AS GPSortCode,
                 SUM(F.StartMoney + IF(F.YM < K.YM, F.APNeedMoney - F.APCloseMoney - F.APEraseMoney
                                                    + F.ARNeedMoney - F.ARCloseMoney - F.AREraseMoney, 0)) AS StartMoney,
                 SUM(IF(F.YM = K.YM, F.APNeedMoney, 0)) AS APNeedMoney, SUM(IF(F.YM = K.YM, F.APCloseMoney, 0)) AS APCloseMoney,
                 SUM(IF(F.YM = K.YM, F.APEraseMoney, 0)) AS APEraseMoney, SUM(IF(F.YM = K.YM, F.ARNeedMoney, 0)) AS ARNeedMoney,
                 SUM(IF(F.YM = K.YM, F.ARCloseMoney, 0)) AS ARCloseMoney, SUM(IF(F.YM = K.YM, F.AREraseMoney, 0)) AS AREraseMoney
          FROM (SELECT KjYear, Period, KjYear * 100 + Period AS YM FROM Gy_Kjrlb) K
               JOIN Rp_V_GPFlow F ON F.YM <= K.YM AND (vRad < 3 OR F.YM = K.YM)
          WHERE K.YM BETWEEN IFNULL(pKjYearStart * 100 + IFNULL(pPeriodStart, 1), 0) AND IFNULL(pKjYearEnd * 100 + IFNULL(pPeriodEnd, 12), 999999)
            AND (F.Checked OR pIncludeNoCheckBill = 1)
            AND F.BaccCode <=> IFNULL(Rp_Fn_Arg(pBaccCode), F.BaccCode) AND F.GPSortCode <=> IFNULL(Rp_Fn_Arg(pGPSortCode), F.GPSortCode)
          GROUP BY K.KjYear, K.Period, 3, 4, 7, 8) T
         LEFT JOIN Gy_Bacc B ON B.BaccCode = T.BaccCode LEFT JOIN Gy_GPSort G ON G.GPSortCode = T.GPSortCode
    WHERE T.StartMoney <> 0 OR T.APNeedMoney <> 0 OR T.APCloseMoney <> 0 OR T.APEraseMoney <> 0 OR T.ARNeedMoney <> 0
       OR T.ARCloseMoney <> 0 OR T.AREraseMoney <> 0
    ORDER BY T.KjYear, T.Period, T.BaccCode, T.GPSortCode, T.BillDate, T.BillID;
END //

-- The same over the whole range per partner, one column group per GP sort: #GPTypeTable lists the GP sorts
-- (ColumnName G<GPSortCode>), the result has BaccCode, BaccName and G<GPSortCode>StartMoney … G<GPSortCode>EndMoney
CREATE PROCEDURE Rp_Sp_GPTypeStatInfoAction(pKjYearStart VARCHAR(10), pPeriodStart VARCHAR(10), pKjYearEnd VARCHAR(10),
                                            pPeriodEnd VARCHAR(10), pBaccCode VARCHAR(30), pGPSortCode VARCHAR(30), pIncludeNoCheckBill INT)
BEGIN
    DECLARE vFrom INT DEFAULT IFNULL(Rp_Fn_Arg(pKjYearStart) * 100 + IFNULL(Rp_Fn_Arg(pPeriodStart), 1), 0);
    DECLARE vTo INT DEFAULT IFNULL(Rp_Fn_Arg(pKjYearEnd) * 100 + IFNULL(Rp_Fn_Arg(pPeriodEnd), 12), 999999);
    CREATE OR REPLACE TEMPORARY TABLE Rp_GPType AS
    SELECT F.BaccCode, IFNULL(F.GPSortCode, '') AS GPSortCode,
           SUM(F.StartMoney + IF(F.YM < vFrom, F.APNeedMoney - F.APCloseMoney - F.APEraseMoney
                                              + F.ARNeedMoney - F.ARCloseMoney - F.AREraseMoney, 0)) AS StartMoney,
           SUM(IF(F.YM >= vFrom, F.APNeedMoney, 0)) AS APNeedMoney, SUM(IF(F.YM >= vFrom, F.APCloseMoney, 0)) AS APCloseMoney,
           SUM(IF(F.YM >= vFrom, F.APEraseMoney, 0)) AS APEraseMoney, SUM(IF(F.YM >= vFrom, F.ARNeedMoney, 0)) AS ARNeedMoney,
           SUM(IF(F.YM >= vFrom, F.ARCloseMoney, 0)) AS ARCloseMoney, SUM(IF(F.YM >= vFrom, F.AREraseMoney, 0)) AS AREraseMoney
    FROM Rp_V_GPFlow F
    WHERE F.YM <= vTo AND (F.Checked OR pIncludeNoCheckBill = 1)
      AND F.BaccCode <=> IFNULL(Rp_Fn_Arg(pBaccCode), F.BaccCode) AND F.GPSortCode <=> IFNULL(Rp_Fn_Arg(pGPSortCode), F.GPSortCode)
    GROUP BY F.BaccCode, 2;
    DELETE FROM tmp_GPTypeTable;
    INSERT INTO tmp_GPTypeTable (GPSortCode, GPSortName, ColumnName)
    SELECT DISTINCT T.GPSortCode, IFNULL(G.GPSortName, '未分类'), CONCAT('G', T.GPSortCode)
    FROM Rp_GPType T LEFT JOIN Gy_GPSort G ON G.GPSortCode = T.GPSortCode;
    SET SESSION group_concat_max_len = 65535;
    SELECT GROUP_CONCAT(CONCAT('SUM(IF(T.GPSortCode = ', QUOTE(C.GPSortCode), ', ', I.Expr, ', 0)) AS `',
                               TRIM(C.ColumnName), I.Item, '`') ORDER BY C.GPSortCode, I.N SEPARATOR ', ')
    INTO @RpSql
    FROM tmp_GPTypeTable C JOIN (SELECT 1 AS N, 'StartMoney' AS Item, 'T.StartMoney' AS Expr
        UNION ALL SELECT 2, 'APNeedMoney', 'T.APNeedMoney' UNION ALL SELECT 3, 'APCloseMoney', 'T.APCloseMoney'
        UNION ALL SELECT 4, 'APEraseMoney', 'T.APEraseMoney'
        UNION ALL SELECT 5, 'APDiffMoney', 'T.APNeedMoney - T.APCloseMoney - T.APEraseMoney'
        UNION ALL SELECT 6, 'ARNeedMoney', 'T.ARNeedMoney' UNION ALL SELECT 7, 'ARCloseMoney', 'T.ARCloseMoney'
        UNION ALL SELECT 8, 'AREraseMoney', 'T.AREraseMoney'
        UNION ALL SELECT 9, 'ARDiffMoney', 'T.ARNeedMoney - T.ARCloseMoney - T.AREraseMoney'
        UNION ALL SELECT 10, 'EndMoney', 'T.StartMoney + T.APNeedMoney - T.APCloseMoney - T.APEraseMoney + T.ARNeedMoney - T.ARCloseMoney - T.AREraseMoney') I;
    SET @RpSql = CONCAT('SELECT T.BaccCode, MAX(B.BaccName) AS BaccName', IFNULL(CONCAT(', ', @RpSql), ''),
                        ' FROM Rp_GPType T LEFT JOIN Gy_Bacc B ON B.BaccCode = T.BaccCode GROUP BY T.BaccCode ORDER BY T.BaccCode');
    PREPARE RpStatement FROM @RpSql;
    EXECUTE RpStatement;
    DEALLOCATE PREPARE RpStatement;
END //

-- Business income per period of the posted documents: sales (less returns) and their cost and rebates, purchase
-- rebates, and the day charges paid: GrossProfit = SellMoney - CostMoney - OutReProfit, ProfitMoney = GrossProfit +
-- InReProfit - ChargeMoney
CREATE PROCEDURE Rp_Sp_BusinessIncomeStatInfoAction(pStartYear INT, pEndYear INT, pStartMonth INT, pEndMonth INT)
BEGIN
    SELECT T.KjYear, T.Period, SUM(T.SellMoney) AS SellMoney, SUM(T.CostMoney) AS CostMoney, SUM(T.OutReProfit) AS OutReProfit,
           SUM(T.SellMoney - T.CostMoney - T.OutReProfit) AS GrossProfit, SUM(T.InReProfit) AS InReProfit,
           SUM(T.ChargeMoney) AS ChargeMoney, SUM(T.SellMoney - T.CostMoney - T.OutReProfit + T.InReProfit - T.ChargeMoney) AS ProfitMoney
    FROM (SELECT M.KjYear, M.Period, IF(M.BillCode IN ('1030', '1031'), S.OutMoney, 0) AS SellMoney,
                 IF(M.BillCode IN ('1030', '1031'), ROUND(S.OutQuantity * S.CostPrice, 4), 0) AS CostMoney,
                 IF(M.BillCode IN ('1030', '1031'), IFNULL(S.OutReProfit, 0), 0) AS OutReProfit,
                 IF(M.BillCode IN ('1020', '1021'), IFNULL(S.InReProfit, 0), 0) AS InReProfit, 0 AS ChargeMoney
          FROM Gy_InOutMain M JOIN Gy_InOutSub S ON S.InOutMainID = M.InOutMainID
          WHERE M.CWChecker IS NOT NULL AND M.BillCode IN ('1020', '1021', '1030', '1031')
          UNION ALL
          SELECT KjYear, Period, 0, 0, 0, 0, OutFundMoney - InFundMoney FROM Rp_BackrollBill WHERE DayChargeBillID IS NOT NULL) T
    WHERE T.KjYear * 100 + T.Period BETWEEN IFNULL(pStartYear * 100 + IFNULL(pStartMonth, 1), 0)
                                        AND IFNULL(pEndYear * 100 + IFNULL(pEndMonth, 12), 999999)
    GROUP BY T.KjYear, T.Period ORDER BY T.KjYear, T.Period;
END //

-- Receivables written off as bad debts (write-offs of EraseType '1' and receivables closed by hand), with the
-- receivables and gatherings of the same dates; RadCheck as Rp_Sp_GPSumInfoAction (0 partner, 1 GP sort, 2 both)
CREATE PROCEDURE Rp_Sp_DueFromBadDebtsInfoAction(pBeginDate VARCHAR(30), pEndDate VARCHAR(30), pBaccCode VARCHAR(30),
                                                 pGPSortCode VARCHAR(30), pRadCheck INT)
BEGIN
    DECLARE vRad INT DEFAULT IFNULL(pRadCheck, 0);
    SELECT T.BaccCode, B.BaccName, T.GPSortCode, G.GPSortName, T.ARNeedMoney, T.ARCloseMoney, T.AREraseMoney AS BadDebtsMoney,
           T.ARNeedMoney - T.ARCloseMoney - T.AREraseMoney AS ARDiffMoney
    FROM (SELECT IF(vRad = 1, NULL, F.BaccCode) AS BaccCode, IF(vRad = 0, NULL, F.GPSortCode) AS GPSortCode,
                 SUM(F.ARNeedMoney) AS ARNeedMoney, SUM(F.ARCloseMoney) AS ARCloseMoney, SUM(F.AREraseMoney) AS AREraseMoney
          FROM Rp_V_GPFlow F
          WHERE F.Checked AND F.BillDate >= IFNULL(Rp_Fn_Arg(pBeginDate), F.BillDate) AND F.BillDate <= IFNULL(Rp_Fn_Arg(pEndDate), F.BillDate)
            AND F.BaccCode <=> IFNULL(Rp_Fn_Arg(pBaccCode), F.BaccCode) AND F.GPSortCode <=> IFNULL(Rp_Fn_Arg(pGPSortCode), F.GPSortCode)
          GROUP BY 1, 2 HAVING SUM(F.AREraseMoney) <> 0) T
         LEFT JOIN Gy_Bacc B ON B.BaccCode = T.BaccCode LEFT JOIN Gy_GPSort G ON G.GPSortCode = T.GPSortCode
    ORDER BY T.BaccCode, T.GPSortCode;
END //

-- The reconciliation statement (对帐单) of one partner, behind its password (MDefineItem1): the lines of its posted
-- documents (returns negative; InOutMainID/InOutSubID/IsLookOver for the look-over ticks), then its other bills,
-- settlements and write-offs, in date order; NeedMoney - ReProfit - CloseMoney - EraseMoney is what each row leaves owed
CREATE PROCEDURE Rp_Sp_DueToFromCheckInfoAction(pKjYearStart INT, pKjYearEnd INT, pPeriodStart INT, pPeriodEnd INT,
                                                pBaccCode VARCHAR(30), pMDefineItem1 VARCHAR(100))
BEGIN
    DECLARE vFrom INT DEFAULT IFNULL(pKjYearStart * 100 + IFNULL(pPeriodStart, 1), 0);
    DECLARE vTo INT DEFAULT IFNULL(pKjYearEnd * 100 + IFNULL(pPeriodEnd, 12), 999999);
    IF NOT EXISTS (SELECT 1 FROM Gy_Bacc WHERE BaccCode = pBaccCode
                   AND TRIM(IFNULL(MDefineItem1, '')) = TRIM(IFNULL(Rp_Fn_Arg(pMDefineItem1), ''))) THEN
        SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = '对帐密码不正确！';
    END IF;
    SELECT * FROM (
        SELECT M.BillCode, M.InOutMainID AS BillID, M.InOutCode AS BillNo, M.BillDate, M.KjYear, M.Period, S.InOutMainID,
               S.InOutSubID, S.IsLookOver, S.MaterialCode, S.MaterialName, S.ColorName, S.UnitName,
               S.InQuantity + S.OutQuantity AS Quantity, S.FactPrice,
               IF(M.BillCode IN ('1021', '1031'), -1, 1) * (S.InMoney + S.OutMoney) AS NeedMoney,
               IF(M.BillCode IN ('1021', '1031'), -1, 1) * (IFNULL(S.InReProfit, 0) + IFNULL(S.OutReProfit, 0)) AS ReProfit,
               0 AS CloseMoney, 0 AS EraseMoney
        FROM Rp_V_InOutTransferMain M JOIN Rp_V_InOutTransferSub S ON S.InOutMainID = M.InOutMainID
        WHERE M.BaccCode = pBaccCode AND M.CWChecker IS NOT NULL AND M.BillCode IN ('1020', '1021', '1030', '1031')
          AND M.KjYear * 100 + M.Period BETWEEN vFrom AND vTo
        UNION ALL
        SELECT F.BillCode, F.BillID, F.BillNo, F.BillDate, FLOOR(F.YM / 100), F.YM % 100, NULL, NULL, 0, NULL, NULL, NULL, NULL,
               0, 0, IF(F.BillCode IN ('1340', '1341') AND F.InOutMainID IS NOT NULL, 0, F.StartMoney + F.APNeedMoney + F.ARNeedMoney),
               0, F.APCloseMoney + F.ARCloseMoney, F.APEraseMoney + F.AREraseMoney
        FROM Rp_V_GPFlow F
        WHERE F.BaccCode = pBaccCode AND F.Checked AND F.YM BETWEEN vFrom AND vTo
          AND F.StartMoney + F.APNeedMoney + F.ARNeedMoney + F.APCloseMoney + F.ARCloseMoney + F.APEraseMoney + F.AREraseMoney <> 0
          AND NOT (F.BillCode IN ('1340', '1341') AND F.InOutMainID IS NOT NULL AND F.APEraseMoney + F.AREraseMoney = 0)) T
    ORDER BY BillDate, InOutSubID IS NULL, BillID, InOutSubID;
END //

-- Sales prices and sales rebates per unit in force at a date (today when none), per material
CREATE PROCEDURE Rp_Sp_QuoteQuery(pBillDate VARCHAR(30), pMaterialSortCode VARCHAR(30), pMaterialCode VARCHAR(30))
BEGIN
    SELECT MaterialSortCode, MaterialSortName, MaterialCode, MaterialName, Model, UnitCode, UnitName,
           Rp_Fn_GetQuote('1321', MaterialCode, IFNULL(Rp_Fn_Arg(pBillDate), NOW())) AS FixPrice,
           Rp_Fn_GetQuote('1331', MaterialCode, IFNULL(Rp_Fn_Arg(pBillDate), NOW())) AS ReProfitRate
    FROM Rp_V_MatertialRefer
    WHERE MaterialSortCode <=> IFNULL(Rp_Fn_Arg(pMaterialSortCode), MaterialSortCode)
      AND MaterialCode = IFNULL(Rp_Fn_Arg(pMaterialCode), MaterialCode)
    ORDER BY MaterialSortCode, MaterialCode;
END //

CREATE PROCEDURE Rp_Sp_SellPriceQueryAction(pBillDate VARCHAR(30), pMaterialSortCode VARCHAR(30), pMaterialCode VARCHAR(30))
    BEGIN CALL Rp_Sp_QuoteQuery(pBillDate, pMaterialSortCode, pMaterialCode); END //
CREATE PROCEDURE Rp_Sp_SellReProfitQueryAction(pBillDate VARCHAR(30), pMaterialSortCode VARCHAR(30), pMaterialCode VARCHAR(30))
    BEGIN CALL Rp_Sp_QuoteQuery(pBillDate, pMaterialSortCode, pMaterialCode); END //
DELIMITER ;

-- Kf: stock documents, current stock, posting and period close.

-- In/out bills 1010-1041 (one ID series from Gy_Sp_GetIdCode). InOutFlag 1 = in; RedBlueFlag 1 = return, whose
-- lines hold negative quantities and money; StartFlag 1 = opening balance. Checker is set by the check (action 3),
-- CWChecker by the financial check of Rp (action 5).
CREATE TABLE Gy_InOutMain (
    InOutMainID INT NOT NULL PRIMARY KEY,
    InOutCode VARCHAR(30) NOT NULL,
    BillCode VARCHAR(4) NOT NULL,
    BillDate DATETIME NOT NULL,
    KjYear INT NOT NULL,
    Period INT NOT NULL,
    WareHouseCode VARCHAR(30),
    OperationTypeCode VARCHAR(10),
    BaccCode VARCHAR(30),
    PersonCode VARCHAR(30),
    CountermanCode VARCHAR(30),
    AccountmanCode VARCHAR(30),
    PurMode VARCHAR(30),
    SellMode VARCHAR(30),
    InOutFlag TINYINT(1) NOT NULL DEFAULT 0,
    RedBlueFlag TINYINT(1) NOT NULL DEFAULT 0,
    StartFlag TINYINT(1) NOT NULL DEFAULT 0,
    OrderCode VARCHAR(160),
    Remark VARCHAR(200),
    Maker VARCHAR(30),
    MakeDate DATETIME,
    Checker VARCHAR(30),
    CheckDate DATETIME,
    CWChecker VARCHAR(30),
    CWCheckDate DATETIME,
    MDefineItem1 VARCHAR(100), MDefineItem2 VARCHAR(100), MDefineItem3 VARCHAR(100),
    MDefineItem4 VARCHAR(100), MDefineItem5 VARCHAR(100), MDefineItem6 VARCHAR(100),
    MDefineItem7 DECIMAL(18,4), MDefineItem8 DECIMAL(18,4), MDefineItem9 DECIMAL(18,4), MDefineItem10 DECIMAL(18,4),
    KEY (BillCode, BillDate),
    KEY (WareHouseCode, KjYear, Period)
);

CREATE TABLE Gy_InOutSub (
    InOutMainID INT NOT NULL,
    InOutSubID INT NOT NULL,
    MatInCode VARCHAR(61) NOT NULL,
    InQuantity DECIMAL(18,4) DEFAULT 0,
    InMoney DECIMAL(18,4) DEFAULT 0,
    OutQuantity DECIMAL(18,4) DEFAULT 0,
    OutMoney DECIMAL(18,4) DEFAULT 0,
    FactPrice DECIMAL(18,6) DEFAULT 0,
    CostPrice DECIMAL(18,6) DEFAULT 0,
    InReProfit DECIMAL(18,4) DEFAULT 0,
    InReProfitRate DECIMAL(18,6) DEFAULT 0,
    OutReProfit DECIMAL(18,4) DEFAULT 0,
    OutReProfitRate DECIMAL(18,6) DEFAULT 0,
    BoxQuantity DECIMAL(18,4) DEFAULT 0,
    UnitWeight DECIMAL(18,4) DEFAULT 0,
    RemarkSub VARCHAR(200),
    OrderCode VARCHAR(160),
    OrderMainID INT,
    OrderSubID INT,
    IsLookOver TINYINT(1) NOT NULL DEFAULT 0,
    SDefineItem1 VARCHAR(100), SDefineItem2 VARCHAR(100), SDefineItem3 VARCHAR(100),
    SDefineItem4 VARCHAR(100), SDefineItem5 VARCHAR(100), SDefineItem6 VARCHAR(100),
    SDefineItem7 DECIMAL(18,4), SDefineItem8 DECIMAL(18,4), SDefineItem9 DECIMAL(18,4), SDefineItem10 DECIMAL(18,4),
    PRIMARY KEY (InOutMainID, InOutSubID),
    KEY (MatInCode),
    KEY (OrderMainID, OrderSubID)
);

-- Transfers 1080: out of WareHouseOutCode into WareHouseInCode
CREATE TABLE Kf_MoveMain (
    MoveMainID INT NOT NULL PRIMARY KEY,
    MoveCode VARCHAR(30) NOT NULL,
    BillDate DATETIME NOT NULL,
    KjYear INT NOT NULL,
    Period INT NOT NULL,
    WareHouseOutCode VARCHAR(30),
    PersonOutCode VARCHAR(30),
    WareHouseInCode VARCHAR(30),
    PersonInCode VARCHAR(30),
    PersonCode VARCHAR(30),
    AccountmanCode VARCHAR(30),
    Remark VARCHAR(200),
    Maker VARCHAR(30),
    MakeDate DATETIME,
    Checker VARCHAR(30),
    CheckDate DATETIME,
    CWChecker VARCHAR(30),
    CWCheckDate DATETIME,
    MDefineItem1 VARCHAR(100), MDefineItem2 VARCHAR(100), MDefineItem3 VARCHAR(100),
    MDefineItem4 VARCHAR(100), MDefineItem5 VARCHAR(100), MDefineItem6 VARCHAR(100),
    MDefineItem7 DECIMAL(18,4), MDefineItem8 DECIMAL(18,4), MDefineItem9 DECIMAL(18,4), MDefineItem10 DECIMAL(18,4)
);

CREATE TABLE Kf_MoveSub (
    MoveMainID INT NOT NULL,
    MoveSubID INT NOT NULL,
    MatInCode VARCHAR(61) NOT NULL,
    Quantity DECIMAL(18,4) DEFAULT 0,
    Price DECIMAL(18,6) DEFAULT 0,
    FMoney DECIMAL(18,4) DEFAULT 0,
    RemarkSub VARCHAR(200),
    SDefineItem1 VARCHAR(100), SDefineItem2 VARCHAR(100), SDefineItem3 VARCHAR(100),
    SDefineItem4 VARCHAR(100), SDefineItem5 VARCHAR(100), SDefineItem6 VARCHAR(100),
    SDefineItem7 DECIMAL(18,4), SDefineItem8 DECIMAL(18,4), SDefineItem9 DECIMAL(18,4), SDefineItem10 DECIMAL(18,4),
    PRIMARY KEY (MoveMainID, MoveSubID),
    KEY (MatInCode)
);

-- Stock counts 1090: the check writes a 1040 bill (OperationInCode 104001) for gains, a 1041 bill (104101) for losses
CREATE TABLE Kf_InventoryMain (
    InventoryMainID INT NOT NULL PRIMARY KEY,
    InventoryCode VARCHAR(30) NOT NULL,
    BillDate DATETIME NOT NULL,
    KjYear INT NOT NULL,
    Period INT NOT NULL,
    WareHouseCode VARCHAR(30),
    OperationInCode VARCHAR(10),
    OperationOutCode VARCHAR(10),
    PersonCode VARCHAR(30),
    Remark VARCHAR(200),
    Maker VARCHAR(30),
    MakeDate DATETIME,
    Checker VARCHAR(30),
    CheckDate DATETIME,
    MDefineItem1 VARCHAR(100), MDefineItem2 VARCHAR(100), MDefineItem3 VARCHAR(100),
    MDefineItem4 VARCHAR(100), MDefineItem5 VARCHAR(100), MDefineItem6 VARCHAR(100),
    MDefineItem7 DECIMAL(18,4), MDefineItem8 DECIMAL(18,4), MDefineItem9 DECIMAL(18,4), MDefineItem10 DECIMAL(18,4)
);

CREATE TABLE Kf_InventorySub (
    InventoryMainID INT NOT NULL,
    InventorySubID INT NOT NULL,
    MatInCode VARCHAR(61) NOT NULL,
    AccQuantity DECIMAL(18,4) DEFAULT 0,
    InveQuantity DECIMAL(18,4) DEFAULT 0,
    DiffQuantity DECIMAL(18,4) DEFAULT 0,
    Cause VARCHAR(200),
    RemarkSub VARCHAR(200),
    SDefineItem1 VARCHAR(100), SDefineItem2 VARCHAR(100), SDefineItem3 VARCHAR(100),
    SDefineItem4 VARCHAR(100), SDefineItem5 VARCHAR(100), SDefineItem6 VARCHAR(100),
    SDefineItem7 DECIMAL(18,4), SDefineItem8 DECIMAL(18,4), SDefineItem9 DECIMAL(18,4), SDefineItem10 DECIMAL(18,4),
    PRIMARY KEY (InventoryMainID, InventorySubID)
);

-- Current stock per warehouse and stock item (MatInCode carries the colour), kept by the checks
CREATE TABLE Kf_NowQuantity (
    WareHouseCode VARCHAR(30) NOT NULL,
    MatInCode VARCHAR(61) NOT NULL,
    NowQuantity DECIMAL(18,4) NOT NULL DEFAULT 0,
    NowMoney DECIMAL(18,4) NOT NULL DEFAULT 0,
    PRIMARY KEY (WareHouseCode, MatInCode),
    KEY (MatInCode)
);

-- Period balances per warehouse and stock item, written by the month-end close (Kf_Sp_MonthCheck)
CREATE TABLE Kf_MonthBalance (
    KjYear INT NOT NULL,
    Period INT NOT NULL,
    WareHouseCode VARCHAR(30) NOT NULL,
    MatInCode VARCHAR(61) NOT NULL,
    StartQuantity DECIMAL(18,4) NOT NULL DEFAULT 0,
    StartMoney DECIMAL(18,4) NOT NULL DEFAULT 0,
    StartReProfit DECIMAL(18,4) NOT NULL DEFAULT 0,
    InQuantity DECIMAL(18,4) NOT NULL DEFAULT 0,
    InMoney DECIMAL(18,4) NOT NULL DEFAULT 0,
    InReProfit DECIMAL(18,4) NOT NULL DEFAULT 0,
    OutQuantity DECIMAL(18,4) NOT NULL DEFAULT 0,
    OutMoney DECIMAL(18,4) NOT NULL DEFAULT 0,
    OutReProfit DECIMAL(18,4) NOT NULL DEFAULT 0,
    EndQuantity DECIMAL(18,4) NOT NULL DEFAULT 0,
    EndMoney DECIMAL(18,4) NOT NULL DEFAULT 0,
    EndReProfit DECIMAL(18,4) NOT NULL DEFAULT 0,
    PRIMARY KEY (KjYear, Period, WareHouseCode, MatInCode)
);

-- Stock items with their material, colour and unit (IsColor 1 = the item carries a colour)
CREATE VIEW Kf_V_MatIn AS
SELECT G.MatInCode, G.MaterialCode, I.MaterialName, I.Model, G.ColorCode, C.ColorName, I.IsColor, I.UnitCode, U.UnitName,
       I.UnitWeight, I.MaterialSortCode, I.WareHouseCode, G.CostPrice
FROM Gy_Material G JOIN Gy_MaterialInfo I ON I.MaterialCode = G.MaterialCode
     LEFT JOIN Gy_Color C ON C.ColorCode = G.ColorCode LEFT JOIN Gy_Unit U ON U.UnitCode = I.UnitCode;

-- In/out bills: main with names; lines as the bill shows them (returns with positive quantities and money);
-- the flat list (main and lines) for the condition queries. WareHouseCode of a line is the material's default warehouse.
CREATE VIEW Kf_V_InOutMain AS
SELECT M.*, W.WareHouseName, O.OperationTypeName, B.BaccName, P.PersonName, Q.PersonName AS CountermanName,
       A.PersonName AS AccountmanName, UM.UserName AS MakerName, UC.UserName AS CheckerName, UW.UserName AS CWCheckerName
FROM Gy_InOutMain M LEFT JOIN Gy_WareHouse W ON W.WareHouseCode = M.WareHouseCode
     LEFT JOIN Gy_OperationType O ON O.OperationTypeCode = M.OperationTypeCode LEFT JOIN Gy_Bacc B ON B.BaccCode = M.BaccCode
     LEFT JOIN Gy_Person P ON P.PersonCode = M.PersonCode LEFT JOIN Gy_Person Q ON Q.PersonCode = M.CountermanCode
     LEFT JOIN Gy_Person A ON A.PersonCode = M.AccountmanCode LEFT JOIN Gy_User UM ON UM.UserCode = M.Maker
     LEFT JOIN Gy_User UC ON UC.UserCode = M.Checker LEFT JOIN Gy_User UW ON UW.UserCode = M.CWChecker;

CREATE VIEW Kf_V_InOutSub AS
SELECT M.BillCode, S.InOutMainID, S.InOutSubID, S.MatInCode, T.MaterialCode, T.MaterialName, T.Model, T.ColorCode, T.ColorName,
       T.IsColor, T.UnitCode, T.UnitName, T.MaterialSortCode, T.WareHouseCode,
       (1 - 2 * M.RedBlueFlag) * S.InQuantity AS InQuantity, (1 - 2 * M.RedBlueFlag) * S.InMoney AS InMoney,
       (1 - 2 * M.RedBlueFlag) * S.OutQuantity AS OutQuantity, (1 - 2 * M.RedBlueFlag) * S.OutMoney AS OutMoney,
       S.FactPrice, S.CostPrice, S.InReProfit, S.InReProfitRate, S.OutReProfit, S.OutReProfitRate,
       (1 - 2 * M.RedBlueFlag) * S.BoxQuantity AS BoxQuantity, S.UnitWeight, S.RemarkSub, S.OrderCode, S.OrderMainID,
       S.OrderSubID, S.IsLookOver, S.SDefineItem1, S.SDefineItem2, S.SDefineItem3, S.SDefineItem4, S.SDefineItem5,
       S.SDefineItem6, S.SDefineItem7, S.SDefineItem8, S.SDefineItem9, S.SDefineItem10
FROM Gy_InOutSub S JOIN Gy_InOutMain M ON M.InOutMainID = S.InOutMainID LEFT JOIN Kf_V_MatIn T ON T.MatInCode = S.MatInCode;

CREATE VIEW Kf_V_InOut AS
SELECT M.*, S.InOutSubID, S.MatInCode, S.MaterialCode, S.MaterialName, S.Model, S.ColorCode, S.ColorName, S.IsColor,
       S.UnitCode, S.UnitName, S.MaterialSortCode, S.InQuantity, S.InMoney, S.OutQuantity, S.OutMoney, S.FactPrice,
       S.CostPrice, S.InReProfit, S.InReProfitRate, S.OutReProfit, S.OutReProfitRate, S.BoxQuantity, S.UnitWeight,
       S.RemarkSub, S.OrderMainID, S.OrderSubID, S.IsLookOver, S.SDefineItem1, S.SDefineItem2, S.SDefineItem3,
       S.SDefineItem4, S.SDefineItem5, S.SDefineItem6, S.SDefineItem7, S.SDefineItem8, S.SDefineItem9, S.SDefineItem10
FROM Kf_V_InOutMain M JOIN Kf_V_InOutSub S ON S.InOutMainID = M.InOutMainID;

CREATE VIEW Kf_V_BeginMain AS SELECT * FROM Kf_V_InOutMain WHERE BillCode = '1010';
CREATE VIEW Kf_V_BeginSub AS SELECT * FROM Kf_V_InOutSub WHERE BillCode = '1010';
CREATE VIEW Kf_V_Begin AS SELECT * FROM Kf_V_InOut WHERE BillCode = '1010';
CREATE VIEW Kf_V_StockInMain AS SELECT * FROM Kf_V_InOutMain WHERE BillCode = '1020';
CREATE VIEW Kf_V_StockInSub AS SELECT * FROM Kf_V_InOutSub WHERE BillCode = '1020';
CREATE VIEW Kf_V_StockIn AS SELECT * FROM Kf_V_InOut WHERE BillCode = '1020';
CREATE VIEW Kf_V_StockExitMain AS SELECT * FROM Kf_V_InOutMain WHERE BillCode = '1021';
CREATE VIEW Kf_V_StockExitSub AS SELECT * FROM Kf_V_InOutSub WHERE BillCode = '1021';
CREATE VIEW Kf_V_StockExit AS SELECT * FROM Kf_V_InOut WHERE BillCode = '1021';
CREATE VIEW Kf_V_SellOutMain AS SELECT * FROM Kf_V_InOutMain WHERE BillCode = '1030';
CREATE VIEW Kf_V_SellOutSub AS SELECT * FROM Kf_V_InOutSub WHERE BillCode = '1030';
CREATE VIEW Kf_V_SellOut AS SELECT * FROM Kf_V_InOut WHERE BillCode = '1030';
CREATE VIEW Kf_V_SellExitMain AS SELECT * FROM Kf_V_InOutMain WHERE BillCode = '1031';
CREATE VIEW Kf_V_SellExitSub AS SELECT * FROM Kf_V_InOutSub WHERE BillCode = '1031';
CREATE VIEW Kf_V_SellExit AS SELECT * FROM Kf_V_InOut WHERE BillCode = '1031';
CREATE VIEW Kf_V_OtherInMain AS SELECT * FROM Kf_V_InOutMain WHERE BillCode = '1040';
CREATE VIEW Kf_V_OtherInSub AS SELECT * FROM Kf_V_InOutSub WHERE BillCode = '1040';
CREATE VIEW Kf_V_OtherIn AS SELECT * FROM Kf_V_InOut WHERE BillCode = '1040';
CREATE VIEW Kf_V_OtherOutMain AS SELECT * FROM Kf_V_InOutMain WHERE BillCode = '1041';
CREATE VIEW Kf_V_OtherOutSub AS SELECT * FROM Kf_V_InOutSub WHERE BillCode = '1041';
CREATE VIEW Kf_V_OtherOut AS SELECT * FROM Kf_V_InOut WHERE BillCode = '1041';

-- Transfers: lines with boxes (Quantity / UnitWeight, rounded up) and the stock of the issuing warehouse
CREATE VIEW Kf_V_MoveMain AS
SELECT M.*, WO.WareHouseName AS WareHouseOutName, WI.WareHouseName AS WareHouseInName, PO.PersonName AS PersonOutName,
       PI.PersonName AS PersonInName, P.PersonName, UM.UserName AS MakerName, UC.UserName AS CheckerName
FROM Kf_MoveMain M LEFT JOIN Gy_WareHouse WO ON WO.WareHouseCode = M.WareHouseOutCode
     LEFT JOIN Gy_WareHouse WI ON WI.WareHouseCode = M.WareHouseInCode LEFT JOIN Gy_Person PO ON PO.PersonCode = M.PersonOutCode
     LEFT JOIN Gy_Person PI ON PI.PersonCode = M.PersonInCode LEFT JOIN Gy_Person P ON P.PersonCode = M.PersonCode
     LEFT JOIN Gy_User UM ON UM.UserCode = M.Maker LEFT JOIN Gy_User UC ON UC.UserCode = M.Checker;

CREATE VIEW Kf_V_MoveSub AS
SELECT S.*, T.MaterialCode, T.MaterialName, T.Model, T.ColorCode, T.ColorName, T.IsColor, T.UnitCode, T.UnitName,
       T.MaterialSortCode, T.UnitWeight, CEILING(S.Quantity / NULLIF(T.UnitWeight, 0)) AS BoxQuantity, N.NowQuantity
FROM Kf_MoveSub S JOIN Kf_MoveMain M ON M.MoveMainID = S.MoveMainID LEFT JOIN Kf_V_MatIn T ON T.MatInCode = S.MatInCode
     LEFT JOIN Kf_NowQuantity N ON N.WareHouseCode = M.WareHouseOutCode AND N.MatInCode = S.MatInCode;

CREATE VIEW Kf_V_Move AS
SELECT M.*, S.MoveSubID, S.MatInCode, S.Quantity, S.Price, S.FMoney, S.RemarkSub, S.MaterialCode, S.MaterialName, S.Model,
       S.ColorCode, S.ColorName, S.IsColor, S.UnitCode, S.UnitName, S.MaterialSortCode, S.UnitWeight, S.BoxQuantity
FROM Kf_V_MoveMain M JOIN Kf_V_MoveSub S ON S.MoveMainID = M.MoveMainID;

-- Current stock with its material, for the reference lists of transfers and stock counts
CREATE VIEW Kf_V_NowQuantity AS
SELECT N.WareHouseCode, W.WareHouseName, N.MatInCode, T.MaterialCode, T.MaterialName, T.Model, T.ColorCode, T.ColorName,
       T.IsColor, T.UnitCode, T.UnitName, T.MaterialSortCode, T.UnitWeight, N.NowQuantity, N.NowMoney,
       IF(N.NowQuantity > 0, ROUND(N.NowMoney / N.NowQuantity, 6), T.CostPrice) AS Price
FROM Kf_NowQuantity N JOIN Kf_V_MatIn T ON T.MatInCode = N.MatInCode LEFT JOIN Gy_WareHouse W ON W.WareHouseCode = N.WareHouseCode;

CREATE VIEW Kf_V_MoveDsc AS SELECT * FROM Kf_V_NowQuantity;
CREATE VIEW Kf_V_InventoryDsc AS SELECT *, NowQuantity AS AccQuantity FROM Kf_V_NowQuantity;

-- Stock counts
CREATE VIEW Kf_V_InventoryMain AS
SELECT M.*, W.WareHouseName, P.PersonName, UM.UserName AS MakerName, UC.UserName AS CheckerName
FROM Kf_InventoryMain M LEFT JOIN Gy_WareHouse W ON W.WareHouseCode = M.WareHouseCode
     LEFT JOIN Gy_Person P ON P.PersonCode = M.PersonCode LEFT JOIN Gy_User UM ON UM.UserCode = M.Maker
     LEFT JOIN Gy_User UC ON UC.UserCode = M.Checker;

CREATE VIEW Kf_V_InventorySub AS
SELECT S.*, T.MaterialCode, T.MaterialName, T.Model, T.ColorCode, T.ColorName, T.IsColor, T.UnitCode, T.UnitName,
       T.MaterialSortCode, N.NowQuantity
FROM Kf_InventorySub S JOIN Kf_InventoryMain M ON M.InventoryMainID = S.InventoryMainID
     LEFT JOIN Kf_V_MatIn T ON T.MatInCode = S.MatInCode
     LEFT JOIN Kf_NowQuantity N ON N.WareHouseCode = M.WareHouseCode AND N.MatInCode = S.MatInCode;

CREATE VIEW Kf_V_Inventory AS
SELECT M.*, S.InventorySubID, S.MatInCode, S.AccQuantity, S.InveQuantity, S.DiffQuantity, S.Cause, S.RemarkSub,
       S.MaterialCode, S.MaterialName, S.Model, S.ColorCode, S.ColorName, S.IsColor, S.UnitCode, S.UnitName, S.MaterialSortCode
FROM Kf_V_InventoryMain M JOIN Kf_V_InventorySub S ON S.InventoryMainID = M.InventoryMainID;

-- The lines of any bill by its ID (IDs are unique over all bills), for the collect functions
CREATE VIEW Kf_V_BillLine AS
SELECT InOutMainID AS BillID, MatInCode, InQuantity, InMoney, OutQuantity, OutMoney, 0 AS Quantity, 0 AS FMoney,
       0 AS AccQuantity, 0 AS InveQuantity, 0 AS DiffQuantity, BoxQuantity, InReProfit, OutReProfit
FROM Kf_V_InOutSub
UNION ALL
SELECT MoveMainID, MatInCode, 0, 0, 0, 0, Quantity, FMoney, 0, 0, 0, BoxQuantity, 0, 0 FROM Kf_V_MoveSub
UNION ALL
SELECT InventoryMainID, MatInCode, 0, 0, 0, 0, 0, 0, AccQuantity, InveQuantity, DiffQuantity, 0, 0, 0 FROM Kf_InventorySub;

-- Stock movements of every bill, one row per warehouse and line: in and out quantities, money at cost
-- (issues at the CostPrice the check stored), StartFlag 1 = opening stock; Checker NULL = not posted
CREATE VIEW Kf_V_StockFlow AS
SELECT M.InOutMainID AS BillID, M.BillCode, M.WareHouseCode, S.MatInCode, M.KjYear, M.Period, M.BillDate, M.StartFlag,
       M.Checker, S.InQuantity, S.InMoney, S.OutQuantity, ROUND(S.OutQuantity * S.CostPrice, 4) AS OutMoney,
       S.InReProfit, S.OutReProfit
FROM Gy_InOutMain M JOIN Gy_InOutSub S ON S.InOutMainID = M.InOutMainID
UNION ALL
SELECT M.MoveMainID, '1080', M.WareHouseOutCode, S.MatInCode, M.KjYear, M.Period, M.BillDate, 0, M.Checker,
       0, 0, S.Quantity, S.FMoney, 0, 0
FROM Kf_MoveMain M JOIN Kf_MoveSub S ON S.MoveMainID = M.MoveMainID
UNION ALL
SELECT M.MoveMainID, '1080', M.WareHouseInCode, S.MatInCode, M.KjYear, M.Period, M.BillDate, 0, M.Checker,
       S.Quantity, S.FMoney, 0, 0, 0, 0
FROM Kf_MoveMain M JOIN Kf_MoveSub S ON S.MoveMainID = M.MoveMainID;

DELIMITER //
-- The lines of a bill summed by material (pByMaterial 1) or by stock item, into temporary table Kf_BillCollect
CREATE PROCEDURE Kf_Sp_CollectBill(pBillID INT, pByMaterial INT)
BEGIN
    CREATE OR REPLACE TEMPORARY TABLE Kf_BillCollect AS
    SELECT IF(pByMaterial, NULL, L.MatInCode) AS MatInCode, T.MaterialCode, MAX(T.MaterialName) AS MaterialName,
           MAX(T.Model) AS Model, IF(pByMaterial, NULL, MAX(T.ColorCode)) AS ColorCode,
           IF(pByMaterial, NULL, MAX(T.ColorName)) AS ColorName, MAX(T.UnitName) AS UnitName,
           SUM(L.InQuantity) AS InQuantity, SUM(L.InMoney) AS InMoney, SUM(L.OutQuantity) AS OutQuantity,
           SUM(L.OutMoney) AS OutMoney, SUM(L.Quantity) AS Quantity, SUM(L.FMoney) AS FMoney,
           SUM(L.AccQuantity) AS AccQuantity, SUM(L.InveQuantity) AS InveQuantity, SUM(L.DiffQuantity) AS DiffQuantity,
           SUM(L.BoxQuantity) AS BoxQuantity, ROUND(SUM(L.InMoney) / NULLIF(SUM(L.InQuantity), 0), 6) AS FactPrice,
           SUM(L.InReProfit) AS InReProfit, SUM(L.OutReProfit) AS OutReProfit
    FROM Kf_V_BillLine L LEFT JOIN Kf_V_MatIn T ON T.MatInCode = L.MatInCode
    WHERE L.BillID = pBillID GROUP BY T.MaterialCode, IF(pByMaterial, '', L.MatInCode) ORDER BY 2, 1;
END //

-- Collect functions of a bill (table-valued, as temporary tables of the same name): by material, by stock item
-- (material and colour), and the money by material
CREATE PROCEDURE Kf_Fn_GetInOutCollectMaterial(pBillID INT)
    BEGIN CALL Kf_Sp_CollectBill(pBillID, 1); CREATE OR REPLACE TEMPORARY TABLE Kf_Fn_GetInOutCollectMaterial AS SELECT * FROM Kf_BillCollect; END //
CREATE PROCEDURE Kf_Fn_GetInOutCollectQuantity(pBillID INT)
    BEGIN CALL Kf_Sp_CollectBill(pBillID, 0); CREATE OR REPLACE TEMPORARY TABLE Kf_Fn_GetInOutCollectQuantity AS SELECT * FROM Kf_BillCollect; END //
CREATE PROCEDURE Kf_Fn_GetInOutCollectMoney(pBillID INT)
    BEGIN CALL Kf_Sp_CollectBill(pBillID, 1); CREATE OR REPLACE TEMPORARY TABLE Kf_Fn_GetInOutCollectMoney AS SELECT * FROM Kf_BillCollect; END //

-- 1 when the period is closed for the warehouse: the period or a later one is closed, or the warehouse has
-- closed the current period (EndDealFlag) while the others have not
CREATE FUNCTION Kf_Fn_PeriodClosed(pKjYear INT, pPeriod INT, pWareHouseCode VARCHAR(30)) RETURNS TINYINT
BEGIN
    RETURN EXISTS (SELECT 1 FROM Gy_Kjrlb WHERE KfFlag = 1 AND KjYear * 100 + Period >= pKjYear * 100 + pPeriod)
        OR EXISTS (SELECT 1 FROM Gy_WareHouse WHERE WareHouseCode = pWareHouseCode AND EndDealFlag = 1
                   AND pKjYear * 100 + pPeriod <= (SELECT MIN(KjYear * 100 + Period) FROM Gy_Kjrlb WHERE KfFlag = 0));
END //

-- Average cost of a stock item in a warehouse; with no stock there, the item's last average cost
CREATE FUNCTION Kf_Fn_AverageCost(pWareHouseCode VARCHAR(30), pMatInCode VARCHAR(61)) RETURNS DECIMAL(18,6)
BEGIN
    RETURN IFNULL((SELECT NowMoney / NowQuantity FROM Kf_NowQuantity
                   WHERE WareHouseCode = pWareHouseCode AND MatInCode = pMatInCode AND NowQuantity > 0),
                  IFNULL((SELECT CostPrice FROM Gy_Material WHERE MatInCode = pMatInCode), 0));
END //

-- Refusals common to every bill action: a missing bill, a closed period, a checked bill that is changed or checked again,
-- an unchecked bill that is unchecked, a bill the financial check holds
CREATE PROCEDURE Kf_Sp_BillGuard(pFound INT, pAction INT, pClosed INT, pChecker VARCHAR(30), pCWChecker VARCHAR(30))
BEGIN
    IF pFound = 0 AND pAction IN (3, 4) THEN
        SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = '该单据不存在,可能已被其他用户删除！';
    ELSEIF pClosed AND pAction IN (1, 2, 3, 4) THEN
        SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = '单据所在会计期间已结帐,不能处理！';
    ELSEIF pChecker IS NOT NULL AND pAction = 2 THEN
        SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = '当前单据已审核,不能修改或删除！';
    ELSEIF pChecker IS NOT NULL AND pAction = 3 THEN
        SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = '当前单据已审核！';
    ELSEIF pChecker IS NULL AND pAction = 4 THEN
        SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = '当前单据未审核！';
    ELSEIF pCWChecker IS NOT NULL AND pAction = 4 THEN
        SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = '当前单据已财务审核,不能弃审！';
    END IF;
END //

-- Keeps the stock items' total stock and average cost in step with Kf_NowQuantity; a stocked item is in use
CREATE PROCEDURE Kf_Sp_MaterialStorage()
BEGIN
    UPDATE Gy_Material G LEFT JOIN (SELECT MatInCode, SUM(NowQuantity) AS Q, SUM(NowMoney) AS M FROM Kf_NowQuantity
                                    GROUP BY MatInCode) N ON N.MatInCode = G.MatInCode
    SET G.NowStorage = IFNULL(N.Q, 0), G.CostPrice = IF(N.Q > 0, N.M / N.Q, G.CostPrice),
        G.IsUse = G.IsUse OR N.MatInCode IS NOT NULL;
    UPDATE Gy_MaterialInfo I SET I.IsUse = 1
    WHERE EXISTS (SELECT 1 FROM Gy_Material G WHERE G.MaterialCode = I.MaterialCode AND G.IsUse = 1);
END //

-- Posts a bill's movements to current stock (pSign 1) or takes them back (-1). Unless Gy_AllowZeroOut is '0',
-- no stock may go below zero.
CREATE PROCEDURE Kf_Sp_PostStock(pBillID INT, pSign INT)
BEGIN
    DECLARE vMessage VARCHAR(200);
    SELECT CONCAT(F.WareHouseCode, ' ', F.MatInCode, ' 出库数量不可大于当前存货量', 0 + IFNULL(N.NowQuantity, 0), '！')
    INTO vMessage
    FROM (SELECT WareHouseCode, MatInCode, pSign * SUM(InQuantity - OutQuantity) AS Q FROM Kf_V_StockFlow
          WHERE BillID = pBillID GROUP BY WareHouseCode, MatInCode) F
         LEFT JOIN Kf_NowQuantity N ON N.WareHouseCode = F.WareHouseCode AND N.MatInCode = F.MatInCode
    WHERE IFNULL(N.NowQuantity, 0) + F.Q < 0
      AND NOT EXISTS (SELECT 1 FROM Gy_AccInformation WHERE ItemCode = 'Gy_AllowZeroOut' AND ItemValue = '0')
    LIMIT 1;
    IF vMessage IS NOT NULL THEN
        SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = vMessage;
    END IF;
    INSERT INTO Kf_NowQuantity (WareHouseCode, MatInCode, NowQuantity, NowMoney)
    SELECT WareHouseCode, MatInCode, pSign * SUM(InQuantity - OutQuantity), pSign * SUM(InMoney - OutMoney)
    FROM Kf_V_StockFlow WHERE BillID = pBillID GROUP BY WareHouseCode, MatInCode
    ON DUPLICATE KEY UPDATE NowQuantity = NowQuantity + VALUES(NowQuantity), NowMoney = NowMoney + VALUES(NowMoney);
    CALL Kf_Sp_MaterialStorage();
END //

-- In/out bills 1010-1041: 1 after save, 2 delete, 3 check (issues take the warehouse's average cost, then the bill
-- is posted), 4 uncheck; 5 and 6 (financial check) belong to Rp. Opening bills only while the warehouse is not opened.
CREATE PROCEDURE Kf_Sp_InOutAction(pInOutMainID INT, pAction INT, pChecker VARCHAR(30), pCheckDate VARCHAR(40))
BEGIN
    DECLARE vFound INT DEFAULT 0;
    DECLARE vBillCode VARCHAR(4);
    DECLARE vWareHouseCode VARCHAR(30);
    DECLARE vClosed INT DEFAULT 0;
    DECLARE vChecker, vCWChecker VARCHAR(30);
    SELECT 1, BillCode, WareHouseCode, Kf_Fn_PeriodClosed(KjYear, Period, WareHouseCode), Checker, CWChecker
    INTO vFound, vBillCode, vWareHouseCode, vClosed, vChecker, vCWChecker
    FROM Gy_InOutMain WHERE InOutMainID = pInOutMainID;
    CALL Kf_Sp_BillGuard(vFound, pAction, vClosed, vChecker, vCWChecker);
    IF vBillCode = '1010' AND pAction IN (1, 2, 3, 4)
       AND EXISTS (SELECT 1 FROM Gy_WareHouse WHERE WareHouseCode = vWareHouseCode AND BeginDealFlag = 1) THEN
        SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = '期初已结帐！';
    END IF;
    IF pAction = 2 THEN
        DELETE FROM Gy_InOutSub WHERE InOutMainID = pInOutMainID;
        DELETE FROM Gy_InOutMain WHERE InOutMainID = pInOutMainID;
    ELSEIF pAction = 3 THEN
        UPDATE Gy_InOutSub S JOIN Gy_InOutMain M ON M.InOutMainID = S.InOutMainID
        SET S.CostPrice = Kf_Fn_AverageCost(M.WareHouseCode, S.MatInCode) WHERE S.InOutMainID = pInOutMainID AND M.InOutFlag = 0;
        CALL Kf_Sp_PostStock(pInOutMainID, 1);
        UPDATE Gy_InOutMain SET Checker = IFNULL(pChecker, ''), CheckDate = IFNULL(pCheckDate, NOW())
        WHERE InOutMainID = pInOutMainID;
    ELSEIF pAction = 4 THEN
        CALL Kf_Sp_PostStock(pInOutMainID, -1);
        UPDATE Gy_InOutMain SET Checker = NULL, CheckDate = NULL WHERE InOutMainID = pInOutMainID;
    ELSEIF pAction IN (5, 6) THEN
        CALL Rp_Sp_InOutTransfer(pInOutMainID, pAction, pChecker, pCheckDate);
    END IF;
END //

CREATE PROCEDURE Kf_Sp_BeginAction(pID INT, pAction INT, pChecker VARCHAR(30), pCheckDate VARCHAR(40))
    BEGIN CALL Kf_Sp_InOutAction(pID, pAction, pChecker, pCheckDate); END //
CREATE PROCEDURE Kf_Sp_StockInAction(pID INT, pAction INT, pChecker VARCHAR(30), pCheckDate VARCHAR(40), pHardwareValue VARCHAR(200))
    BEGIN CALL Kf_Sp_InOutAction(pID, pAction, pChecker, pCheckDate); END //
CREATE PROCEDURE Kf_Sp_StockExitAction(pID INT, pAction INT, pChecker VARCHAR(30), pCheckDate VARCHAR(40))
    BEGIN CALL Kf_Sp_InOutAction(pID, pAction, pChecker, pCheckDate); END //
CREATE PROCEDURE Kf_Sp_SellOutAction(pID INT, pAction INT, pChecker VARCHAR(30), pCheckDate VARCHAR(40), pHardwareValue VARCHAR(200))
    BEGIN CALL Kf_Sp_InOutAction(pID, pAction, pChecker, pCheckDate); END //
CREATE PROCEDURE Kf_Sp_SellExitAction(pID INT, pAction INT, pChecker VARCHAR(30), pCheckDate VARCHAR(40))
    BEGIN CALL Kf_Sp_InOutAction(pID, pAction, pChecker, pCheckDate); END //
CREATE PROCEDURE Kf_Sp_OtherInAction(pID INT, pAction INT, pChecker VARCHAR(30), pCheckDate VARCHAR(40))
    BEGIN CALL Kf_Sp_InOutAction(pID, pAction, pChecker, pCheckDate); END //
CREATE PROCEDURE Kf_Sp_OtherOutAction(pID INT, pAction INT, pChecker VARCHAR(30), pCheckDate VARCHAR(40))
    BEGIN CALL Kf_Sp_InOutAction(pID, pAction, pChecker, pCheckDate); END //

-- Transfers: the check gives lines without money the issuing warehouse's average cost, then posts out of one
-- warehouse and into the other
CREATE PROCEDURE Kf_Sp_MoveAction(pID INT, pAction INT, pChecker VARCHAR(30), pCheckDate VARCHAR(40))
BEGIN
    DECLARE vFound INT DEFAULT 0;
    DECLARE vClosed INT DEFAULT 0;
    DECLARE vChecker, vCWChecker VARCHAR(30);
    SELECT 1, Kf_Fn_PeriodClosed(KjYear, Period, WareHouseOutCode) OR Kf_Fn_PeriodClosed(KjYear, Period, WareHouseInCode),
           Checker, CWChecker
    INTO vFound, vClosed, vChecker, vCWChecker FROM Kf_MoveMain WHERE MoveMainID = pID;
    CALL Kf_Sp_BillGuard(vFound, pAction, vClosed, vChecker, vCWChecker);
    IF pAction = 2 THEN
        DELETE FROM Kf_MoveSub WHERE MoveMainID = pID;
        DELETE FROM Kf_MoveMain WHERE MoveMainID = pID;
    ELSEIF pAction = 3 THEN
        UPDATE Kf_MoveSub S JOIN Kf_MoveMain M ON M.MoveMainID = S.MoveMainID
        SET S.Price = Kf_Fn_AverageCost(M.WareHouseOutCode, S.MatInCode),
            S.FMoney = ROUND(S.Quantity * Kf_Fn_AverageCost(M.WareHouseOutCode, S.MatInCode), 2)
        WHERE S.MoveMainID = pID AND IFNULL(S.FMoney, 0) = 0;
        CALL Kf_Sp_PostStock(pID, 1);
        UPDATE Kf_MoveMain SET Checker = IFNULL(pChecker, ''), CheckDate = IFNULL(pCheckDate, NOW()) WHERE MoveMainID = pID;
    ELSEIF pAction = 4 THEN
        CALL Kf_Sp_PostStock(pID, -1);
        UPDATE Kf_MoveMain SET Checker = NULL, CheckDate = NULL WHERE MoveMainID = pID;
    ELSEIF pAction IN (5, 6) THEN
        CALL Rp_Sp_MoveTransfer(pID, pAction, pChecker, pCheckDate);
    END IF;
END //

-- Stock counts: the check books the differences as an other-in bill 1040 (gains, type OperationInCode) and an
-- other-out bill 1041 (losses, OperationOutCode), numbered like the count and posted; the uncheck removes them
CREATE PROCEDURE Kf_Sp_InventoryAction(pID INT, pAction INT, pChecker VARCHAR(30), pCheckDate VARCHAR(40))
BEGIN
    DECLARE vFound INT DEFAULT 0;
    DECLARE vClosed INT DEFAULT 0;
    DECLARE vChecker VARCHAR(30);
    DECLARE vCode VARCHAR(30);
    DECLARE vNewID INT;
    DECLARE vIn INT DEFAULT 1;
    SELECT 1, Kf_Fn_PeriodClosed(KjYear, Period, WareHouseCode), Checker, InventoryCode
    INTO vFound, vClosed, vChecker, vCode FROM Kf_InventoryMain WHERE InventoryMainID = pID;
    CALL Kf_Sp_BillGuard(vFound, pAction, vClosed, vChecker, NULL);
    IF pAction = 2 THEN
        DELETE FROM Kf_InventorySub WHERE InventoryMainID = pID;
        DELETE FROM Kf_InventoryMain WHERE InventoryMainID = pID;
    ELSEIF pAction = 3 THEN
        WHILE vIn >= 0 DO
            IF EXISTS (SELECT 1 FROM Kf_InventorySub WHERE InventoryMainID = pID AND DiffQuantity * (2 * vIn - 1) > 0) THEN
                UPDATE Gy_BillId SET LastID = LastID + 1;
                SELECT LastID INTO vNewID FROM Gy_BillId;
                INSERT INTO Gy_InOutMain (InOutMainID, InOutCode, BillCode, BillDate, KjYear, Period, WareHouseCode,
                       OperationTypeCode, PersonCode, InOutFlag, RedBlueFlag, StartFlag, Remark, Maker, MakeDate)
                SELECT vNewID, InventoryCode, IF(vIn = 1, '1040', '1041'), BillDate, KjYear, Period, WareHouseCode,
                       IF(vIn = 1, OperationInCode, OperationOutCode), PersonCode, vIn, 0, 0, Remark, pChecker, NOW()
                FROM Kf_InventoryMain WHERE InventoryMainID = pID;
                INSERT INTO Gy_InOutSub (InOutMainID, InOutSubID, MatInCode, InQuantity, InMoney, OutQuantity, CostPrice, RemarkSub)
                SELECT vNewID, S.InventorySubID, S.MatInCode, IF(vIn = 1, S.DiffQuantity, 0),
                       IF(vIn = 1, ROUND(S.DiffQuantity * Kf_Fn_AverageCost(M.WareHouseCode, S.MatInCode), 2), 0),
                       IF(vIn = 1, 0, -S.DiffQuantity), Kf_Fn_AverageCost(M.WareHouseCode, S.MatInCode), S.Cause
                FROM Kf_InventorySub S JOIN Kf_InventoryMain M ON M.InventoryMainID = S.InventoryMainID
                WHERE S.InventoryMainID = pID AND S.DiffQuantity * (2 * vIn - 1) > 0;
                CALL Kf_Sp_PostStock(vNewID, 1);
                UPDATE Gy_InOutMain SET Checker = IFNULL(pChecker, ''), CheckDate = IFNULL(pCheckDate, NOW()) WHERE InOutMainID = vNewID;
            END IF;
            SET vIn = vIn - 1;
        END WHILE;
        UPDATE Kf_InventoryMain SET Checker = IFNULL(pChecker, ''), CheckDate = IFNULL(pCheckDate, NOW()) WHERE InventoryMainID = pID;
    ELSEIF pAction = 4 THEN
        WHILE vIn >= 0 DO
            SET vNewID = (SELECT InOutMainID FROM Gy_InOutMain M JOIN Kf_InventoryMain I ON I.InventoryCode = M.InOutCode
                          AND M.OperationTypeCode = IF(vIn = 1, I.OperationInCode, I.OperationOutCode)
                          WHERE I.InventoryMainID = pID AND M.BillCode = IF(vIn = 1, '1040', '1041') LIMIT 1);
            IF vNewID IS NOT NULL THEN
                CALL Kf_Sp_PostStock(vNewID, -1);
                DELETE FROM Gy_InOutSub WHERE InOutMainID = vNewID;
                DELETE FROM Gy_InOutMain WHERE InOutMainID = vNewID;
            END IF;
            SET vIn = vIn - 1;
        END WHILE;
        UPDATE Kf_InventoryMain SET Checker = NULL, CheckDate = NULL WHERE InventoryMainID = pID;
    END IF;
END //
DELIMITER ;

DELIMITER //
-- Opening and period close. pWareHouse: comma-separated warehouse codes (one code for modes 3 and 4).
-- 1 open the warehouses (their opening bills must be checked), 2 reopen their opening balances (only before any
-- month-end close); 3 close the period for a warehouse: write its period balances, and when every warehouse has
-- closed, close the period itself (KfFlag) and clear the warehouses' flags; 4 take the close back.
CREATE PROCEDURE Kf_Sp_MonthCheck(pKjYear INT, pPeriod INT, pWareHouse VARCHAR(2000), pMode INT, pCpuId VARCHAR(200))
BEGIN
    DECLARE vYearPeriod INT DEFAULT pKjYear * 100 + pPeriod;
    IF pMode = 1 THEN
        IF EXISTS (SELECT 1 FROM Gy_InOutMain WHERE BillCode = '1010' AND Checker IS NULL
                   AND FIND_IN_SET(WareHouseCode, pWareHouse)) THEN
            SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = '仓库还有未审核的期初单据,不能结帐！';
        END IF;
        UPDATE Gy_WareHouse SET BeginDealFlag = 1 WHERE FIND_IN_SET(WareHouseCode, pWareHouse);
    ELSEIF pMode = 2 THEN
        IF EXISTS (SELECT 1 FROM Gy_Kjrlb WHERE KfFlag = 1)
           OR EXISTS (SELECT 1 FROM Gy_WareHouse WHERE EndDealFlag = 1 AND FIND_IN_SET(WareHouseCode, pWareHouse)) THEN
            SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = '已做月末结帐,不能恢复期初结帐！';
        END IF;
        UPDATE Gy_WareHouse SET BeginDealFlag = 0 WHERE FIND_IN_SET(WareHouseCode, pWareHouse);
    ELSEIF pMode = 3 THEN
        IF Kf_Fn_PeriodClosed(pKjYear, pPeriod, pWareHouse) THEN
            SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = '该仓库本期已结帐！';
        END IF;
        IF EXISTS (SELECT 1 FROM Gy_Kjrlb WHERE KfFlag = 0 AND KjYear * 100 + Period < vYearPeriod
                   AND KjYear * 100 + Period >= (SELECT MIN(KjYear * 100 + Period) FROM Gy_Kjrlb WHERE BeginFlag = 1)) THEN
            SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = '以前会计期间未结帐！';
        END IF;
        IF EXISTS (SELECT 1 FROM Kf_V_StockFlow WHERE Checker IS NULL AND WareHouseCode = pWareHouse
                   AND KjYear * 100 + Period <= vYearPeriod)
           OR EXISTS (SELECT 1 FROM Kf_InventoryMain WHERE Checker IS NULL AND WareHouseCode = pWareHouse
                      AND KjYear * 100 + Period <= vYearPeriod) THEN
            SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = '该仓库本期还有未审核的单据,不能结帐！';
        END IF;
        DELETE FROM Kf_MonthBalance WHERE KjYear = pKjYear AND Period = pPeriod AND WareHouseCode = pWareHouse;
        INSERT INTO Kf_MonthBalance (KjYear, Period, WareHouseCode, MatInCode, StartQuantity, StartMoney, StartReProfit,
               InQuantity, InMoney, InReProfit, OutQuantity, OutMoney, OutReProfit, EndQuantity, EndMoney, EndReProfit)
        SELECT pKjYear, pPeriod, pWareHouse, MatInCode,
               SUM(IF(B, InQuantity - OutQuantity, 0)), SUM(IF(B, InMoney - OutMoney, 0)), SUM(IF(B, InReProfit - OutReProfit, 0)),
               SUM(IF(B, 0, InQuantity)), SUM(IF(B, 0, InMoney)), SUM(IF(B, 0, InReProfit)),
               SUM(IF(B, 0, OutQuantity)), SUM(IF(B, 0, OutMoney)), SUM(IF(B, 0, OutReProfit)),
               SUM(InQuantity - OutQuantity), SUM(InMoney - OutMoney), SUM(InReProfit - OutReProfit)
        FROM (SELECT *, StartFlag = 1 OR KjYear * 100 + Period < vYearPeriod AS B FROM Kf_V_StockFlow
              WHERE Checker IS NOT NULL AND WareHouseCode = pWareHouse AND KjYear * 100 + Period <= vYearPeriod) F
        GROUP BY MatInCode;
        UPDATE Gy_WareHouse SET EndDealFlag = 1 WHERE WareHouseCode = pWareHouse;
        IF NOT EXISTS (SELECT 1 FROM Gy_WareHouse WHERE EndDealFlag = 0) THEN
            UPDATE Gy_Kjrlb SET KfFlag = 1 WHERE KjYear = pKjYear AND Period = pPeriod;
            UPDATE Gy_WareHouse SET EndDealFlag = 0;
        END IF;
    ELSEIF pMode = 4 THEN
        IF EXISTS (SELECT 1 FROM Gy_Kjrlb WHERE KjYear = pKjYear AND Period = pPeriod AND KfFlag = 1) THEN
            IF EXISTS (SELECT 1 FROM Gy_Kjrlb WHERE KfFlag = 1 AND KjYear * 100 + Period > vYearPeriod)
               OR EXISTS (SELECT 1 FROM Gy_WareHouse WHERE EndDealFlag = 1) THEN
                SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = '请先恢复以后会计期间的结帐！';
            END IF;
            UPDATE Gy_Kjrlb SET KfFlag = 0 WHERE KjYear = pKjYear AND Period = pPeriod;
            UPDATE Gy_WareHouse SET EndDealFlag = WareHouseCode <> pWareHouse;
        ELSEIF EXISTS (SELECT 1 FROM Gy_WareHouse WHERE WareHouseCode = pWareHouse AND EndDealFlag = 1) THEN
            UPDATE Gy_WareHouse SET EndDealFlag = 0 WHERE WareHouseCode = pWareHouse;
        ELSE
            SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = '当前会计期间未结帐！';
        END IF;
        DELETE FROM Kf_MonthBalance WHERE KjYear = pKjYear AND Period = pPeriod AND WareHouseCode = pWareHouse;
    END IF;
END //

-- Rebuilds current stock of a warehouse (NULL: all) from the checked bills; pDeleteFlag 1 drops items left at zero.
-- Answers the rebuilt stock.
CREATE PROCEDURE Gy_Sp_NowQuanAdJust(pDeleteFlag INT, pWareHouseCode VARCHAR(30))
BEGIN
    DELETE FROM Kf_NowQuantity WHERE pWareHouseCode IS NULL OR WareHouseCode = pWareHouseCode;
    INSERT INTO Kf_NowQuantity (WareHouseCode, MatInCode, NowQuantity, NowMoney)
    SELECT WareHouseCode, MatInCode, SUM(InQuantity - OutQuantity), SUM(InMoney - OutMoney) FROM Kf_V_StockFlow
    WHERE Checker IS NOT NULL AND (pWareHouseCode IS NULL OR WareHouseCode = pWareHouseCode)
    GROUP BY WareHouseCode, MatInCode;
    IF pDeleteFlag = 1 THEN
        DELETE FROM Kf_NowQuantity WHERE NowQuantity = 0 AND NowMoney = 0;
    END IF;
    CALL Kf_Sp_MaterialStorage();
    SELECT WareHouseCode, WareHouseName, MatInCode, MaterialCode, MaterialName, ColorName, UnitName, NowQuantity, NowMoney
    FROM Kf_V_NowQuantity WHERE pWareHouseCode IS NULL OR WareHouseCode = pWareHouseCode ORDER BY WareHouseCode, MatInCode;
END //
DELIMITER ;

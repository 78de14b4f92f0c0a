-- Xs: sales orders.

-- Sales orders 1210. Checker empty or the text 'null' = not checked. ClosedownFlag 1 = not checked (neither close
-- nor reopen), 0 = checked and open, 2 = closed. Deliveries are the sell-out/sell-exit lines (1030/1031) of Kf
-- that carry OrderMainID and OrderSubID.
CREATE TABLE Xs_OrderMain (
    OrderMainID INT NOT NULL PRIMARY KEY,
    OrderCode VARCHAR(30) NOT NULL,
    BillDate DATETIME NOT NULL,
    KjYear INT NOT NULL,
    Period INT NOT NULL,
    PersonCode VARCHAR(30),
    BaccCode VARCHAR(30),
    Remark VARCHAR(200),
    Maker VARCHAR(30),
    MakeDate DATETIME,
    Checker VARCHAR(30),
    CheckDate DATETIME,
    ClosedownFlag INT NOT NULL DEFAULT 1,
    MDefineItem1 VARCHAR(100), MDefineItem2 VARCHAR(100), MDefineItem3 VARCHAR(100),
    MDefineItem4 VARCHAR(100), MDefineItem5 VARCHAR(100), MDefineItem6 VARCHAR(100),
    MDefineItem7 DECIMAL(18,4), MDefineItem8 DECIMAL(18,4), MDefineItem9 DECIMAL(18,4), MDefineItem10 DECIMAL(18,4),
    KEY (BillDate),
    KEY (BaccCode)
);

-- ConDate: the delivery date asked for
CREATE TABLE Xs_OrderSub (
    OrderMainID INT NOT NULL,
    OrderSubID INT NOT NULL,
    MatInCode VARCHAR(61) NOT NULL,
    Quantity DECIMAL(18,4) DEFAULT 0,
    Price DECIMAL(18,6) DEFAULT 0,
    FMoney DECIMAL(18,4) DEFAULT 0,
    ConDate DATETIME,
    BoxQuantity DECIMAL(18,4) DEFAULT 0,
    UnitWeight DECIMAL(18,4) DEFAULT 0,
    RemarkSub VARCHAR(200),
    SDefineItem1 VARCHAR(100), SDefineItem2 VARCHAR(100), SDefineItem3 VARCHAR(100),
    SDefineItem4 VARCHAR(100), SDefineItem5 VARCHAR(100), SDefineItem6 VARCHAR(100),
    SDefineItem7 DECIMAL(18,4), SDefineItem8 DECIMAL(18,4), SDefineItem9 DECIMAL(18,4), SDefineItem10 DECIMAL(18,4),
    PRIMARY KEY (OrderMainID, OrderSubID),
    KEY (MatInCode)
);

-- Goods picker of the order: stock items with names, unit weight, sale price and current stock
CREATE VIEW Xs_V_MaterialDsc AS
SELECT M.MatInCode, M.MaterialCode, I.MaterialName, I.Model, I.MaterialSortCode, S.MaterialSortName, I.UnitCode,
       U.UnitName, M.ColorCode, C.ColorName, I.IsColor, I.UnitWeight, I.SellPrice AS Price,
       (SELECT IFNULL(SUM(N.NowQuantity), 0) FROM Kf_NowQuantity N WHERE N.MatInCode = M.MatInCode) AS NowQuantity
FROM Gy_Material M JOIN Gy_MaterialInfo I ON I.MaterialCode = M.MaterialCode
     LEFT JOIN Gy_MaterialSort S ON S.MaterialSortCode = I.MaterialSortCode
     LEFT JOIN Gy_Unit U ON U.UnitCode = I.UnitCode
     LEFT JOIN Gy_Color C ON C.ColorCode = M.ColorCode
WHERE IFNULL(M.StopFlag, 0) = 0 AND IFNULL(I.StopFlag, 0) = 0;

CREATE VIEW Xs_V_OrderMain AS
SELECT M.*, B.BaccName, P.PersonName, MU.UserName AS MakerName, CU.UserName AS CheckerName,
       (SELECT SUM(S.Quantity) FROM Xs_OrderSub S WHERE S.OrderMainID = M.OrderMainID) AS SumQuantity,
       (SELECT SUM(S.FMoney) FROM Xs_OrderSub S WHERE S.OrderMainID = M.OrderMainID) AS SumFMoney
FROM Xs_OrderMain M LEFT JOIN Gy_Bacc B ON B.BaccCode = M.BaccCode
     LEFT JOIN Gy_Person P ON P.PersonCode = M.PersonCode
     LEFT JOIN Gy_User MU ON MU.UserCode = M.Maker
     LEFT JOIN Gy_User CU ON CU.UserCode = M.Checker;

-- Order lines with the goods' names and what the sell-out bills have delivered of them (returns net off)
CREATE VIEW Xs_V_OrderSub AS
SELECT S.*, D.MaterialCode, D.MaterialName, D.Model, D.MaterialSortCode, D.MaterialSortName, D.UnitCode, D.UnitName,
       D.ColorCode, D.ColorName, D.IsColor,
       IFNULL(O.OutQuantity, 0) AS OutQuantity, IFNULL(O.OutMoney, 0) AS OutMoney, IFNULL(O.OutBoxQuantity, 0) AS OutBoxQuantity,
       S.Quantity - IFNULL(O.OutQuantity, 0) AS NoOutQuantity
FROM Xs_OrderSub S
     LEFT JOIN (SELECT M.MatInCode, M.MaterialCode, I.MaterialName, I.Model, I.MaterialSortCode, MS.MaterialSortName,
                       I.UnitCode, U.UnitName, M.ColorCode, C.ColorName, I.IsColor
                FROM Gy_Material M JOIN Gy_MaterialInfo I ON I.MaterialCode = M.MaterialCode
                     LEFT JOIN Gy_MaterialSort MS ON MS.MaterialSortCode = I.MaterialSortCode
                     LEFT JOIN Gy_Unit U ON U.UnitCode = I.UnitCode
                     LEFT JOIN Gy_Color C ON C.ColorCode = M.ColorCode) D ON D.MatInCode = S.MatInCode
     LEFT JOIN (SELECT B.OrderMainID, B.OrderSubID, SUM(B.OutQuantity) AS OutQuantity, SUM(B.OutMoney) AS OutMoney,
                       SUM(B.BoxQuantity) AS OutBoxQuantity
                FROM Gy_InOutSub B JOIN Gy_InOutMain A ON A.InOutMainID = B.InOutMainID
                WHERE A.BillCode IN ('1030', '1031') AND B.OrderMainID IS NOT NULL
                GROUP BY B.OrderMainID, B.OrderSubID) O ON O.OrderMainID = S.OrderMainID AND O.OrderSubID = S.OrderSubID;

-- The order list: main and lines flattened
CREATE VIEW Xs_V_Order AS
SELECT M.OrderMainID, M.OrderCode, M.BillDate, M.KjYear, M.Period, M.PersonCode, M.PersonName, M.BaccCode, M.BaccName,
       M.Remark, M.Maker, M.MakerName, M.MakeDate, M.Checker, M.CheckerName, M.CheckDate, M.ClosedownFlag,
       M.MDefineItem1, M.MDefineItem2, M.MDefineItem3, M.MDefineItem4, M.MDefineItem5, M.MDefineItem6,
       M.MDefineItem7, M.MDefineItem8, M.MDefineItem9, M.MDefineItem10,
       S.OrderSubID, S.MatInCode, S.MaterialCode, S.MaterialName, S.Model, S.MaterialSortCode, S.MaterialSortName,
       S.UnitCode, S.UnitName, S.ColorCode, S.ColorName, S.IsColor, S.Quantity, S.Price, S.FMoney, S.ConDate,
       S.BoxQuantity, S.UnitWeight, S.RemarkSub, S.OutQuantity, S.OutMoney, S.NoOutQuantity,
       S.SDefineItem1, S.SDefineItem2, S.SDefineItem3, S.SDefineItem4, S.SDefineItem5, S.SDefineItem6,
       S.SDefineItem7, S.SDefineItem8, S.SDefineItem9, S.SDefineItem10
FROM Xs_V_OrderMain M JOIN Xs_V_OrderSub S ON S.OrderMainID = M.OrderMainID;

-- The lines of checked, open orders still to deliver, quoted into a sales-out bill
CREATE VIEW Kf_V_SellOutDscOrder AS
SELECT * FROM Xs_V_Order WHERE IFNULL(Checker, '') <> '' AND ClosedownFlag = 0 AND NoOutQuantity > 0;

-- One order summed per stock item, for its three collect views: purchase plan (NoOutQuantity still to deliver
-- against the current stock of every warehouse, PurQuantity to buy), quantities (BoxQuantity ordered, BoxQuantity1
-- delivered, BoxQuantity2 still to deliver), amounts (FactPrice/FactMoney ordered, FactPrice1/FactMoney1 delivered)
CREATE VIEW Xs_V_OrderCollect AS
SELECT C.*, IFNULL(N.NowQuantity, 0) AS NowQuantity, GREATEST(C.NoOutQuantity - IFNULL(N.NowQuantity, 0), 0) AS PurQuantity,
       C.BoxQuantity - C.BoxQuantity1 AS BoxQuantity2, IF(C.Quantity = 0, 0, ROUND(C.FactMoney / C.Quantity, 6)) AS FactPrice,
       IF(C.OutQuantity = 0, 0, ROUND(C.FactMoney1 / C.OutQuantity, 6)) AS FactPrice1, C.FactMoney - C.FactMoney1 AS NoOutMoney
FROM (SELECT OrderMainID, MatInCode, MaterialCode, MaterialName, Model, UnitName, ColorCode, ColorName,
             SUM(Quantity) AS Quantity, SUM(OutQuantity) AS OutQuantity, SUM(NoOutQuantity) AS NoOutQuantity,
             SUM(FMoney) AS FactMoney, SUM(OutMoney) AS FactMoney1, SUM(BoxQuantity) AS BoxQuantity,
             SUM(OutBoxQuantity) AS BoxQuantity1, MAX(UnitWeight) AS UnitWeight
      FROM Xs_V_OrderSub GROUP BY OrderMainID, MatInCode) C
     LEFT JOIN (SELECT MatInCode, SUM(NowQuantity) AS NowQuantity FROM Kf_NowQuantity GROUP BY MatInCode) N
     ON N.MatInCode = C.MatInCode;

DELIMITER //
-- A text parameter of the reports: '' and the text 'null' mean no value
CREATE FUNCTION Xs_Fn_Value(pValue VARCHAR(100)) RETURNS VARCHAR(100) DETERMINISTIC
RETURN NULLIF(NULLIF(TRIM(pValue), ''), 'null') //

-- 1 after save, 2 delete (also before an update re-inserts the order), 3 check, 4 uncheck, 5 reopen, 6 close
CREATE PROCEDURE Xs_Sp_OrderAction(pOrderMainID INT, pOption INT, pChecker VARCHAR(30), pCheckDate DATETIME)
BEGIN
    DECLARE vFound INT DEFAULT 0;
    DECLARE vChecker VARCHAR(30);
    DECLARE vFlag INT;
    DECLARE vMessage VARCHAR(100);
    SELECT 1, Xs_Fn_Value(Checker), ClosedownFlag INTO vFound, vChecker, vFlag
    FROM Xs_OrderMain WHERE OrderMainID = pOrderMainID;
    SET vMessage = CASE
        WHEN vFound = 0 THEN '该单据不存在,可能已被其他用户删除！'
        WHEN pOption = 2 AND vChecker IS NOT NULL THEN '当前单据已审核,不能修改！'
        WHEN pOption = 3 AND vChecker IS NOT NULL THEN '当前单据已审核！'
        WHEN pOption = 4 AND vChecker IS NULL THEN '当前单据未审核！'
        WHEN pOption = 4 AND vFlag = 2 THEN '当前单据已关闭,不能弃审！'
        WHEN pOption = 4 AND EXISTS (SELECT 1 FROM Gy_InOutSub WHERE OrderMainID = pOrderMainID) THEN '当前单据已发货,不能弃审！'
        WHEN pOption = 5 AND vFlag <> 2 THEN '当前单据未关闭！'
        WHEN pOption = 6 AND vChecker IS NULL THEN '当前单据未审核,不能关闭！'
        WHEN pOption = 6 AND vFlag = 2 THEN '当前单据已关闭！' END;
    IF vMessage IS NOT NULL THEN
        SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = vMessage;
    END IF;
    IF pOption = 2 THEN
        DELETE FROM Xs_OrderSub WHERE OrderMainID = pOrderMainID;
        DELETE FROM Xs_OrderMain WHERE OrderMainID = pOrderMainID;
    ELSEIF pOption = 3 THEN
        UPDATE Xs_OrderMain SET Checker = pChecker, CheckDate = IFNULL(pCheckDate, NOW()), ClosedownFlag = 0
        WHERE OrderMainID = pOrderMainID;
    ELSEIF pOption IN (1, 4) THEN
        UPDATE Xs_OrderMain SET Checker = NULL, CheckDate = NULL, ClosedownFlag = 1 WHERE OrderMainID = pOrderMainID;
    ELSEIF pOption IN (5, 6) THEN
        UPDATE Xs_OrderMain SET ClosedownFlag = IF(pOption = 6, 2, 0) WHERE OrderMainID = pOrderMainID;
    END IF;
END //

-- The collect views of one order (table-valued functions, as temporary tables of their names)
CREATE PROCEDURE Kf_Fn_GetOrderCollectMaterial(pOrderMainID INT)
CREATE OR REPLACE TEMPORARY TABLE Kf_Fn_GetOrderCollectMaterial AS
SELECT * FROM Xs_V_OrderCollect WHERE OrderMainID = pOrderMainID ORDER BY MaterialCode, ColorCode //

CREATE PROCEDURE Kf_Fn_GetOrderCollectQuantity(pOrderMainID INT)
CREATE OR REPLACE TEMPORARY TABLE Kf_Fn_GetOrderCollectQuantity AS
SELECT * FROM Xs_V_OrderCollect WHERE OrderMainID = pOrderMainID ORDER BY MaterialCode, ColorCode //

CREATE PROCEDURE Kf_Fn_GetOrderCollectMoney(pOrderMainID INT)
CREATE OR REPLACE TEMPORARY TABLE Kf_Fn_GetOrderCollectMoney AS
SELECT * FROM Xs_V_OrderCollect WHERE OrderMainID = pOrderMainID ORDER BY MaterialCode, ColorCode //

-- The order lines still to deliver that the shortage analysis counts, as temporary table tmp_Xs_OrderAbsence:
-- open orders (not closed) in the bill and delivery date ranges, of the customer and goods asked for; checked
-- orders only unless pIncludeNoCheckBill is '1'; with pNoDeliverBill '1' only orders nothing has been delivered of
CREATE PROCEDURE Xs_Sp_OrderAbsenceLine(pMatInCode VARCHAR(100), pBeginBillDate VARCHAR(40), pEndBillDate VARCHAR(40),
    pBeginConDate VARCHAR(40), pEndConDate VARCHAR(40), pBaccCode VARCHAR(100), pMaterialSortCode VARCHAR(100),
    pMaterialCode VARCHAR(100), pColorCode VARCHAR(100), pIncludeNoCheckBill VARCHAR(10), pNoDeliverBill VARCHAR(10))
BEGIN
    CREATE OR REPLACE TEMPORARY TABLE tmp_Xs_OrderAbsence AS
    SELECT O.* FROM Xs_V_Order O
    WHERE O.ClosedownFlag <> 2 AND O.NoOutQuantity > 0
      AND (Xs_Fn_Value(pMatInCode) IS NULL OR O.MatInCode = TRIM(pMatInCode))
      AND (Xs_Fn_Value(pBeginBillDate) IS NULL OR O.BillDate >= DATE(pBeginBillDate))
      AND (Xs_Fn_Value(pEndBillDate) IS NULL OR O.BillDate < DATE(pEndBillDate) + INTERVAL 1 DAY)
      AND (Xs_Fn_Value(pBeginConDate) IS NULL OR O.ConDate >= DATE(pBeginConDate))
      AND (Xs_Fn_Value(pEndConDate) IS NULL OR O.ConDate < DATE(pEndConDate) + INTERVAL 1 DAY)
      AND (Xs_Fn_Value(pBaccCode) IS NULL OR O.BaccCode = TRIM(pBaccCode))
      AND (Xs_Fn_Value(pMaterialSortCode) IS NULL OR O.MaterialSortCode LIKE CONCAT(TRIM(pMaterialSortCode), '%'))
      AND (Xs_Fn_Value(pMaterialCode) IS NULL OR O.MaterialCode = TRIM(pMaterialCode))
      AND (Xs_Fn_Value(pColorCode) IS NULL OR O.ColorCode = TRIM(pColorCode))
      AND (pIncludeNoCheckBill = '1' OR Xs_Fn_Value(O.Checker) IS NOT NULL)
      AND (IFNULL(pNoDeliverBill, '0') <> '1'
           OR NOT EXISTS (SELECT 1 FROM Xs_V_OrderSub D WHERE D.OrderMainID = O.OrderMainID AND D.OutQuantity <> 0));
END //

-- Shortage per stock item: what the counted orders still want (OrderQuantity) against the current stock of every
-- warehouse (NowQuantity); PurQuantity is the quantity to buy. Only items short of stock are listed.
CREATE PROCEDURE Xs_Sp_OrderAbsenceInfoAction(pBeginBillDate VARCHAR(40), pEndBillDate VARCHAR(40),
    pBeginConDate VARCHAR(40), pEndConDate VARCHAR(40), pBaccCode VARCHAR(100), pMaterialSortCode VARCHAR(100),
    pMaterialCode VARCHAR(100), pColorCode VARCHAR(100), pIncludeNoCheckBill VARCHAR(10), pOperation VARCHAR(10),
    pNoDeliverBill VARCHAR(10))
BEGIN
    CALL Xs_Sp_OrderAbsenceLine(NULL, pBeginBillDate, pEndBillDate, pBeginConDate, pEndConDate, pBaccCode,
        pMaterialSortCode, pMaterialCode, pColorCode, pIncludeNoCheckBill, pNoDeliverBill);
    SELECT A.*, A.OrderQuantity - A.NowQuantity AS PurQuantity
    FROM (SELECT O.MatInCode, O.MaterialCode, O.MaterialName, O.Model, O.MaterialSortCode, O.MaterialSortName,
                 O.UnitName, O.ColorCode, O.ColorName, SUM(O.NoOutQuantity) AS OrderQuantity,
                 (SELECT IFNULL(SUM(N.NowQuantity), 0) FROM Kf_NowQuantity N WHERE N.MatInCode = O.MatInCode) AS NowQuantity
          FROM tmp_Xs_OrderAbsence O GROUP BY O.MatInCode) A
    WHERE A.OrderQuantity > A.NowQuantity
    ORDER BY A.MaterialCode, A.ColorCode;
END //

-- The counted order lines of one stock item, by delivery date
CREATE PROCEDURE Xs_Sp_OrderAbsenceOrderInfoAction(pMatInCode VARCHAR(100), pBeginBillDate VARCHAR(40),
    pEndBillDate VARCHAR(40), pBeginConDate VARCHAR(40), pEndConDate VARCHAR(40), pBaccCode VARCHAR(100),
    pIncludeNoCheckBill VARCHAR(10), pNoDeliverBill VARCHAR(10))
BEGIN
    CALL Xs_Sp_OrderAbsenceLine(pMatInCode, pBeginBillDate, pEndBillDate, pBeginConDate,
        pEndConDate, pBaccCode, NULL, NULL, NULL, pIncludeNoCheckBill, pNoDeliverBill);
    SELECT OrderMainID, OrderCode, BillDate, BaccCode, BaccName, PersonCode, PersonName, Checker, OrderSubID,
           MatInCode, MaterialCode, MaterialName, ColorCode, ColorName, ConDate, Quantity, OutQuantity, NoOutQuantity,
           Price, RemarkSub
    FROM tmp_Xs_OrderAbsence ORDER BY ConDate, OrderCode, OrderSubID;
END //

-- Order arrangement: open orders of a date range (pRadGroup 1 by delivery date, else by bill date) summed by the
-- flagged dimensions (customer, person, material sort, material, colour; the codes of the others stay empty)
CREATE PROCEDURE Xs_Sp_OrderArrangeInfoAction(pStartDate VARCHAR(40), pEndDate VARCHAR(40), pIsBacc INT,
    pIsPerson INT, pIsMaterialSort INT, pIsMaterial INT, pIsColor INT, pBaccCode VARCHAR(100), pPersonCode VARCHAR(100),
    pMaterialSortCode VARCHAR(100), pMaterialCode VARCHAR(100), pColorCode VARCHAR(100), pIncludeNoCheckBill INT,
    pRadGroup INT)
BEGIN
    SELECT IF(pIsBacc = 1, BaccCode, NULL) AS BaccCode, IF(pIsBacc = 1, BaccName, NULL) AS BaccName,
           IF(pIsPerson = 1, PersonCode, NULL) AS PersonCode, IF(pIsPerson = 1, PersonName, NULL) AS PersonName,
           IF(pIsMaterialSort = 1, MaterialSortCode, NULL) AS MaterialSortCode,
           IF(pIsMaterialSort = 1, MaterialSortName, NULL) AS MaterialSortName,
           IF(pIsMaterial = 1, MaterialCode, NULL) AS MaterialCode, IF(pIsMaterial = 1, MaterialName, NULL) AS MaterialName,
           IF(pIsMaterial = 1, UnitName, NULL) AS UnitName,
           IF(pIsColor = 1, ColorCode, NULL) AS ColorCode, IF(pIsColor = 1, ColorName, NULL) AS ColorName,
           SUM(Quantity) AS Quantity, SUM(FMoney) AS FMoney, SUM(BoxQuantity) AS BoxQuantity,
           SUM(OutQuantity) AS OutQuantity, SUM(OutMoney) AS OutMoney, SUM(NoOutQuantity) AS NoOutQuantity,
           SUM(FMoney - OutMoney) AS NoOutMoney
    FROM (SELECT *, IF(pRadGroup = 1, ConDate, BillDate) AS ArrangeDate FROM Xs_V_Order) O
    WHERE ClosedownFlag <> 2
      AND (Xs_Fn_Value(pStartDate) IS NULL OR ArrangeDate >= DATE(pStartDate))
      AND (Xs_Fn_Value(pEndDate) IS NULL OR ArrangeDate < DATE(pEndDate) + INTERVAL 1 DAY)
      AND (Xs_Fn_Value(pBaccCode) IS NULL OR BaccCode = TRIM(pBaccCode))
      AND (Xs_Fn_Value(pPersonCode) IS NULL OR PersonCode = TRIM(pPersonCode))
      AND (Xs_Fn_Value(pMaterialSortCode) IS NULL OR MaterialSortCode LIKE CONCAT(TRIM(pMaterialSortCode), '%'))
      AND (Xs_Fn_Value(pMaterialCode) IS NULL OR MaterialCode = TRIM(pMaterialCode))
      AND (Xs_Fn_Value(pColorCode) IS NULL OR ColorCode = TRIM(pColorCode))
      AND (pIncludeNoCheckBill = 1 OR Xs_Fn_Value(Checker) IS NOT NULL)
    GROUP BY 1, 3, 5, 7, 10
    ORDER BY 1, 3, 5, 7, 10;
END //
DELIMITER ;

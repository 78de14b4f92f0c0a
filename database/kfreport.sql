-- Kf reports: stock summaries, ledgers, stock cards and warnings.
-- Figures come from the stock bills (checked ones: Checker set; unchecked too where IncludeNoCheckBill is 1): opening
-- bills 1010 always count as opening balance, transfers 1080 count out of one warehouse and into the other.
-- Codes arriving as the text 'null' (or empty) mean no filter; warehouse lists are comma-separated codes ('' = all).

-- Every stock movement, one row per bill line and warehouse, with money at cost as Kf_V_StockFlow has it;
-- FactMoney is the line's own amount (the sales amount of a sales bill)
CREATE VIEW Kf_V_ReportFlow AS
SELECT M.WareHouseCode, M.BillCode, B.BillName, M.InOutMainID, S.InOutSubID, M.InOutCode, M.BillDate,
       M.KjYear * 100 + M.Period AS YearPeriod, IFNULL(M.OperationTypeCode, M.BillCode) AS OperationTypeCode,
       IFNULL(T.OperationTypeName, B.BillName) AS OperationTypeName, M.InOutFlag, M.BaccCode, M.CountermanCode,
       M.Checker, S.MatInCode, IFNULL(S.InQuantity, 0) AS InQuantity, IFNULL(S.InMoney, 0) AS InMoney,
       IFNULL(S.InReProfit, 0) AS InReProfit, IFNULL(S.OutQuantity, 0) AS OutQuantity,
       IFNULL(ROUND(S.OutQuantity * S.CostPrice, 4), 0) AS OutMoney, IFNULL(S.OutReProfit, 0) AS OutReProfit,
       IFNULL(S.OutMoney, 0) AS FactMoney
FROM Gy_InOutMain M JOIN Gy_InOutSub S ON S.InOutMainID = M.InOutMainID
LEFT JOIN Gy_Bill B ON B.BillCode = M.BillCode
LEFT JOIN Gy_OperationType T ON T.OperationTypeCode = M.OperationTypeCode
UNION ALL
SELECT IF(D.InFlag = 1, M.WareHouseInCode, M.WareHouseOutCode), '1080', '调拨单', M.MoveMainID, S.MoveSubID, M.MoveCode,
       M.BillDate, M.KjYear * 100 + M.Period, IF(D.InFlag = 1, 'MoveIn', 'MoveOut'),
       IF(D.InFlag = 1, '调拨入库', '调拨出库'), D.InFlag, NULL, NULL, M.Checker, S.MatInCode,
       IF(D.InFlag = 1, S.Quantity, 0), IF(D.InFlag = 1, IFNULL(S.FMoney, 0), 0), 0,
       IF(D.InFlag = 1, 0, S.Quantity), IF(D.InFlag = 1, 0, IFNULL(S.FMoney, 0)), 0, IFNULL(S.FMoney, 0)
FROM Kf_MoveMain M JOIN Kf_MoveSub S ON S.MoveMainID = M.MoveMainID
CROSS JOIN (SELECT 1 AS InFlag UNION ALL SELECT 0) D;

-- Stock items with the names the reports show
CREATE VIEW Kf_V_ReportMaterial AS
SELECT T.MatInCode, CONCAT_WS(' ', T.MaterialName, T.ColorName) AS MatInName, T.MaterialSortCode, S.MaterialSortName,
       T.MaterialCode, T.MaterialName, T.Model, T.UnitCode, T.UnitName, T.ColorCode, T.ColorName
FROM Kf_V_MatIn T LEFT JOIN Gy_MaterialSort S ON S.MaterialSortCode = T.MaterialSortCode;

-- Stock of each item against its safety quantity and upper and lower limits
CREATE VIEW Kf_V_EarlyWarning AS
SELECT R.MaterialSortCode, R.MaterialSortName, R.MaterialCode, R.MaterialName, R.Model, R.UnitName, R.ColorCode,
       R.ColorName, R.MatInCode, IFNULL((SELECT SUM(N.NowQuantity) FROM Kf_NowQuantity N WHERE N.MatInCode = G.MatInCode), 0) AS NowStorage,
       G.SafeQuantity, G.HighStorage, G.LowStorage
FROM Gy_Material G JOIN Kf_V_ReportMaterial R ON R.MatInCode = G.MatInCode;

-- Stock journal: the lines of the checked bills
CREATE VIEW Kf_V_WasteBookInfo AS
SELECT F.WareHouseCode, W.WareHouseName, F.BillDate, F.BillCode, F.BillName, F.InOutMainID, F.InOutSubID, F.InOutCode,
       F.OperationTypeName, F.BaccCode, B.BaccName, R.MaterialSortCode, R.MaterialSortName, F.MatInCode, R.MaterialCode,
       R.MaterialName, R.Model, R.UnitName, R.ColorCode, R.ColorName, F.InQuantity, F.InMoney, F.OutQuantity, F.OutMoney
FROM Kf_V_ReportFlow F JOIN Kf_V_ReportMaterial R ON R.MatInCode = F.MatInCode
LEFT JOIN Gy_WareHouse W ON W.WareHouseCode = F.WareHouseCode
LEFT JOIN Gy_Bacc B ON B.BaccCode = F.BaccCode
WHERE F.Checker IS NOT NULL;

DELIMITER //
-- One figure of a summary as SELECT-list text: <Name>Quantity, <Name>Price, <Name>Money, <Name>ReProfit summed over
-- the flow rows that meet pCondition
CREATE FUNCTION Kf_Fn_ReportItem(pName VARCHAR(30), pCondition TEXT, pIn INT) RETURNS TEXT DETERMINISTIC
BEGIN
    DECLARE vQuantity TEXT DEFAULT CASE pIn WHEN 1 THEN 'InQuantity' WHEN 0 THEN 'OutQuantity' ELSE 'InQuantity - OutQuantity' END;
    DECLARE vMoney TEXT DEFAULT CASE pIn WHEN 1 THEN 'InMoney' WHEN 0 THEN 'OutMoney' ELSE 'InMoney - OutMoney' END;
    DECLARE vReProfit TEXT DEFAULT CASE pIn WHEN 1 THEN 'InReProfit' WHEN 0 THEN 'OutReProfit' ELSE 'InReProfit - OutReProfit' END;
    SET pCondition = CONCAT('SUM(IF(', pCondition, ', ');
    RETURN CONCAT(', ', pCondition, vQuantity, ', 0)) AS ', pName, 'Quantity, ',
                  pCondition, vMoney, ', 0)) / NULLIF(', pCondition, vQuantity, ', 0)), 0) AS ', pName, 'Price, ',
                  pCondition, vMoney, ', 0)) AS ', pName, 'Money, ', pCondition, vReProfit, ', 0)) AS ', pName, 'ReProfit');
END //

-- The grouping columns and the opening, in, out and closing figures of a summary
CREATE FUNCTION Kf_Fn_ReportColumns(pStart TEXT, pIn TEXT) RETURNS TEXT DETERMINISTIC
RETURN CONCAT('WareHouseCode, WareHouseName, MaterialSortCode, MaterialSortName, MaterialCode, MaterialName, Model, ',
              'UnitName, ColorCode, ColorName', Kf_Fn_ReportItem('Start', pStart, NULL), Kf_Fn_ReportItem('In', pIn, 1),
              Kf_Fn_ReportItem('Out', pIn, 0), Kf_Fn_ReportItem('End', CONCAT('(', pStart, ') OR (', pIn, ')'), NULL)) //

-- The movements a report reads, as temporary table tmp_ReportFlow. Phase 0 = before the range (opening balance),
-- 1 = in the range (dates or year*100+period), 2 = after it. The grouping columns (WareHouseCode … ColorName) hold
-- the values of the levels asked for and NULL otherwise; no level at all groups by material and colour.
-- pNow 1 reads current stock (Kf_NowQuantity) as opening rows instead of the bills.
CREATE PROCEDURE Kf_Sp_ReportFlow(pWareHouseCode TEXT, pDateBegin DATE, pDateEnd DATE, pPeriodBegin INT, pPeriodEnd INT,
    pIsWareHouse INT, pIsMaterialSort INT, pIsMaterial INT, pIsColor INT, pMaterialSortCode VARCHAR(30),
    pMaterialCode VARCHAR(30), pColorCode VARCHAR(30), pIncludeNoCheckBill INT, pNow INT)
BEGIN
    SET pWareHouseCode = NULLIF(NULLIF(pWareHouseCode, 'null'), ''), pMaterialSortCode = NULLIF(NULLIF(pMaterialSortCode, 'null'), ''),
        pMaterialCode = NULLIF(NULLIF(pMaterialCode, 'null'), ''), pColorCode = NULLIF(NULLIF(pColorCode, 'null'), '');
    IF IFNULL(pIsWareHouse, 0) + IFNULL(pIsMaterialSort, 0) + IFNULL(pIsMaterial, 0) + IFNULL(pIsColor, 0) = 0 THEN
        SET pIsMaterial = 1, pIsColor = 1;
    END IF;
    CREATE OR REPLACE TEMPORARY TABLE tmp_ReportFlow AS
    SELECT F.WareHouseCode AS BillWareHouseCode, F.BillCode, F.BillName, F.InOutMainID, F.InOutSubID, F.InOutCode,
           F.BillDate, F.YearPeriod, F.OperationTypeCode, F.OperationTypeName, F.InOutFlag, F.BaccCode, F.CountermanCode,
           F.MatInCode, F.InQuantity, F.InMoney, F.InReProfit, F.OutQuantity, F.OutMoney, F.OutReProfit, F.FactMoney,
           CASE WHEN F.BillCode = '1010' OR F.BillDate < pDateBegin OR F.YearPeriod < pPeriodBegin THEN 0
                WHEN F.BillDate >= pDateEnd + INTERVAL 1 DAY OR F.YearPeriod > pPeriodEnd THEN 2 ELSE 1 END AS Phase,
           IF(pIsWareHouse = 1, F.WareHouseCode, NULL) AS WareHouseCode, IF(pIsWareHouse = 1, W.WareHouseName, NULL) AS WareHouseName,
           IF(pIsMaterialSort = 1, R.MaterialSortCode, NULL) AS MaterialSortCode,
           IF(pIsMaterialSort = 1, R.MaterialSortName, NULL) AS MaterialSortName,
           IF(pIsMaterial = 1, R.MaterialCode, NULL) AS MaterialCode, IF(pIsMaterial = 1, R.MaterialName, NULL) AS MaterialName,
           IF(pIsMaterial = 1, R.Model, NULL) AS Model, IF(pIsMaterial = 1, R.UnitName, NULL) AS UnitName,
           IF(pIsColor = 1, R.ColorCode, NULL) AS ColorCode, IF(pIsColor = 1, R.ColorName, NULL) AS ColorName
    FROM (SELECT * FROM Kf_V_ReportFlow WHERE IFNULL(pNow, 0) = 0
          UNION ALL
          SELECT WareHouseCode, '1010', NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 1, NULL, NULL, 'Now', MatInCode,
                 NowQuantity, NowMoney, 0, 0, 0, 0, 0
          FROM Kf_NowQuantity WHERE pNow = 1) F
    JOIN Kf_V_ReportMaterial R ON R.MatInCode = F.MatInCode
    LEFT JOIN Gy_WareHouse W ON W.WareHouseCode = F.WareHouseCode
    WHERE (pWareHouseCode IS NULL OR FIND_IN_SET(F.WareHouseCode, pWareHouseCode))
      AND (pIncludeNoCheckBill = 1 OR F.Checker IS NOT NULL)
      AND (pMaterialSortCode IS NULL OR R.MaterialSortCode LIKE CONCAT(pMaterialSortCode, '%'))
      AND (pMaterialCode IS NULL OR R.MaterialCode = pMaterialCode)
      AND (pColorCode IS NULL OR R.ColorCode = pColorCode);
END //

-- Stock quantity and value per group: as of a date (pQueryDate) or now (pQueryDate NULL: Kf_NowQuantity).
-- pOperation compares the quantity: '>0', '<0', '=0', '<>0'; 'null' shows every group.
CREATE PROCEDURE Kf_Sp_QuanQuery(pQueryDate DATE, pIsWareHouse INT, pIsMaterialSort INT, pIsMaterial INT, pIsColor INT,
    pWareHouseCode VARCHAR(30), pMaterialSortCode VARCHAR(30), pMaterialCode VARCHAR(30), pColorCode VARCHAR(30), pOperation VARCHAR(10))
BEGIN
    CALL Kf_Sp_ReportFlow(pWareHouseCode, NULL, pQueryDate, NULL, NULL, pIsWareHouse, pIsMaterialSort, pIsMaterial, pIsColor,
                          pMaterialSortCode, pMaterialCode, pColorCode, 0, pQueryDate IS NULL);
    SET pOperation = REPLACE(IFNULL(pOperation, ''), ' ', '');
    SELECT WareHouseCode, WareHouseName, MaterialSortCode, MaterialSortName, MaterialCode, MaterialName, Model, UnitName,
           ColorCode, ColorName, SUM(InQuantity - OutQuantity) AS NowQuantity, SUM(InMoney - OutMoney) AS NowMoney
    FROM tmp_ReportFlow WHERE Phase < 2
    GROUP BY WareHouseCode, MaterialSortCode, MaterialCode, ColorCode
    HAVING CASE pOperation WHEN '>0' THEN NowQuantity > 0 WHEN '<0' THEN NowQuantity < 0 WHEN '=0' THEN NowQuantity = 0
                           WHEN '<>0' THEN NowQuantity <> 0 ELSE 1 END
    ORDER BY WareHouseCode, MaterialSortCode, MaterialCode, ColorCode;
END //

-- Historical stock as of a date (the whole day counts)
CREATE PROCEDURE Kf_Sp_AgoQuanQuery(pQueryDate VARCHAR(30), pIsWareHouse INT, pIsMaterialSort INT, pIsMaterial INT, pIsColor INT,
    pWareHouseCode VARCHAR(30), pMaterialSortCode VARCHAR(30), pMaterialCode VARCHAR(30), pColorCode VARCHAR(30), pOperation VARCHAR(10))
CALL Kf_Sp_QuanQuery(IFNULL(CAST(NULLIF(pQueryDate, '') AS DATE), CURDATE()), pIsWareHouse, pIsMaterialSort, pIsMaterial,
                     pIsColor, pWareHouseCode, pMaterialSortCode, pMaterialCode, pColorCode, pOperation) //

-- Current stock
CREATE PROCEDURE Kf_Sp_NowQuanQuery(pIsWareHouse INT, pIsMaterialSort INT, pIsMaterial INT, pIsColor INT,
    pWareHouseCode VARCHAR(30), pMaterialSortCode VARCHAR(30), pMaterialCode VARCHAR(30), pColorCode VARCHAR(30), pOperation VARCHAR(10))
CALL Kf_Sp_QuanQuery(NULL, pIsWareHouse, pIsMaterialSort, pIsMaterial, pIsColor, pWareHouseCode, pMaterialSortCode,
                     pMaterialCode, pColorCode, pOperation) //

-- Receipts and issues per period and group (收发存汇总): KjYear, Period, grouping columns, Start/In/Out/End ×
-- Quantity/Price/Money/ReProfit; blank year or period: from the first to the last period with movements
CREATE PROCEDURE Kf_Sp_InOutCollectInfoAction(pWareHouseCode TEXT, pKjYearBegin INT, pKjYearEnd INT, pPeriodBegin INT,
    pPeriodEnd INT, pIsMaterialSort INT, pIsMaterial INT, pIsColor INT, pMaterialSortCode VARCHAR(30),
    pMaterialCode VARCHAR(30), pColorCode VARCHAR(30), pIncludeNoCheckBill INT)
BEGIN
    DECLARE vBegin INT DEFAULT pKjYearBegin * 100 + IFNULL(pPeriodBegin, 1);
    DECLARE vEnd INT DEFAULT pKjYearEnd * 100 + IFNULL(pPeriodEnd, 12);
    CALL Kf_Sp_ReportFlow(pWareHouseCode, NULL, NULL, vBegin, vEnd, 0, pIsMaterialSort, IF(pIsColor = 1, 1, pIsMaterial),
                          pIsColor, pMaterialSortCode, pMaterialCode, pColorCode, pIncludeNoCheckBill, 0);
    SELECT IFNULL(vBegin, MIN(YearPeriod)), IFNULL(vEnd, MAX(YearPeriod)) INTO vBegin, vEnd FROM tmp_ReportFlow WHERE Phase = 1;
    SET @Kf_ReportSql = CONCAT('SELECT K.KjYear, K.Period, ',
        Kf_Fn_ReportColumns('F.Phase = 0 OR F.YearPeriod < K.KjYear * 100 + K.Period', 'F.Phase = 1 AND F.YearPeriod = K.KjYear * 100 + K.Period'),
        ' FROM Gy_Kjrlb K JOIN tmp_ReportFlow F ON F.Phase = 0 OR F.Phase = 1 AND F.YearPeriod <= K.KjYear * 100 + K.Period',
        ' WHERE K.KjYear * 100 + K.Period BETWEEN ', IFNULL(vBegin, 0), ' AND ', IFNULL(vEnd, 0),
        ' GROUP BY K.KjYear, K.Period, WareHouseCode, MaterialSortCode, MaterialCode, ColorCode',
        ' HAVING StartQuantity <> 0 OR StartMoney <> 0 OR InQuantity <> 0 OR OutQuantity <> 0',
        ' ORDER BY K.KjYear, K.Period, WareHouseCode, MaterialSortCode, MaterialCode, ColorCode');
    PREPARE vStatement FROM @Kf_ReportSql;
    EXECUTE vStatement;
    DEALLOCATE PREPARE vStatement;
END //

-- Summary by operation type over the range of tmp_ReportFlow: fills tmp_OperationTypeTable with the operation types
-- of the range (ColumnName = column prefix) and returns the groups with Start/In/Out/End and <ColumnName> ×
-- Quantity/Price/Money/ReProfit
CREATE PROCEDURE Kf_Sp_OperationInfo()
BEGIN
    CREATE TEMPORARY TABLE IF NOT EXISTS tmp_OperationTypeTable (OperationTypeCode CHAR(10), OperationTypeName VARCHAR(20),
                                                                 InOutFlag INT, ColumnName CHAR(20));
    DELETE FROM tmp_OperationTypeTable;
    INSERT INTO tmp_OperationTypeTable (OperationTypeCode, OperationTypeName, InOutFlag, ColumnName)
    SELECT OperationTypeCode, MIN(OperationTypeName), MIN(InOutFlag), CONCAT('T', OperationTypeCode)
    FROM tmp_ReportFlow WHERE Phase = 1 GROUP BY OperationTypeCode;
    SELECT CONCAT('SELECT ', Kf_Fn_ReportColumns('Phase = 0', 'Phase = 1'),
                  IFNULL(GROUP_CONCAT(Kf_Fn_ReportItem(TRIM(ColumnName), CONCAT('Phase = 1 AND OperationTypeCode = ''', TRIM(OperationTypeCode), ''''),
                                                       InOutFlag = 1) ORDER BY InOutFlag DESC, OperationTypeCode SEPARATOR ''), ''),
                  ' FROM tmp_ReportFlow WHERE Phase < 2 GROUP BY WareHouseCode, MaterialSortCode, MaterialCode, ColorCode',
                  ' HAVING StartQuantity <> 0 OR StartMoney <> 0 OR InQuantity <> 0 OR OutQuantity <> 0',
                  ' ORDER BY WareHouseCode, MaterialSortCode, MaterialCode, ColorCode')
    INTO @Kf_ReportSql FROM tmp_OperationTypeTable;
    PREPARE vStatement FROM @Kf_ReportSql;
    EXECUTE vStatement;
    DEALLOCATE PREPARE vStatement;
END //

-- Daily summary by operation type (经营日报; also the fund version): dates pStartDate … pEndDate
CREATE PROCEDURE Kf_Sp_OperationDayInfoAction(pWareHouseCode TEXT, pStartDate VARCHAR(30), pEndDate VARCHAR(30),
    pIsMaterial VARCHAR(10), pIsColor VARCHAR(10), pMaterialSortCode VARCHAR(30), pMaterialCode VARCHAR(30),
    pColorCode VARCHAR(30), pIncludeNoCheckBill VARCHAR(10))
BEGIN
    CALL Kf_Sp_ReportFlow(pWareHouseCode, CAST(NULLIF(pStartDate, '') AS DATE), CAST(NULLIF(pEndDate, '') AS DATE), NULL, NULL,
                          0, 0, pIsMaterial = '1' OR pIsColor = '1', pIsColor = '1',
                          pMaterialSortCode, pMaterialCode, pColorCode, pIncludeNoCheckBill = '1', 0);
    CALL Kf_Sp_OperationInfo();
END //

-- Monthly summary with amounts by operation type: periods pKjYearBegin.pPeriodBegin … pKjYearEnd.pPeriodEnd
CREATE PROCEDURE Kf_Sp_OperationMonthFundInfoAction(pWareHouseCode TEXT, pKjYearBegin INT, pKjYearEnd INT, pPeriodBegin INT,
    pPeriodEnd INT, pIsMaterialSort INT, pIsMaterial INT, pIsColor INT, pMaterialSortCode VARCHAR(30),
    pMaterialCode VARCHAR(30), pColorCode VARCHAR(30), pIncludeNoCheckBill INT)
BEGIN
    CALL Kf_Sp_ReportFlow(pWareHouseCode, NULL, NULL, pKjYearBegin * 100 + IFNULL(pPeriodBegin, 1),
                          pKjYearEnd * 100 + IFNULL(pPeriodEnd, 12), 0, pIsMaterialSort, IF(pIsColor = 1, 1, pIsMaterial),
                          pIsColor, pMaterialSortCode, pMaterialCode, pColorCode, pIncludeNoCheckBill, 0);
    CALL Kf_Sp_OperationInfo();
END //

-- The lines of the range one by one with the balance of their group before and after each (tmp_ReportDetail),
-- and the opening balance of each group (tmp_ReportStart)
CREATE PROCEDURE Kf_Sp_ReportDetail()
BEGIN
    CREATE OR REPLACE TEMPORARY TABLE tmp_ReportStart AS
    SELECT MaterialSortCode, MaterialCode, ColorCode, SUM(InQuantity - OutQuantity) AS Quantity,
           SUM(InMoney - OutMoney) AS Money, SUM(InReProfit - OutReProfit) AS ReProfit
    FROM tmp_ReportFlow WHERE Phase = 0 GROUP BY MaterialSortCode, MaterialCode, ColorCode;
    CREATE OR REPLACE TEMPORARY TABLE tmp_ReportDetail AS
    SELECT F.*, IFNULL(S.Quantity, 0) + SUM(F.InQuantity - F.OutQuantity) OVER W AS EndQuantity,
           IFNULL(S.Money, 0) + SUM(F.InMoney - F.OutMoney) OVER W AS EndMoney,
           IFNULL(S.ReProfit, 0) + SUM(F.InReProfit - F.OutReProfit) OVER W AS EndReProfit
    FROM tmp_ReportFlow F
    LEFT JOIN tmp_ReportStart S ON S.MaterialSortCode <=> F.MaterialSortCode AND S.MaterialCode <=> F.MaterialCode
                               AND S.ColorCode <=> F.ColorCode
    WHERE F.Phase = 1
    WINDOW W AS (PARTITION BY F.MaterialSortCode, F.MaterialCode, F.ColorCode
                 ORDER BY F.BillDate, F.InOutMainID, F.InOutSubID, F.InOutFlag ROWS UNBOUNDED PRECEDING);
END //

-- Receipt and issue detail (收发存明细): one row per bill line of the periods, per material (and colour)
CREATE PROCEDURE Kf_Sp_InOutDetailInfoAction(pWareHouseCode TEXT, pKjYearBegin INT, pKjYearEnd INT, pPeriodBegin INT,
    pPeriodEnd INT, pIsMaterial INT, pIsColor INT, pMaterialSortCode VARCHAR(30), pMaterialCode VARCHAR(30),
    pColorCode VARCHAR(30), pIncludeNoCheckBill INT)
BEGIN
    CALL Kf_Sp_ReportFlow(pWareHouseCode, NULL, NULL, pKjYearBegin * 100 + IFNULL(pPeriodBegin, 1),
                          pKjYearEnd * 100 + IFNULL(pPeriodEnd, 12), 1, 0, 1, pIsColor = 1 OR IFNULL(pIsMaterial, 0) = 0,
                          pMaterialSortCode, pMaterialCode, pColorCode, pIncludeNoCheckBill, 0);
    CALL Kf_Sp_ReportDetail();
    SELECT D.BillWareHouseCode AS WareHouseCode, D.WareHouseName, D.BillDate, D.BillCode, D.BillName, D.InOutMainID,
           D.InOutSubID, D.InOutCode, D.OperationTypeName, D.BaccCode, B.BaccName, R.MaterialSortName, D.MaterialCode,
           D.MaterialName, D.Model, D.UnitName, D.ColorCode, D.ColorName,
           D.EndQuantity - D.InQuantity + D.OutQuantity AS StartQuantity,
           IFNULL(ROUND((D.EndMoney - D.InMoney + D.OutMoney) / NULLIF(D.EndQuantity - D.InQuantity + D.OutQuantity, 0), 6), 0) AS StartPrice,
           D.EndMoney - D.InMoney + D.OutMoney AS StartMoney, D.EndReProfit - D.InReProfit + D.OutReProfit AS StartReProfit,
           D.InQuantity, ROUND(D.InMoney / NULLIF(D.InQuantity, 0), 6) AS InPrice, D.InMoney, D.InReProfit,
           D.OutQuantity, ROUND(D.OutMoney / NULLIF(D.OutQuantity, 0), 6) AS OutPrice, D.OutMoney, D.OutReProfit,
           D.EndQuantity, ROUND(D.EndMoney / NULLIF(D.EndQuantity, 0), 6) AS EndPrice, D.EndMoney, D.EndReProfit
    FROM tmp_ReportDetail D JOIN Kf_V_ReportMaterial R ON R.MatInCode = D.MatInCode
    LEFT JOIN Gy_Bacc B ON B.BaccCode = D.BaccCode
    ORDER BY D.MaterialCode, D.ColorCode, D.BillDate, D.InOutMainID, D.InOutSubID, D.InOutFlag;
END //

-- Stock card of one stock item: the opening balance, then each bill line with the balance after it
CREATE PROCEDURE Kf_Sp_StockPageInfoAction(pWareHouseCode TEXT, pKjYearBegin INT, pKjYearEnd INT, pPeriodBegin INT,
    pPeriodEnd INT, pMatInCode VARCHAR(61))
BEGIN
    DECLARE vMaterialCode VARCHAR(30);
    DECLARE vColorCode VARCHAR(30);
    SELECT MaterialCode, IFNULL(ColorCode, '') INTO vMaterialCode, vColorCode FROM Gy_Material WHERE MatInCode = pMatInCode;
    CALL Kf_Sp_ReportFlow(pWareHouseCode, NULL, NULL, pKjYearBegin * 100 + IFNULL(pPeriodBegin, 1),
                          pKjYearEnd * 100 + IFNULL(pPeriodEnd, 12), 1, 0, 1, 1, NULL, IFNULL(vMaterialCode, '-'), vColorCode, 0, 0);
    DELETE FROM tmp_ReportFlow WHERE MatInCode <> pMatInCode;
    CALL Kf_Sp_ReportDetail();
    SELECT NULL AS WareHouseCode, NULL AS WareHouseName, NULL AS BillDate, NULL AS BillCode, '期初结存' AS BillName,
           NULL AS InOutMainID, NULL AS InOutCode, NULL AS OperationTypeName, NULL AS InQuantity, NULL AS InPrice,
           NULL AS InMoney, NULL AS OutQuantity, NULL AS OutPrice, NULL AS OutMoney, IFNULL(SUM(Quantity), 0) AS EndQuantity,
           SUM(Money) / NULLIF(SUM(Quantity), 0) AS EndPrice, IFNULL(SUM(Money), 0) AS EndMoney, 0 AS SortOrder
    FROM tmp_ReportStart
    UNION ALL
    SELECT BillWareHouseCode, WareHouseName, BillDate, BillCode, BillName, InOutMainID, InOutCode, OperationTypeName,
           InQuantity, InMoney / NULLIF(InQuantity, 0), InMoney, OutQuantity, OutMoney / NULLIF(OutQuantity, 0), OutMoney,
           EndQuantity, EndMoney / NULLIF(EndQuantity, 0), EndMoney,
           ROW_NUMBER() OVER (ORDER BY BillDate, InOutMainID, InOutSubID, InOutFlag)
    FROM tmp_ReportDetail
    ORDER BY SortOrder;
END //

-- The stock items with movements in the warehouses and periods, numbered 1..n for the stock card's pages
CREATE PROCEDURE Kf_Sp_StockPageInfoQuery(pWareHouseCode TEXT, pKjYearBegin INT, pKjYearEnd INT, pPeriodBegin INT,
    pPeriodEnd INT, pMaterialCode VARCHAR(30), pMaterialSortCode VARCHAR(30), pColorCode VARCHAR(30))
BEGIN
    CALL Kf_Sp_ReportFlow(pWareHouseCode, NULL, NULL, pKjYearBegin * 100 + IFNULL(pPeriodBegin, 1),
                          pKjYearEnd * 100 + IFNULL(pPeriodEnd, 12), 0, 0, 1, 1, pMaterialSortCode, pMaterialCode, pColorCode, 0, 0);
    SELECT ROW_NUMBER() OVER (ORDER BY R.MaterialSortCode, R.MaterialCode, R.ColorCode) AS IdColumn, R.*
    FROM Kf_V_ReportMaterial R WHERE R.MatInCode IN (SELECT MatInCode FROM tmp_ReportFlow WHERE Phase < 2)
    ORDER BY IdColumn;
END //

-- Sales issues (1030, returns 1031) per customer, salesman and material group: OutQuantity, FactPrice, OutMoney
CREATE PROCEDURE Kf_Sp_StockOutInfoAction(pWareHouseCode TEXT, pStartDate VARCHAR(30), pEndDate VARCHAR(30), pIsBacc INT,
    pIsCounterman INT, pIsMaterialSort INT, pIsMaterial INT, pIsColor INT, pBaccCode VARCHAR(30), pCountermanCode VARCHAR(30),
    pMaterialSortCode VARCHAR(30), pMaterialCode VARCHAR(30), pColorCode VARCHAR(30), pIncludeNoCheckBill INT)
BEGIN
    SET pBaccCode = NULLIF(NULLIF(pBaccCode, 'null'), ''), pCountermanCode = NULLIF(NULLIF(pCountermanCode, 'null'), '');
    CALL Kf_Sp_ReportFlow(pWareHouseCode, CAST(NULLIF(NULLIF(pStartDate, 'null'), '') AS DATE),
                          CAST(NULLIF(NULLIF(pEndDate, 'null'), '') AS DATE), NULL, NULL, 0, pIsMaterialSort,
                          IF(pIsColor = 1 OR pIsMaterialSort = 0, 1, pIsMaterial), pIsColor = 1 OR pIsMaterialSort + pIsMaterial = 0,
                          pMaterialSortCode, pMaterialCode, pColorCode, pIncludeNoCheckBill, 0);
    SELECT IF(pIsBacc = 1, F.BaccCode, NULL) AS BaccCode, IF(pIsBacc = 1, B.BaccName, NULL) AS BaccName,
           IF(pIsCounterman = 1, F.CountermanCode, NULL) AS CountermanCode, IF(pIsCounterman = 1, P.PersonName, NULL) AS CountermanName,
           F.MaterialSortCode, F.MaterialSortName, F.MaterialCode, F.MaterialName, F.Model, F.ColorCode, F.ColorName, F.UnitName,
           SUM(F.OutQuantity) AS OutQuantity, SUM(F.FactMoney) / NULLIF(SUM(F.OutQuantity), 0) AS FactPrice, SUM(F.FactMoney) AS OutMoney
    FROM tmp_ReportFlow F LEFT JOIN Gy_Bacc B ON B.BaccCode = F.BaccCode LEFT JOIN Gy_Person P ON P.PersonCode = F.CountermanCode
    WHERE F.Phase = 1 AND F.BillCode IN ('1030', '1031')
      AND (pBaccCode IS NULL OR F.BaccCode = pBaccCode) AND (pCountermanCode IS NULL OR F.CountermanCode = pCountermanCode)
    GROUP BY 1, 3, F.MaterialSortCode, F.MaterialCode, F.ColorCode
    ORDER BY 1, 3, F.MaterialSortCode, F.MaterialCode, F.ColorCode;
END //
DELIMITER ;

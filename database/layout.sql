-- Client layouts: grid columns (System_GridList) and input controls of each form's style code.

-- Kf reports: the grids whose layout the report's own query reads (the operation-type columns are generated from the
-- In…/Out… rows). DataType 0 text, 1 number; ColumnAlignment 0 left, 2 right.
CREATE TABLE IF NOT EXISTS System_GridList (
    GridCode VARCHAR(50) NOT NULL,
    ColumnId VARCHAR(50) NOT NULL,
    ColumnOrder INT NOT NULL DEFAULT 0,
    ColumnSystemFlag TINYINT(1) NOT NULL DEFAULT 0,
    HeaderText1 VARCHAR(50), HeaderText2 VARCHAR(50), HeaderText3 VARCHAR(50),
    FieldsName VARCHAR(50),
    DataType INT NOT NULL DEFAULT 0,
    ColumnWidth INT NOT NULL DEFAULT 80,
    ColumnAlignment INT NOT NULL DEFAULT 0,
    ColumnFormat VARCHAR(30),
    ColumnHidden TINYINT(1) NOT NULL DEFAULT 0,
    InputIntLength INT NOT NULL DEFAULT 0,
    InputDeciLength INT NOT NULL DEFAULT 0,
    PRIMARY KEY (GridCode, ColumnId)
);

INSERT INTO System_GridList (GridCode, ColumnId, ColumnOrder, HeaderText1, HeaderText2, HeaderText3, FieldsName, DataType,
                             ColumnWidth, ColumnAlignment, InputIntLength, InputDeciLength)
SELECT G.GridCode, C.ColumnId, C.ColumnOrder, C.Header1, IFNULL(C.Header2, C.Header1), IFNULL(C.Header2, C.Header1), C.ColumnId,
       C.Number, IF(C.Number = 1, 90, 100), 2 * C.Number, 18 * C.Number, IF(C.Number = 1, IF(C.ColumnId LIKE '%Quantity', 2, 4), 0)
FROM (SELECT 'Kf_OperationDayInfoList' AS GridCode, 0 AS Fund UNION ALL SELECT 'Kf_OperationDayFundInfoList', 1
      UNION ALL SELECT 'Kf_OperationMonthFundInfoList', 1) G
JOIN (SELECT 'MaterialSortName' AS ColumnId, 1 AS ColumnOrder, '物料分类' AS Header1, NULL AS Header2, 0 AS Number, 0 AS Fund
      UNION ALL SELECT 'MaterialCode', 2, '物料编码', NULL, 0, 0 UNION ALL SELECT 'MaterialName', 3, '物料名称', NULL, 0, 0
      UNION ALL SELECT 'Model', 4, '规格', NULL, 0, 0 UNION ALL SELECT 'ColorName', 5, '颜色', NULL, 0, 0
      UNION ALL SELECT 'UnitName', 6, '单位', NULL, 0, 0
      UNION ALL SELECT CONCAT(P.Name, I.Name), P.N * 10 + I.N, P.Header, I.Header, 1, I.N = 4
      FROM (SELECT 'Start' AS Name, 1 AS N, '期初' AS Header UNION ALL SELECT 'In', 2, '入库' UNION ALL SELECT 'Out', 3, '出库'
            UNION ALL SELECT 'End', 4, '结存') P
      CROSS JOIN (SELECT 'Quantity' AS Name, 1 AS N, '数量' AS Header UNION ALL SELECT 'Price', 2, '单价'
                  UNION ALL SELECT 'Money', 3, '金额' UNION ALL SELECT 'ReProfit', 4, '返利') I) C ON C.Fund <= G.Fund;

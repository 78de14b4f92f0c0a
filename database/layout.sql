-- Client layouts: grid columns (System_GridList) and input controls (System_InputList) of each form's style code.

-- Columns of a grid: GridCode is the form's style code (or a grid's ItemSource); DataType 0 text, 1 number, 2 date,
-- 3 bool, 4 integer, 5 row number (filled at save); AllowEdit 0 read-only; AllowNull 0 required; IsSubTotal summed
CREATE TABLE System_GridList (
    GridCode VARCHAR(50) NOT NULL,
    ColumnId VARCHAR(50) NOT NULL,
    ColumnOrder INT NOT NULL DEFAULT 0,
    ColumnSystemFlag TINYINT NOT NULL DEFAULT 0,
    HeaderText1 VARCHAR(50),
    HeaderText2 VARCHAR(50),
    HeaderText3 VARCHAR(50),
    FieldsName VARCHAR(50),
    DataType INT NOT NULL DEFAULT 0,
    ColumnWidth INT NOT NULL DEFAULT 80,
    ColumnAlignment INT NOT NULL DEFAULT 0,
    ColumnFormat VARCHAR(30),
    ColumnHidden TINYINT NOT NULL DEFAULT 0,
    InputIntLength INT NOT NULL DEFAULT 0,
    InputDeciLength INT NOT NULL DEFAULT 0,
    IsSubTotal TINYINT NOT NULL DEFAULT 0,
    IsSubTotalCaption TINYINT NOT NULL DEFAULT 0,
    AllowEdit TINYINT NOT NULL DEFAULT 1,
    AllowNull TINYINT NOT NULL DEFAULT 1,
    PRIMARY KEY (GridCode, ColumnId)
);

-- Input controls of a form: ControlType 0 text, 1 check box, 2 combo box (ItemSource "code:name;…"), 3 button
-- (ItemSource: enabled in add, update, browse, e.g. "001"), 4 input grid (ItemSource: its GridCode, default the
-- style code; DefaultValue: its select column), 5 query grid, 6 tab control, 7 tab page, 8 label, 9 bank amount,
-- 10 group box. ParentId names the container. FieldName, DataType (0 text, 1 number, 2 date) and
-- QueryConnectionType (0 =, 1 >=, 2 <=, 3 contains, 4 <>, 5 >, 6 <) build query conditions. DefaultValue: text or
-- @Today, @Now, @MonthBegin, @UserCode, @UserName. IsCopy 0: not taken over when a bill is copied.
CREATE TABLE System_InputList (
    InputCode VARCHAR(50) NOT NULL,
    ControlId VARCHAR(50) NOT NULL,
    ControlOrder INT NOT NULL DEFAULT 0,
    ControlType INT NOT NULL DEFAULT 0,
    Caption VARCHAR(50) NOT NULL DEFAULT '',
    FieldName VARCHAR(50) NOT NULL DEFAULT '',
    DataType INT NOT NULL DEFAULT 0,
    QueryConnectionType INT NOT NULL DEFAULT 0,
    DefaultValue VARCHAR(50) NOT NULL DEFAULT '',
    IsNotNull TINYINT NOT NULL DEFAULT 0,
    IsReadOnly TINYINT NOT NULL DEFAULT 0,
    IsVisible TINYINT NOT NULL DEFAULT 1,
    IsCopy TINYINT NOT NULL DEFAULT 1,
    ControlLeft INT NOT NULL DEFAULT 0,
    ControlTop INT NOT NULL DEFAULT 0,
    ControlWidth INT NOT NULL DEFAULT 200,
    ControlHeight INT NOT NULL DEFAULT 24,
    ItemSource VARCHAR(200) NOT NULL DEFAULT '',
    ParentId VARCHAR(50) NOT NULL DEFAULT '',
    PRIMARY KEY (InputCode, ControlId)
);

-- Xs: sales orders
INSERT INTO System_InputList (InputCode, ControlId, ControlOrder, ControlType, Caption, IsReadOnly, ControlLeft, ControlTop, ControlWidth) VALUES
('Xs_OrderList', 'QueryCondition', 1, 0, '查询条件', 1, 8, 14, 560),
('Xs_OrderAbsenceInfoList', 'QueryCondition', 1, 0, '查询条件', 1, 8, 14, 560);

INSERT INTO System_GridList (GridCode, ColumnId, ColumnOrder, HeaderText1, DataType, ColumnWidth, ColumnHidden, IsSubTotal) VALUES
('Xs_OrderList', 'OrderMainID', 1, '内码', 4, 60, 1, 0), ('Xs_OrderList', 'OrderCode', 2, '单据号', 0, 110, 0, 0),
('Xs_OrderList', 'BillDate', 3, '日期', 2, 80, 0, 0), ('Xs_OrderList', 'BaccCode', 4, '客户', 0, 60, 0, 0),
('Xs_OrderList', 'BaccName', 5, '客户名称', 0, 120, 0, 0), ('Xs_OrderList', 'MaterialCode', 6, '货号', 0, 80, 0, 0),
('Xs_OrderList', 'MaterialName', 7, '品名', 0, 120, 0, 0), ('Xs_OrderList', 'ColorName', 8, '色名', 0, 60, 0, 0),
('Xs_OrderList', 'Quantity', 9, '数量', 1, 70, 0, 1), ('Xs_OrderList', 'Price', 10, '单价', 1, 70, 0, 0),
('Xs_OrderList', 'FMoney', 11, '金额', 1, 80, 0, 1), ('Xs_OrderList', 'ConDate', 12, '交货日期', 2, 80, 0, 0),
('Xs_OrderList', 'Checker', 13, '审核人', 0, 60, 0, 0), ('Xs_OrderList', 'ClosedownFlag', 14, '关闭', 4, 40, 0, 0),
('Xs_OrderAbsenceInfoList', 'MatInCode', 1, '物料内码', 0, 60, 1, 0), ('Xs_OrderAbsenceInfoList', 'MaterialCode', 2, '货号', 0, 80, 0, 0),
('Xs_OrderAbsenceInfoList', 'MaterialName', 3, '品名', 0, 120, 0, 0), ('Xs_OrderAbsenceInfoList', 'ColorName', 4, '色名', 0, 60, 0, 0),
('Xs_OrderAbsenceInfoList', 'OrderQuantity', 5, '订货数量', 1, 80, 0, 1), ('Xs_OrderAbsenceInfoList', 'NowQuantity', 6, '现存量', 1, 80, 0, 1),
('Xs_OrderAbsenceInfoList', 'PurQuantity', 8, '申购数量', 1, 80, 0, 1);

INSERT INTO System_InputList (InputCode, ControlId, ControlOrder, ControlType, Caption, FieldName, DataType, QueryConnectionType, DefaultValue, ControlLeft, ControlTop, ControlWidth) VALUES
('Xs_OrderQc', 'BeginBillDate', 1, 0, '开始日期', 'BillDate', 2, 1, '@MonthBegin', 20, 16, 300),
('Xs_OrderQc', 'EndBillDate', 2, 0, '结束日期', 'BillDate', 2, 2, '@Today', 20, 44, 300),
('Xs_OrderQc', 'OrderCode', 3, 0, '单据号', 'OrderCode', 0, 3, '', 20, 72, 300),
('Xs_OrderQc', 'BaccCode', 4, 0, '客户', 'BaccCode', 0, 0, '', 20, 100, 300),
('Xs_OrderQc', 'MaterialCode', 5, 0, '货号', 'MaterialCode', 0, 0, '', 20, 128, 300),
('Xs_OrderAbsenceInfoQc', 'BeginBillDate', 1, 0, '订单开始', '', 2, 0, '@MonthBegin', 20, 8, 300),
('Xs_OrderAbsenceInfoQc', 'EndBillDate', 2, 0, '订单结束', '', 2, 0, '@Today', 20, 30, 300),
('Xs_OrderAbsenceInfoQc', 'BeginConDate', 3, 0, '交货开始', '', 2, 0, '', 20, 52, 300),
('Xs_OrderAbsenceInfoQc', 'EndConDate', 4, 0, '交货结束', '', 2, 0, '', 20, 74, 300),
('Xs_OrderAbsenceInfoQc', 'BaccCode', 5, 0, '客户', '', 0, 0, '', 20, 96, 300),
('Xs_OrderAbsenceInfoQc', 'MaterialSortCode', 6, 0, '物料分类', '', 0, 0, '', 20, 118, 300),
('Xs_OrderAbsenceInfoQc', 'MaterialCode', 7, 0, '货号', '', 0, 0, '', 20, 140, 300),
('Xs_OrderAbsenceInfoQc', 'ColorCode', 8, 0, '色号', '', 0, 0, '', 20, 162, 300),
('Xs_OrderAbsenceInfoQc', 'IncludeNoCheckBill', 9, 1, '含未审核', '', 0, 0, '0', 20, 190, 80),
('Xs_OrderAbsenceInfoQc', 'NoDeliverBill', 10, 1, '含未发货', '', 0, 0, '0', 100, 190, 80);

-- The order bill: header, hidden fields the server stores, the line grid, and its buttons
INSERT INTO System_InputList (InputCode, ControlId, ControlOrder, ControlType, Caption, DefaultValue, IsNotNull, IsReadOnly, IsVisible, IsCopy,
    ControlLeft, ControlTop, ControlWidth, ControlHeight, ItemSource) VALUES
('Xs_OrderBill', 'OrderCode', 1, 0, '单据号', '', 0, 1, 1, 0, 8, 8, 210, 24, ''),
('Xs_OrderBill', 'BillDate', 2, 0, '日期', '@Today', 1, 0, 1, 1, 228, 8, 210, 24, ''),
('Xs_OrderBill', 'BaccCode', 3, 0, '客户', '', 1, 0, 1, 1, 448, 8, 210, 24, ''),
('Xs_OrderBill', 'BaccName', 4, 0, '客户名称', '', 0, 1, 1, 1, 8, 36, 210, 24, ''),
('Xs_OrderBill', 'PersonCode', 5, 0, '业务员', '', 0, 0, 1, 1, 228, 36, 210, 24, ''),
('Xs_OrderBill', 'Remark', 6, 0, '备注', '', 0, 0, 1, 1, 448, 36, 210, 24, ''),
('Xs_OrderBill', 'Checker', 7, 0, '审核人', '', 0, 1, 1, 0, 8, 64, 210, 24, ''),
('Xs_OrderBill', 'CheckerName', 8, 0, '审核人名', '', 0, 1, 1, 0, 228, 64, 210, 24, ''),
('Xs_OrderBill', 'CheckDate', 9, 0, '审核日期', '', 0, 1, 1, 0, 448, 64, 210, 24, ''),
('Xs_OrderBill', 'OrderMainID', 10, 0, '内码', '', 0, 1, 0, 0, 0, 0, 10, 24, ''),
('Xs_OrderBill', 'KjYear', 11, 0, '年度', '', 0, 1, 0, 1, 0, 0, 10, 24, ''),
('Xs_OrderBill', 'Period', 12, 0, '期间', '', 0, 1, 0, 1, 0, 0, 10, 24, ''),
('Xs_OrderBill', 'Maker', 13, 0, '制单人', '@UserCode', 0, 1, 0, 0, 0, 0, 10, 24, ''),
('Xs_OrderBill', 'MakeDate', 14, 0, '制单日期', '@Now', 0, 1, 0, 0, 0, 0, 10, 24, ''),
('Xs_OrderBill', 'ClosedownFlag', 15, 0, '关闭标志', '1', 0, 1, 0, 0, 0, 0, 10, 24, ''),
('Xs_OrderBill', 'BillGrid', 30, 4, '', '', 0, 0, 1, 1, 8, 96, 660, 196, ''),
('Xs_OrderBill', 'DscButton', 31, 3, '选货', '', 0, 0, 1, 1, 8, 330, 75, 26, '110'),
('Xs_OrderBill', 'Collect1Button', 32, 3, '采购计划', '', 0, 0, 1, 1, 90, 330, 75, 26, '001'),
('Xs_OrderBill', 'Collect2Button', 33, 3, '完成数量', '', 0, 0, 1, 1, 172, 330, 75, 26, '001'),
('Xs_OrderBill', 'Collect3Button', 34, 3, '应发金额', '', 0, 0, 1, 1, 254, 330, 75, 26, '001'),
('Xs_OrderBill', 'BoxButton', 35, 3, '箱数', '', 0, 0, 1, 1, 336, 330, 75, 26, '111'),
('Xs_OrderBill', 'IsCopyRow', 36, 1, '复制行', '0', 0, 0, 1, 1, 420, 331, 80, 24, ''),
('Xs_OrderDsc', 'QueryConditionGroupBox', 1, 10, '查询条件', '', 0, 0, 1, 1, 8, 4, 578, 62, ''),
('Xs_OrderDsc', 'DscGrid', 5, 4, '', 'Select', 0, 0, 1, 1, 8, 72, 578, 186, '');
INSERT INTO System_InputList (InputCode, ControlId, ControlOrder, ControlType, Caption, IsVisible, IsCopy, ControlLeft, ControlTop, ControlWidth)
SELECT 'Xs_OrderBill', CONCAT('MDefineItem', seq), 15 + seq, 0, CONCAT('自定义', seq), 0, 1, 0, 0, 10 FROM seq_1_to_10;
INSERT INTO System_InputList (InputCode, ControlId, ControlOrder, ControlType, Caption, FieldName, QueryConnectionType, ControlLeft, ControlTop, ControlWidth, ParentId) VALUES
('Xs_OrderDsc', 'MaterialCode', 2, 0, '货号', 'MaterialCode', 3, 10, 24, 180, 'QueryConditionGroupBox'),
('Xs_OrderDsc', 'MaterialName', 3, 0, '品名', 'MaterialName', 3, 200, 24, 180, 'QueryConditionGroupBox'),
('Xs_OrderDsc', 'ColorCode', 4, 0, '色号', 'ColorCode', 3, 390, 24, 180, 'QueryConditionGroupBox');

INSERT INTO System_GridList (GridCode, ColumnId, ColumnOrder, HeaderText1, DataType, ColumnWidth, ColumnHidden, IsSubTotal, AllowEdit, AllowNull) VALUES
('Xs_OrderBill', 'OrderSubID', 1, '行号', 5, 40, 1, 0, 0, 1), ('Xs_OrderBill', 'MatInCode', 2, '物料内码', 0, 60, 1, 0, 0, 0),
('Xs_OrderBill', 'MaterialCode', 3, '货号', 0, 80, 0, 0, 0, 0), ('Xs_OrderBill', 'MaterialName', 4, '品名', 0, 110, 0, 0, 0, 1),
('Xs_OrderBill', 'ColorCode', 5, '色号', 0, 50, 0, 0, 0, 1), ('Xs_OrderBill', 'ColorName', 6, '色名', 0, 60, 0, 0, 0, 1),
('Xs_OrderBill', 'IsColor', 7, '色号管理', 3, 40, 1, 0, 0, 1), ('Xs_OrderBill', 'UnitName', 8, '单位', 0, 40, 0, 0, 0, 1),
('Xs_OrderBill', 'Quantity', 9, '数量', 1, 70, 0, 1, 1, 0), ('Xs_OrderBill', 'Price', 10, '单价', 1, 70, 0, 0, 1, 1),
('Xs_OrderBill', 'FMoney', 11, '金额', 1, 80, 0, 1, 1, 1), ('Xs_OrderBill', 'ConDate', 12, '交货日期', 2, 80, 0, 0, 1, 1),
('Xs_OrderBill', 'UnitWeight', 13, '件重', 1, 50, 1, 0, 1, 1), ('Xs_OrderBill', 'BoxQuantity', 14, '箱数', 4, 50, 1, 1, 1, 1),
('Xs_OrderBill', 'RemarkSub', 15, '备注', 0, 100, 0, 0, 1, 1),
('Xs_OrderDsc', 'MatInCode', 1, '物料内码', 0, 60, 1, 0, 0, 1), ('Xs_OrderDsc', 'MaterialCode', 2, '货号', 0, 80, 0, 0, 0, 1),
('Xs_OrderDsc', 'MaterialName', 3, '品名', 0, 120, 0, 0, 0, 1), ('Xs_OrderDsc', 'ColorCode', 4, '色号', 0, 50, 0, 0, 0, 1),
('Xs_OrderDsc', 'ColorName', 5, '色名', 0, 60, 0, 0, 0, 1), ('Xs_OrderDsc', 'IsColor', 6, '色号管理', 3, 40, 1, 0, 0, 1),
('Xs_OrderDsc', 'UnitName', 7, '单位', 0, 40, 0, 0, 0, 1), ('Xs_OrderDsc', 'UnitWeight', 8, '件重', 1, 50, 0, 0, 0, 1),
('Xs_OrderDsc', 'Price', 9, '单价', 1, 70, 0, 0, 0, 1);
INSERT INTO System_GridList (GridCode, ColumnId, ColumnOrder, HeaderText1, ColumnHidden, AllowEdit)
SELECT 'Xs_OrderBill', CONCAT('SDefineItem', seq), 20 + seq, CONCAT('自定义', seq), 1, 0 FROM seq_1_to_10;

-- The order's collect views (read-only bills): header and one grid each
INSERT INTO System_InputList (InputCode, ControlId, ControlOrder, ControlType, Caption, IsReadOnly, ControlLeft, ControlTop, ControlWidth, ControlHeight, ItemSource)
SELECT C.Code, I.ControlId, I.ControlOrder, I.ControlType, I.Caption, 1, I.ControlLeft, I.ControlTop, I.ControlWidth, I.ControlHeight, I.ItemSource
FROM (SELECT 'Xs_OrderCollect1Bill' AS Code UNION ALL SELECT 'Xs_OrderCollect2Bill' UNION ALL SELECT 'Xs_OrderCollect3Bill') C,
     (SELECT 'OrderCode' AS ControlId, 1 AS ControlOrder, 0 AS ControlType, '单据号' AS Caption, 8 AS ControlLeft, 8 AS ControlTop, 210 AS ControlWidth, 24 AS ControlHeight, '' AS ItemSource
      UNION ALL SELECT 'BillDate', 2, 0, '日期', 228, 8, 210, 24, ''
      UNION ALL SELECT 'BaccName', 3, 0, '客户', 448, 8, 210, 24, ''
      UNION ALL SELECT 'CollectGrid', 4, 4, '', 8, 40, 660, 252, ''
      UNION ALL SELECT 'BoxButton', 5, 3, '箱数', 8, 330, 75, 26, '111') I;
INSERT INTO System_GridList (GridCode, ColumnId, ColumnOrder, HeaderText1, DataType, ColumnWidth, ColumnHidden, IsSubTotal, AllowEdit)
SELECT C.Code, G.ColumnId, G.ColumnOrder, G.HeaderText1, G.DataType, G.ColumnWidth, G.ColumnHidden, G.IsSubTotal, 0
FROM (SELECT 'Xs_OrderCollect1Bill' AS Code, '1' AS Cols UNION ALL SELECT 'Xs_OrderCollect2Bill', '2' UNION ALL SELECT 'Xs_OrderCollect3Bill', '3') C
JOIN (SELECT '123' AS Cols, 'MaterialCode' AS ColumnId, 1 AS ColumnOrder, '货号' AS HeaderText1, 0 AS DataType, 80 AS ColumnWidth, 0 AS ColumnHidden, 0 AS IsSubTotal
      UNION ALL SELECT '123', 'MaterialName', 2, '品名', 0, 110, 0, 0
      UNION ALL SELECT '123', 'ColorName', 3, '色名', 0, 60, 0, 0
      UNION ALL SELECT '123', 'Quantity', 4, '订货数量', 1, 70, 0, 1
      UNION ALL SELECT '12', 'NoOutQuantity', 5, '未发数量', 1, 70, 0, 1
      UNION ALL SELECT '1', 'NowQuantity', 6, '现存量', 1, 70, 0, 1
      UNION ALL SELECT '1', 'PurQuantity', 7, '采购数量', 1, 70, 0, 1
      UNION ALL SELECT '2', 'OutQuantity', 8, '已发数量', 1, 70, 0, 1
      UNION ALL SELECT '12', 'UnitWeight', 9, '件重', 1, 50, 1, 0
      UNION ALL SELECT '2', 'BoxQuantity', 10, '箱数', 1, 50, 1, 1
      UNION ALL SELECT '2', 'BoxQuantity1', 11, '已发箱数', 1, 70, 1, 1
      UNION ALL SELECT '2', 'BoxQuantity2', 12, '未发箱数', 1, 70, 1, 1
      UNION ALL SELECT '3', 'FactPrice', 13, '单价', 1, 70, 0, 0
      UNION ALL SELECT '3', 'FactMoney', 14, '金额', 1, 80, 0, 1
      UNION ALL SELECT '3', 'FactPrice1', 15, '已发单价', 1, 70, 0, 0
      UNION ALL SELECT '3', 'FactMoney1', 16, '已发金额', 1, 80, 0, 1
      UNION ALL SELECT '3', 'NoOutMoney', 17, '未发金额', 1, 80, 0, 1) G ON INSTR(G.Cols, C.Cols) > 0;

-- Rp: the receivable/payable statistics per GP sort (Rp_GPTypeStatInfo repeats the money columns per GP sort)
INSERT INTO System_GridList (GridCode, ColumnId, ColumnOrder, HeaderText1, HeaderText2, DataType, ColumnWidth, IsSubTotal, AllowEdit) VALUES
('Rp_GPTypeStatInfoList', 'BaccCode', 1, '往来单位编码', NULL, 0, 90, 0, 0), ('Rp_GPTypeStatInfoList', 'BaccName', 2, '往来单位', NULL, 0, 140, 0, 0),
('Rp_GPTypeStatInfoList', 'StartMoney', 3, NULL, '期初余额', 1, 90, 1, 0), ('Rp_GPTypeStatInfoList', 'APNeedMoney', 4, NULL, '应付', 1, 90, 1, 0),
('Rp_GPTypeStatInfoList', 'APCloseMoney', 5, NULL, '付款', 1, 90, 1, 0), ('Rp_GPTypeStatInfoList', 'APEraseMoney', 6, NULL, '应付销帐', 1, 90, 1, 0),
('Rp_GPTypeStatInfoList', 'APDiffMoney', 7, NULL, '应付余额', 1, 90, 1, 0), ('Rp_GPTypeStatInfoList', 'ARNeedMoney', 8, NULL, '应收', 1, 90, 1, 0),
('Rp_GPTypeStatInfoList', 'ARCloseMoney', 9, NULL, '收款', 1, 90, 1, 0), ('Rp_GPTypeStatInfoList', 'AREraseMoney', 10, NULL, '应收销帐', 1, 90, 1, 0),
('Rp_GPTypeStatInfoList', 'ARDiffMoney', 11, NULL, '应收余额', 1, 90, 1, 0), ('Rp_GPTypeStatInfoList', 'EndMoney', 12, NULL, '期末余额', 1, 90, 1, 0);

-- Kf reports: the grids whose layout the report's own query reads (the operation-type columns are generated from the
-- In…/Out… rows)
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

-- Rp: sales price bills, the financial posting (过帐) of stock documents, receivable bills, and the document views
-- of Rp_TempBill. List title bars and the conditions of the query forms:
INSERT INTO System_InputList (InputCode, ControlId, ControlOrder, ControlType, Caption, FieldName, DataType, QueryConnectionType, DefaultValue,
    IsReadOnly, ControlLeft, ControlTop, ControlWidth) VALUES
('Rp_SellPriceList', 'QueryCondition', 1, 0, '查询条件', '', 0, 0, '', 1, 8, 14, 560),
('Rp_OtherInTransferList', 'QueryCondition', 1, 0, '查询条件', '', 0, 0, '', 1, 8, 14, 560),
('Rp_SellPriceQc', 'BeginBillDate', 1, 0, '开始日期', 'BillDate', 2, 1, '@MonthBegin', 0, 20, 16, 300),
('Rp_SellPriceQc', 'EndBillDate', 2, 0, '结束日期', 'BillDate', 2, 2, '@Today', 0, 20, 44, 300),
('Rp_SellPriceQc', 'PriceCode', 3, 0, '单据号', 'PriceCode', 0, 3, '', 0, 20, 72, 300),
('Rp_SellPriceQc', 'MaterialCode', 4, 0, '货号', 'MaterialCode', 0, 0, '', 0, 20, 100, 300),
('Rp_DueFromCloseMoney', 'BillDate', 1, 0, '结算日期', '', 2, 0, '@Today', 0, 20, 16, 300),
('Rp_DueFromCloseMoney', 'AccountmanCode', 2, 0, '经手人', '', 0, 0, '', 0, 20, 44, 300),
('Rp_DueFromCloseMoney', 'CloseMoneyLabel', 3, 8, '结算金额', '', 0, 0, '', 0, 20, 72, 100);
INSERT INTO System_InputList (InputCode, ControlId, ControlOrder, ControlType, Caption, FieldName, DataType, QueryConnectionType, DefaultValue, ControlLeft, ControlTop, ControlWidth)
SELECT C.Code, I.ControlId, I.ControlOrder, 0, I.Caption, I.FieldName, I.DataType, I.Connection, I.DefaultValue, 20, I.ControlOrder * 28 - 12, 300
FROM (SELECT 'Rp_OtherInTransferQc' AS Code UNION ALL SELECT 'Rp_StockExitTransferQc') C,
     (SELECT 'BeginBillDate' AS ControlId, 1 AS ControlOrder, '开始日期' AS Caption, 'BillDate' AS FieldName, 2 AS DataType, 1 AS Connection, '@MonthBegin' AS DefaultValue
      UNION ALL SELECT 'EndBillDate', 2, '结束日期', 'BillDate', 2, 2, '@Today'
      UNION ALL SELECT 'InOutCode', 3, '单据号', 'InOutCode', 0, 3, ''
      UNION ALL SELECT 'WareHouseCode', 4, '仓库', 'WareHouseCode', 0, 0, ''
      UNION ALL SELECT 'BaccCode', 5, '往来单位', 'BaccCode', 0, 0, ''
      UNION ALL SELECT 'MaterialCode', 6, '货号', 'MaterialCode', 0, 0, '') I;

-- Bills: the price bill and its material picker, the receivable bill
INSERT INTO System_InputList (InputCode, ControlId, ControlOrder, ControlType, Caption, DefaultValue, IsNotNull, IsReadOnly, IsVisible, IsCopy,
    ControlLeft, ControlTop, ControlWidth, ControlHeight, ItemSource) VALUES
('Rp_SellPriceBill', 'PriceCode', 1, 0, '单据号', '', 0, 1, 1, 0, 8, 8, 210, 24, ''),
('Rp_SellPriceBill', 'BillDate', 2, 0, '日期', '@Today', 1, 0, 1, 1, 228, 8, 210, 24, ''),
('Rp_SellPriceBill', 'EffictDate', 3, 0, '生效日期', '@Today', 1, 0, 1, 1, 448, 8, 210, 24, ''),
('Rp_SellPriceBill', 'Remark', 4, 0, '备注', '', 0, 0, 1, 1, 8, 36, 430, 24, ''),
('Rp_SellPriceBill', 'Checker', 5, 0, '审核人', '', 0, 1, 1, 0, 8, 64, 210, 24, ''),
('Rp_SellPriceBill', 'CheckerName', 6, 0, '审核人名', '', 0, 1, 1, 0, 228, 64, 210, 24, ''),
('Rp_SellPriceBill', 'CheckDate', 7, 0, '审核日期', '', 0, 1, 1, 0, 448, 64, 210, 24, ''),
('Rp_SellPriceBill', 'PriceMainID', 8, 0, '内码', '', 0, 1, 0, 0, 0, 0, 10, 24, ''),
('Rp_SellPriceBill', 'Maker', 9, 0, '制单人', '@UserCode', 0, 1, 0, 0, 0, 0, 10, 24, ''),
('Rp_SellPriceBill', 'MakeDate', 10, 0, '制单日期', '@Now', 0, 1, 0, 0, 0, 0, 10, 24, ''),
('Rp_SellPriceBill', 'BillGrid', 11, 4, '', '', 0, 0, 1, 1, 8, 96, 660, 196, ''),
('Rp_SellPriceBill', 'DscButton', 12, 3, '选物料', '', 0, 0, 1, 1, 8, 330, 75, 26, '110'),
('Rp_SellPriceBill', 'IsCopyRow', 13, 1, '复制行', '0', 0, 0, 1, 1, 90, 331, 80, 24, ''),
('Rp_SellPriceBillDsc', 'QueryConditionGroupBox', 1, 10, '查询条件', '', 0, 0, 1, 1, 8, 4, 578, 62, ''),
('Rp_SellPriceBillDsc', 'DscGrid', 4, 4, '', 'Select', 0, 0, 1, 1, 8, 72, 578, 186, ''),
('Rp_DueFromBill', 'NeedBillCode', 1, 0, '单据号', '', 0, 1, 1, 0, 8, 8, 210, 24, ''),
('Rp_DueFromBill', 'BillDate', 2, 0, '日期', '@Today', 1, 0, 1, 1, 228, 8, 210, 24, ''),
('Rp_DueFromBill', 'BaccCode', 3, 0, '客户', '', 1, 0, 1, 1, 448, 8, 210, 24, ''),
('Rp_DueFromBill', 'BaccName', 4, 0, '客户名称', '', 0, 1, 1, 1, 8, 36, 210, 24, ''),
('Rp_DueFromBill', 'GPSortCode', 5, 0, '往来分类', '', 1, 0, 1, 1, 228, 36, 210, 24, ''),
('Rp_DueFromBill', 'PersonCode', 6, 0, '业务员', '', 0, 0, 1, 1, 448, 36, 210, 24, ''),
('Rp_DueFromBill', 'APMoney', 7, 0, '应收金额', '', 1, 0, 1, 1, 8, 64, 210, 24, ''),
('Rp_DueFromBill', 'NoCloseMoney', 8, 0, '未结算', '', 0, 1, 1, 0, 228, 64, 210, 24, ''),
('Rp_DueFromBill', 'Remark', 9, 0, '备注', '', 0, 0, 1, 1, 448, 64, 210, 24, ''),
('Rp_DueFromBill', 'Checker', 10, 0, '审核人', '', 0, 1, 1, 0, 8, 92, 210, 24, ''),
('Rp_DueFromBill', 'CheckerName', 11, 0, '审核人名', '', 0, 1, 1, 0, 228, 92, 210, 24, ''),
('Rp_DueFromBill', 'CheckDate', 12, 0, '审核日期', '', 0, 1, 1, 0, 448, 92, 210, 24, ''),
('Rp_DueFromBill', 'IsHang', 13, 1, '挂账', '0', 0, 1, 1, 0, 8, 122, 80, 24, ''),
('Rp_DueFromBill', 'IsClose', 14, 1, '结清', '0', 0, 1, 1, 0, 90, 122, 80, 24, ''),
('Rp_DueFromBill', 'NeedBillID', 15, 0, '内码', '', 0, 1, 0, 0, 0, 0, 10, 24, ''),
('Rp_DueFromBill', 'KjYear', 16, 0, '年度', '', 0, 1, 0, 1, 0, 0, 10, 24, ''),
('Rp_DueFromBill', 'Period', 17, 0, '期间', '', 0, 1, 0, 1, 0, 0, 10, 24, ''),
('Rp_DueFromBill', 'Maker', 18, 0, '制单人', '@UserCode', 0, 1, 0, 0, 0, 0, 10, 24, ''),
('Rp_DueFromBill', 'MakeDate', 19, 0, '制单日期', '@Now', 0, 1, 0, 0, 0, 0, 10, 24, ''),
('Rp_DueFromBill', 'InOutMainID', 20, 0, '源单内码', '', 0, 1, 0, 0, 0, 0, 10, 24, ''),
('Rp_DueFromBill', 'DscBillCode', 21, 0, '源单类型', '', 0, 1, 0, 0, 0, 0, 10, 24, ''),
('Rp_DueFromBill', 'DscButton', 22, 3, '源单', '', 0, 0, 1, 1, 8, 330, 75, 26, '001'),
('Rp_DueFromBill', 'HangButton', 23, 3, '挂账', '', 0, 0, 1, 1, 90, 330, 75, 26, '001'),
('Rp_DueFromBill', 'DueButton', 24, 3, '结算', '', 0, 0, 1, 1, 172, 330, 75, 26, '001'),
('Rp_DueFromBill', 'CloseButton', 25, 3, '结清', '', 0, 0, 1, 1, 254, 330, 75, 26, '001');
INSERT INTO System_InputList (InputCode, ControlId, ControlOrder, ControlType, Caption, FieldName, QueryConnectionType, ControlLeft, ControlTop, ControlWidth, ParentId) VALUES
('Rp_SellPriceBillDsc', 'MaterialCode', 2, 0, '货号', 'MaterialCode', 3, 10, 24, 260, 'QueryConditionGroupBox'),
('Rp_SellPriceBillDsc', 'MaterialName', 3, 0, '品名', 'MaterialName', 3, 290, 24, 260, 'QueryConditionGroupBox');

-- The posting bills (sum by material, Detail variant by line) and the Rp_TempBill views of the stock documents:
-- one header, and the in or out columns of the line grid after the document's direction
INSERT INTO System_InputList (InputCode, ControlId, ControlOrder, ControlType, Caption, IsReadOnly, IsVisible, ControlLeft, ControlTop, ControlWidth, ControlHeight, ItemSource)
SELECT C.Code, I.ControlId, I.ControlOrder, I.ControlType, I.Caption, I.IsReadOnly, I.IsVisible, I.ControlLeft, I.ControlTop, I.ControlWidth, I.ControlHeight, I.ItemSource
FROM (SELECT 'Rp_OtherInTransferBill' AS Code, 'S' AS Kind UNION ALL SELECT 'Rp_SellExitTransferBill', 'S'
      UNION ALL SELECT 'Rp_OtherInTransferDetailBill', 'D' UNION ALL SELECT 'Rp_SellExitTransferDetailBill', 'D'
      UNION ALL SELECT 'Rp_SellOutTransferDetailBill', 'D' UNION ALL SELECT 'Rp_StockInTransferDetailBill', 'D'
      UNION ALL SELECT 'Rp_StockExitTransferDetailBill', 'D' UNION ALL SELECT 'Rp_OtherOutTransferDetailBill', 'D') C
JOIN (SELECT 'SD' AS Kinds, 'InOutCode' AS ControlId, 1 AS ControlOrder, 0 AS ControlType, '单据号' AS Caption, 1 AS IsReadOnly, 1 AS IsVisible,
             8 AS ControlLeft, 8 AS ControlTop, 210 AS ControlWidth, 24 AS ControlHeight, '' AS ItemSource
      UNION ALL SELECT 'SD', 'BillDate', 2, 0, '日期', 1, 1, 228, 8, 210, 24, ''
      UNION ALL SELECT 'SD', 'WareHouseName', 3, 0, '仓库', 1, 1, 448, 8, 210, 24, ''
      UNION ALL SELECT 'SD', 'BaccName', 4, 0, '往来单位', 1, 1, 8, 36, 210, 24, ''
      UNION ALL SELECT 'SD', 'OperationTypeName', 5, 0, '业务类型', 1, 1, 228, 36, 210, 24, ''
      UNION ALL SELECT 'SD', 'AccountmanCode', 6, 0, '经手人', 0, 1, 448, 36, 210, 24, ''
      UNION ALL SELECT 'SD', 'Remark', 7, 0, '备注', 0, 1, 8, 64, 210, 24, ''
      UNION ALL SELECT 'SD', 'CWChecker', 8, 0, '过帐人', 1, 1, 228, 64, 100, 24, ''
      UNION ALL SELECT 'SD', 'CWCheckerName', 9, 0, '过帐人名', 1, 1, 338, 64, 100, 24, ''
      UNION ALL SELECT 'SD', 'CWCheckDate', 10, 0, '过帐日期', 1, 1, 448, 64, 210, 24, ''
      UNION ALL SELECT 'SD', 'InOutMainID', 11, 0, '内码', 1, 0, 0, 0, 10, 24, ''
      UNION ALL SELECT 'SD', 'SellMode', 12, 0, '销售方式', 1, 0, 0, 0, 10, 24, ''
      UNION ALL SELECT 'SD', 'Checker', 13, 0, '审核人', 1, 0, 0, 0, 10, 24, ''
      UNION ALL SELECT 'SD', 'BillGrid', 20, 4, '', 0, 1, 8, 96, 660, 196, ''
      UNION ALL SELECT 'S', 'Collect1Button', 21, 3, '物料汇总', 0, 1, 8, 330, 75, 26, '011'
      UNION ALL SELECT 'S', 'Collect2Button', 22, 3, '数量汇总', 0, 1, 90, 330, 75, 26, '011'
      UNION ALL SELECT 'S', 'Collect3Button', 23, 3, '金额汇总', 0, 1, 172, 330, 75, 26, '011'
      UNION ALL SELECT 'S', 'DetailButton', 24, 3, '明细', 0, 1, 254, 330, 75, 26, '011'
      UNION ALL SELECT 'SD', 'BoxButton', 25, 3, '箱数', 0, 1, 336, 330, 75, 26, '111') I ON INSTR(I.Kinds, C.Kind) > 0;
INSERT INTO System_GridList (GridCode, ColumnId, ColumnOrder, HeaderText1, DataType, ColumnWidth, ColumnHidden, IsSubTotal, AllowEdit)
SELECT C.Code, G.ColumnId, G.ColumnOrder, G.HeaderText1, G.DataType, G.ColumnWidth, G.ColumnHidden, G.IsSubTotal, G.AllowEdit
FROM (SELECT 'Rp_OtherInTransferBill' AS Code, 'SI' AS Kind UNION ALL SELECT 'Rp_SellExitTransferBill', 'SO'
      UNION ALL SELECT 'Rp_OtherInTransferDetailBill', 'DI' UNION ALL SELECT 'Rp_SellExitTransferDetailBill', 'DO'
      UNION ALL SELECT 'Rp_SellOutTransferDetailBill', 'DO' UNION ALL SELECT 'Rp_StockInTransferDetailBill', 'DI'
      UNION ALL SELECT 'Rp_StockExitTransferDetailBill', 'DI' UNION ALL SELECT 'Rp_OtherOutTransferDetailBill', 'DO') C
JOIN (SELECT 'SD' AS Kinds, 'InOutMainID' AS ColumnId, 0 AS ColumnOrder, '内码' AS HeaderText1, 4 AS DataType, 40 AS ColumnWidth, 1 AS ColumnHidden, 0 AS IsSubTotal, 0 AS AllowEdit
      UNION ALL SELECT 'D', 'InOutSubID', 1, '行号', 4, 40, 1, 0, 0
      UNION ALL SELECT 'SD', 'MaterialCode', 2, '货号', 0, 80, 0, 0, 0
      UNION ALL SELECT 'SD', 'MaterialName', 3, '品名', 0, 110, 0, 0, 0
      UNION ALL SELECT 'D', 'ColorName', 4, '色名', 0, 60, 0, 0, 0
      UNION ALL SELECT 'SD', 'UnitName', 5, '单位', 0, 40, 0, 0, 0
      UNION ALL SELECT 'I', 'InQuantity', 6, '数量', 1, 70, 0, 1, 0
      UNION ALL SELECT 'O', 'OutQuantity', 6, '数量', 1, 70, 0, 1, 0
      UNION ALL SELECT 'SD', 'FactPrice', 7, '单价', 1, 70, 0, 0, 1
      UNION ALL SELECT 'I', 'InMoney', 8, '金额', 1, 80, 0, 1, 1
      UNION ALL SELECT 'O', 'OutMoney', 8, '金额', 1, 80, 0, 1, 1
      UNION ALL SELECT 'I', 'InReProfitRate', 9, '返利率', 1, 70, 0, 0, 1
      UNION ALL SELECT 'I', 'InReProfit', 10, '返利', 1, 70, 0, 1, 1
      UNION ALL SELECT 'O', 'OutReProfitRate', 9, '返利率', 1, 70, 0, 0, 1
      UNION ALL SELECT 'O', 'OutReProfit', 10, '返利', 1, 70, 0, 1, 1
      UNION ALL SELECT 'SD', 'UnitWeight', 11, '件重', 1, 50, 1, 0, 0
      UNION ALL SELECT 'SD', 'BoxQuantity', 12, '箱数', 1, 50, 1, 1, 0
      UNION ALL SELECT 'D', 'IsLookOver', 13, '复核', 3, 40, 0, 0, 0
      UNION ALL SELECT 'D', 'RemarkSub', 14, '备注', 0, 100, 0, 0, 1) G
  ON INSTR(G.Kinds, LEFT(C.Kind, 1)) > 0 OR G.Kinds = RIGHT(C.Kind, 1);
-- 销售退货过帐: the line grid under the refund's bank amount control, which the form places at 292,190
UPDATE System_InputList SET ControlTop = 218, ControlHeight = 70 WHERE InputCode = 'Rp_SellExitTransferBill' AND ControlId = 'BillGrid';

-- Their collect views (Rp_OtherInTransferCollectBill, Rp_SellExitTransferCollectBill): by material, by stock item, money
INSERT INTO System_InputList (InputCode, ControlId, ControlOrder, ControlType, Caption, IsReadOnly, ControlLeft, ControlTop, ControlWidth, ControlHeight, ItemSource)
SELECT CONCAT(B.Bill, 'Collect', N.N, 'Bill'), I.ControlId, I.ControlOrder, I.ControlType, I.Caption, 1, I.ControlLeft, I.ControlTop, I.ControlWidth, I.ControlHeight, I.ItemSource
FROM (SELECT 'Rp_OtherInTransfer' AS Bill UNION ALL SELECT 'Rp_SellExitTransfer') B CROSS JOIN (SELECT 1 AS N UNION ALL SELECT 2 UNION ALL SELECT 3) N,
     (SELECT 'InOutCode' AS ControlId, 1 AS ControlOrder, 0 AS ControlType, '单据号' AS Caption, 8 AS ControlLeft, 8 AS ControlTop, 210 AS ControlWidth, 24 AS ControlHeight, '' AS ItemSource
      UNION ALL SELECT 'BillDate', 2, 0, '日期', 228, 8, 210, 24, ''
      UNION ALL SELECT 'BaccName', 3, 0, '往来单位', 448, 8, 210, 24, ''
      UNION ALL SELECT 'CollectGrid', 4, 4, '', 8, 40, 660, 252, ''
      UNION ALL SELECT 'BoxButton', 5, 3, '箱数', 8, 330, 75, 26, '111') I;
INSERT INTO System_GridList (GridCode, ColumnId, ColumnOrder, HeaderText1, DataType, ColumnWidth, ColumnHidden, IsSubTotal, AllowEdit)
SELECT CONCAT(B.Bill, 'Collect', N.N, 'Bill'), CONCAT(IF(G.Dir, B.Dir, ''), G.ColumnId), G.ColumnOrder, G.HeaderText1, G.DataType, G.ColumnWidth, G.ColumnHidden, G.IsSubTotal, 0
FROM (SELECT 'Rp_OtherInTransfer' AS Bill, 'In' AS Dir UNION ALL SELECT 'Rp_SellExitTransfer', 'Out') B
     CROSS JOIN (SELECT 1 AS N UNION ALL SELECT 2 UNION ALL SELECT 3) N
JOIN (SELECT '123' AS Ns, 'MaterialCode' AS ColumnId, 0 AS Dir, 1 AS ColumnOrder, '货号' AS HeaderText1, 0 AS DataType, 80 AS ColumnWidth, 0 AS ColumnHidden, 0 AS IsSubTotal
      UNION ALL SELECT '123', 'MaterialName', 0, 2, '品名', 0, 110, 0, 0
      UNION ALL SELECT '2', 'ColorName', 0, 3, '色名', 0, 60, 0, 0
      UNION ALL SELECT '123', 'Quantity', 1, 4, '数量', 1, 70, 0, 1
      UNION ALL SELECT '3', 'Money', 1, 5, '金额', 1, 80, 0, 1
      UNION ALL SELECT '3', 'ReProfit', 1, 6, '返利', 1, 70, 0, 1
      UNION ALL SELECT '12', 'BoxQuantity', 0, 7, '箱数', 1, 50, 1, 1) G ON INSTR(G.Ns, N.N) > 0;

INSERT INTO System_GridList (GridCode, ColumnId, ColumnOrder, HeaderText1, FieldsName, DataType, ColumnWidth, ColumnHidden, IsSubTotal, AllowEdit, AllowNull) VALUES
('Rp_SellPriceList', 'PriceMainID', 1, '内码', NULL, 4, 60, 1, 0, 0, 1), ('Rp_SellPriceList', 'PriceCode', 2, '单据号', NULL, 0, 110, 0, 0, 0, 1),
('Rp_SellPriceList', 'BillDate', 3, '日期', NULL, 2, 80, 0, 0, 0, 1), ('Rp_SellPriceList', 'EffictDate', 4, '生效日期', NULL, 2, 80, 0, 0, 0, 1),
('Rp_SellPriceList', 'MaterialCode', 5, '货号', NULL, 0, 80, 0, 0, 0, 1), ('Rp_SellPriceList', 'MaterialName', 6, '品名', NULL, 0, 120, 0, 0, 0, 1),
('Rp_SellPriceList', 'FixPrice', 7, '售价', NULL, 1, 70, 0, 0, 0, 1), ('Rp_SellPriceList', 'Checker', 8, '审核人', NULL, 0, 60, 0, 0, 0, 1),
('Rp_SellPriceBill', 'PriceSubID', 1, '行号', NULL, 5, 40, 1, 0, 0, 1), ('Rp_SellPriceBill', 'MaterialCode', 2, '货号', NULL, 0, 80, 0, 0, 0, 0),
('Rp_SellPriceBill', 'MaterialName', 3, '品名', NULL, 0, 120, 0, 0, 0, 1), ('Rp_SellPriceBill', 'Model', 4, '规格', NULL, 0, 80, 0, 0, 0, 1),
('Rp_SellPriceBill', 'UnitName', 5, '单位', NULL, 0, 40, 0, 0, 0, 1), ('Rp_SellPriceBill', 'FixPrice', 6, '售价', NULL, 1, 70, 0, 0, 1, 0),
('Rp_SellPriceBill', 'RemarkSub', 7, '备注', NULL, 0, 120, 0, 0, 1, 1),
('Rp_SellPriceBillDsc', 'MaterialCode', 1, '货号', NULL, 0, 80, 0, 0, 0, 1), ('Rp_SellPriceBillDsc', 'MaterialName', 2, '品名', NULL, 0, 120, 0, 0, 0, 1),
('Rp_SellPriceBillDsc', 'Model', 3, '规格', NULL, 0, 80, 0, 0, 0, 1), ('Rp_SellPriceBillDsc', 'UnitName', 4, '单位', NULL, 0, 40, 0, 0, 0, 1),
('Rp_SellPriceBillDsc', 'FixPrice', 5, '现售价', 'SellPrice', 1, 70, 0, 0, 0, 1),
('Rp_OtherInTransferList', 'InOutMainID', 1, '内码', NULL, 4, 60, 1, 0, 0, 1), ('Rp_OtherInTransferList', 'InOutCode', 2, '单据号', NULL, 0, 110, 0, 0, 0, 1),
('Rp_OtherInTransferList', 'BillDate', 3, '日期', NULL, 2, 80, 0, 0, 0, 1), ('Rp_OtherInTransferList', 'WareHouseName', 4, '仓库', NULL, 0, 80, 0, 0, 0, 1),
('Rp_OtherInTransferList', 'MaterialCode', 5, '货号', NULL, 0, 80, 0, 0, 0, 1), ('Rp_OtherInTransferList', 'MaterialName', 6, '品名', NULL, 0, 120, 0, 0, 0, 1),
('Rp_OtherInTransferList', 'InQuantity', 7, '数量', NULL, 1, 70, 0, 1, 0, 1), ('Rp_OtherInTransferList', 'InMoney', 8, '金额', NULL, 1, 80, 0, 1, 0, 1),
('Rp_OtherInTransferList', 'CWChecker', 9, '过帐人', NULL, 0, 60, 0, 0, 0, 1);

-- Rp reports: title bars, the condition forms (the receivable/payable reports take their conditions by name, the
-- others by the report views' fields), the grids, and the Rp_TempBill views of the bills they drill into
INSERT INTO System_InputList (InputCode, ControlId, ControlOrder, ControlType, Caption, IsReadOnly, ControlLeft, ControlTop, ControlWidth)
SELECT C.Code, 'QueryCondition', 1, 0, '查询条件', 1, 8, 14, 560
FROM (SELECT 'Rp_GPSumInfoList' AS Code UNION ALL SELECT 'Rp_GPCollectInfoList' UNION ALL SELECT 'Rp_GPDetailInfoList'
      UNION ALL SELECT 'Rp_BackrollDetailInfoList' UNION ALL SELECT 'Rp_DayChargeCollectInfoList' UNION ALL SELECT 'Rp_StockReProfitStatInfoList') C;
INSERT INTO System_InputList (InputCode, ControlId, ControlOrder, ControlType, Caption, FieldName, DataType, QueryConnectionType, DefaultValue,
    ControlLeft, ControlTop, ControlWidth, ItemSource)
SELECT C.Code, I.ControlId, I.ControlOrder, I.ControlType, I.Caption, '', 0, 0, I.DefaultValue, I.ControlLeft, I.ControlTop, I.ControlWidth, I.ItemSource
FROM (SELECT 'Rp_GPSumInfoQc' AS Code, 1 AS Rad UNION ALL SELECT 'Rp_GPCollectInfoQc', 1 UNION ALL SELECT 'Rp_GPTypeStatInfoQc', 0
      UNION ALL SELECT 'Rp_DueToFromCheckInfoQc', 0) C
JOIN (SELECT 0 AS Rad, 'KjYearStart' AS ControlId, 1 AS ControlOrder, 0 AS ControlType, '开始年度' AS Caption, '2026' AS DefaultValue,
             20 AS ControlLeft, 16 AS ControlTop, 150 AS ControlWidth, '' AS ItemSource
      UNION ALL SELECT 0, 'PeriodStart', 2, 0, '期间', '1', 180, 16, 140, ''
      UNION ALL SELECT 0, 'KjYearEnd', 3, 0, '结束年度', '2026', 20, 44, 150, ''
      UNION ALL SELECT 0, 'PeriodEnd', 4, 0, '期间', '12', 180, 44, 140, ''
      UNION ALL SELECT 0, 'BaccCode', 5, 0, '往来单位', '', 20, 72, 300, ''
      UNION ALL SELECT 0, 'GPSortCode', 6, 0, '往来分类', '', 20, 100, 300, ''
      UNION ALL SELECT 1, 'RadCheck', 7, 2, '汇总方式', '0', 20, 128, 300, '0:往来单位;1:往来分类;2:单位和分类'
      UNION ALL SELECT 0, 'IncludeNoCheckBill', 8, 1, '含未审核', '0', 20, 158, 100, '') I ON I.Rad <= C.Rad;
INSERT INTO System_InputList (InputCode, ControlId, ControlOrder, ControlType, Caption, FieldName, DataType, QueryConnectionType, DefaultValue,
    ControlLeft, ControlTop, ControlWidth) VALUES
('Rp_DueToFromCheckInfoQc', 'MDefineItem1', 9, 0, '对帐密码', '', 0, 0, '', 20, 186, 300),
('Rp_BackrollDetailInfoQc', 'BeginBillDate', 1, 0, '开始日期', 'BillDate', 2, 1, '@MonthBegin', 20, 16, 300),
('Rp_BackrollDetailInfoQc', 'EndBillDate', 2, 0, '结束日期', 'BillDate', 2, 2, '@Today', 20, 44, 300),
('Rp_BackrollDetailInfoQc', 'BankCode', 3, 0, '银行', 'BankCode', 0, 0, '', 20, 72, 300),
('Rp_DayChargeCollectInfoQc', 'BeginBillDate', 1, 0, '开始日期', 'BillDate', 2, 1, '@MonthBegin', 20, 16, 300),
('Rp_DayChargeCollectInfoQc', 'EndBillDate', 2, 0, '结束日期', 'BillDate', 2, 2, '@Today', 20, 44, 300),
('Rp_DayChargeCollectInfoQc', 'ChargeSortCode', 3, 0, '费用类别', 'ChargeSortCode', 0, 0, '', 20, 72, 300),
('Rp_DayChargeCollectInfoQc', 'PersonCode', 4, 0, '经手人', 'PersonCode', 0, 0, '', 20, 100, 300),
('Rp_DayChargeCollectInfoQc', 'StatType', 5, 1, '按经手人', '', 0, 0, '0', 20, 130, 100),
('Rp_StockReProfitStatInfoQc', 'BeginBillDate', 1, 0, '开始日期', 'BillDate', 2, 1, '@MonthBegin', 20, 8, 300),
('Rp_StockReProfitStatInfoQc', 'EndBillDate', 2, 0, '结束日期', 'BillDate', 2, 2, '@Today', 20, 34, 300),
('Rp_StockReProfitStatInfoQc', 'BaccCode', 3, 0, '供应商', 'BaccCode', 0, 0, '', 20, 60, 300),
('Rp_StockReProfitStatInfoQc', 'MaterialCode', 4, 0, '货号', 'MaterialCode', 0, 0, '', 20, 86, 300),
('Rp_StockReProfitStatInfoQc', 'IsBacc', 5, 1, '供应商', '', 0, 0, '1', 20, 116, 100),
('Rp_StockReProfitStatInfoQc', 'IsCounterman', 6, 1, '业务员', '', 0, 0, '0', 120, 116, 100),
('Rp_StockReProfitStatInfoQc', 'IsMaterialSort', 7, 1, '物料分类', '', 0, 0, '0', 220, 116, 100),
('Rp_StockReProfitStatInfoQc', 'IsMaterial', 8, 1, '物料', '', 0, 0, '0', 20, 142, 100),
('Rp_StockReProfitStatInfoQc', 'IsColor', 9, 1, '颜色', '', 0, 0, '0', 120, 142, 100),
('Rp_StockReProfitStatInfoQc', 'IsModel', 10, 1, '规格', '', 0, 0, '0', 220, 142, 100);

INSERT INTO System_GridList (GridCode, ColumnId, ColumnOrder, HeaderText1, DataType, ColumnWidth, ColumnHidden, IsSubTotal, AllowEdit)
SELECT C.Code, G.ColumnId, G.ColumnOrder, G.HeaderText1, G.DataType, G.ColumnWidth, G.ColumnHidden, G.IsSubTotal, 0
FROM (SELECT 'Rp_GPSumInfoList' AS Code, 'S' AS Kind UNION ALL SELECT 'Rp_GPCollectInfoList', 'S' UNION ALL SELECT 'Rp_GPDetailInfoList', 'D') C
JOIN (SELECT 'SD' AS Kinds, 'KjYear' AS ColumnId, 1 AS ColumnOrder, '年度' AS HeaderText1, 4 AS DataType, 50 AS ColumnWidth, 0 AS ColumnHidden, 0 AS IsSubTotal
      UNION ALL SELECT 'SD', 'Period', 2, '期间', 4, 40, 0, 0
      UNION ALL SELECT 'D', 'BillCode', 3, '单据类型', 0, 60, 1, 0
      UNION ALL SELECT 'D', 'BillID', 4, '单据内码', 4, 60, 1, 0
      UNION ALL SELECT 'D', 'BillNo', 5, '单据号', 0, 110, 0, 0
      UNION ALL SELECT 'D', 'BillDate', 6, '日期', 2, 80, 0, 0
      UNION ALL SELECT 'SD', 'BaccCode', 7, '往来单位编码', 0, 90, 0, 0
      UNION ALL SELECT 'SD', 'BaccName', 8, '往来单位', 0, 140, 0, 0
      UNION ALL SELECT 'SD', 'GPSortCode', 9, '往来分类编码', 0, 80, 1, 0
      UNION ALL SELECT 'SD', 'GPSortName', 10, '往来分类', 0, 90, 0, 0
      UNION ALL SELECT 'SD', 'StartMoney', 11, '期初余额', 1, 90, 0, 1
      UNION ALL SELECT 'SD', 'APNeedMoney', 12, '应付', 1, 90, 0, 1
      UNION ALL SELECT 'SD', 'APCloseMoney', 13, '付款', 1, 90, 0, 1
      UNION ALL SELECT 'SD', 'APEraseMoney', 14, '应付销帐', 1, 90, 0, 1
      UNION ALL SELECT 'SD', 'ARNeedMoney', 15, '应收', 1, 90, 0, 1
      UNION ALL SELECT 'SD', 'ARCloseMoney', 16, '收款', 1, 90, 0, 1
      UNION ALL SELECT 'SD', 'AREraseMoney', 17, '应收销帐', 1, 90, 0, 1
      UNION ALL SELECT 'SD', 'EndMoney', 18, '期末余额', 1, 90, 0, 1) G ON INSTR(G.Kinds, C.Kind) > 0;
INSERT INTO System_GridList (GridCode, ColumnId, ColumnOrder, HeaderText1, DataType, ColumnWidth, ColumnHidden, IsSubTotal, AllowEdit) VALUES
('Rp_BackrollDetailInfoList', 'BillCode', 1, '单据类型', 0, 60, 1, 0, 0), ('Rp_BackrollDetailInfoList', 'BillID', 2, '单据内码', 4, 60, 1, 0, 0),
('Rp_BackrollDetailInfoList', 'BankCode', 3, '银行', 0, 60, 0, 0, 0), ('Rp_BackrollDetailInfoList', 'BankName', 4, '银行名称', 0, 100, 0, 0, 0),
('Rp_BackrollDetailInfoList', 'BillDate', 5, '日期', 2, 80, 0, 0, 0), ('Rp_BackrollDetailInfoList', 'BackrollCode', 6, '单据号', 0, 110, 0, 0, 0),
('Rp_BackrollDetailInfoList', 'InFundMoney', 7, '收入', 1, 90, 0, 1, 0), ('Rp_BackrollDetailInfoList', 'OutFundMoney', 8, '支出', 1, 90, 0, 1, 0),
('Rp_BackrollDetailInfoList', 'Remark', 9, '摘要', 0, 140, 0, 0, 0),
('Rp_DayChargeCollectInfoList', 'ChargeSortCode', 1, '费用类别', 0, 80, 0, 0, 0), ('Rp_DayChargeCollectInfoList', 'ChargeSortName', 2, '类别名称', 0, 120, 0, 0, 0),
('Rp_DayChargeCollectInfoList', 'PersonCode', 3, '经手人', 0, 80, 0, 0, 0), ('Rp_DayChargeCollectInfoList', 'PersonName', 4, '经手人名', 0, 100, 0, 0, 0),
('Rp_DayChargeCollectInfoList', 'ChargeMoney', 5, '费用', 1, 90, 0, 1, 0),
('Rp_StockReProfitStatInfoList', 'BaccCode', 1, '供应商', 0, 80, 0, 0, 0), ('Rp_StockReProfitStatInfoList', 'BaccName', 2, '供应商名称', 0, 120, 0, 0, 0),
('Rp_StockReProfitStatInfoList', 'CountermanCode', 3, '业务员', 0, 70, 0, 0, 0), ('Rp_StockReProfitStatInfoList', 'CountermanName', 4, '业务员名', 0, 80, 0, 0, 0),
('Rp_StockReProfitStatInfoList', 'MaterialSortCode', 5, '物料分类', 0, 70, 0, 0, 0), ('Rp_StockReProfitStatInfoList', 'MaterialSortName', 6, '分类名称', 0, 90, 0, 0, 0),
('Rp_StockReProfitStatInfoList', 'MaterialCode', 7, '货号', 0, 80, 0, 0, 0), ('Rp_StockReProfitStatInfoList', 'MaterialName', 8, '品名', 0, 110, 0, 0, 0),
('Rp_StockReProfitStatInfoList', 'ModelName', 9, '规格', 0, 70, 0, 0, 0), ('Rp_StockReProfitStatInfoList', 'ColorName', 10, '颜色', 0, 60, 0, 0, 0),
('Rp_StockReProfitStatInfoList', 'UnitName', 11, '单位', 0, 40, 0, 0, 0), ('Rp_StockReProfitStatInfoList', 'InQuantity', 12, '数量', 1, 80, 0, 1, 0),
('Rp_StockReProfitStatInfoList', 'InMoney', 13, '金额', 1, 90, 0, 1, 0), ('Rp_StockReProfitStatInfoList', 'InReProfit', 14, '返利', 1, 90, 0, 1, 0);

-- The bills the reports open in Rp_TempBill: one header (the money field after the bill) and no lines
INSERT INTO System_InputList (InputCode, ControlId, ControlOrder, ControlType, Caption, IsReadOnly, IsVisible, ControlLeft, ControlTop, ControlWidth)
SELECT C.Code, IF(I.ControlId = 'Code', C.CodeField, IF(I.ControlId = 'ID', C.IDField, IF(I.ControlId = 'Money', C.MoneyField, I.ControlId))),
       I.ControlOrder, 0, IF(I.ControlId = 'Money', C.MoneyCaption, I.Caption), 1, I.IsVisible, I.ControlLeft, I.ControlTop, 210
FROM (SELECT 'Rp_DueToBill' AS Code, 'NeedBillCode' AS CodeField, 'NeedBillID' AS IDField, 'ARMoney' AS MoneyField, '应付金额' AS MoneyCaption
      UNION ALL SELECT 'Rp_EraseBill', 'NeedBillCode', 'NeedBillID', 'EraseMoney', '销帐金额'
      UNION ALL SELECT 'Rp_PaymentBill', 'CloseBillCode', 'CloseBillID', 'CloseMoney', '付款金额'
      UNION ALL SELECT 'Rp_GatheringBill', 'CloseBillCode', 'CloseBillID', 'CloseMoney', '收款金额'
      UNION ALL SELECT 'Rp_DayChargeBill', 'DayChargeBillCode', 'DayChargeBillID', 'ChargeMoney', '费用'
      UNION ALL SELECT 'Rp_BackTradeBill', 'BackTradeCode', 'BackTradeID', 'TradeMoney', '转帐金额') C,
     (SELECT 'Code' AS ControlId, 1 AS ControlOrder, '单据号' AS Caption, 1 AS IsVisible, 8 AS ControlLeft, 8 AS ControlTop
      UNION ALL SELECT 'BillDate', 2, '日期', 1, 228, 8 UNION ALL SELECT 'BaccName', 3, '往来单位', 1, 448, 8
      UNION ALL SELECT 'Money', 4, '', 1, 8, 36 UNION ALL SELECT 'Remark', 5, '备注', 1, 228, 36
      UNION ALL SELECT 'Checker', 6, '审核人', 1, 448, 36 UNION ALL SELECT 'ID', 7, '内码', 0, 0, 0) I;

-- Kf: stock bills and period close. The bills: header (B begin, M transfer, I stocktaking), hidden fields the server
-- stores, the line grid and its buttons
INSERT INTO System_InputList (InputCode, ControlId, ControlOrder, ControlType, Caption, DefaultValue, IsNotNull, IsReadOnly, IsVisible, IsCopy,
    ControlLeft, ControlTop, ControlWidth, ControlHeight, ItemSource)
SELECT B.Code, REPLACE(C.ControlId, '#', B.Bill), C.ControlOrder, C.ControlType, C.Caption, C.DefaultValue, C.IsNotNull, C.IsReadOnly, C.IsVisible, C.IsCopy,
       -- the transfer's header has four columns, narrower, to stay inside the form
       IF(B.Kind = 'M' AND C.ControlType = 0 AND C.IsVisible = 1, 8 + (C.ControlLeft - 8) DIV 220 * 168, C.ControlLeft), C.ControlTop,
       IF(B.Kind = 'M' AND C.ControlType = 0 AND C.IsVisible = 1, 160, C.ControlWidth), C.ControlHeight, C.ItemSource
FROM (SELECT 'Kf_BeginBill' AS Code, 'B' AS Kind, 'InOut' AS Bill UNION ALL SELECT 'Kf_MoveBill', 'M', 'Move'
      UNION ALL SELECT 'Kf_InventoryBill', 'I', 'Inventory') B
JOIN (SELECT 'BMI' AS Kinds, '#Code' AS ControlId, 1 AS ControlOrder, 0 AS ControlType, '单据号' AS Caption, '' AS DefaultValue, 0 AS IsNotNull,
             1 AS IsReadOnly, 1 AS IsVisible, 0 AS IsCopy, 8 AS ControlLeft, 8 AS ControlTop, 210 AS ControlWidth, 24 AS ControlHeight, '' AS ItemSource
      UNION ALL SELECT 'BMI', 'BillDate', 2, 0, '日期', '@Today', 1, 0, 1, 1, 228, 8, 210, 24, ''
      UNION ALL SELECT 'BI', 'WareHouseCode', 3, 0, '仓库', '', 1, 0, 1, 1, 448, 8, 210, 24, ''
      UNION ALL SELECT 'M', 'WareHouseOutCode', 3, 0, '调出仓库', '', 1, 0, 1, 1, 448, 8, 210, 24, ''
      UNION ALL SELECT 'M', 'PersonOutCode', 4, 0, '调出人', '', 0, 0, 1, 1, 668, 8, 210, 24, ''
      UNION ALL SELECT 'M', 'WareHouseInCode', 5, 0, '调入仓库', '', 1, 0, 1, 1, 448, 36, 210, 24, ''
      UNION ALL SELECT 'M', 'PersonInCode', 6, 0, '调入人', '', 0, 0, 1, 1, 668, 36, 210, 24, ''
      UNION ALL SELECT 'BMI', 'PersonCode', 7, 0, '经手人', '', 0, 0, 1, 1, 8, 36, 210, 24, ''
      UNION ALL SELECT 'BMI', 'Remark', 8, 0, '备注', '', 0, 0, 1, 1, 228, 36, 210, 24, ''
      UNION ALL SELECT 'BMI', 'Checker', 9, 0, '审核人', '', 0, 1, 1, 0, 8, 64, 210, 24, ''
      UNION ALL SELECT 'BMI', 'CheckerName', 10, 0, '审核人名', '', 0, 1, 1, 0, 228, 64, 210, 24, ''
      UNION ALL SELECT 'BMI', 'CheckDate', 11, 0, '审核日期', '', 0, 1, 1, 0, 448, 64, 210, 24, ''
      UNION ALL SELECT 'BMI', '#MainID', 12, 0, '内码', '', 0, 1, 0, 0, 0, 0, 10, 24, ''
      UNION ALL SELECT 'BMI', 'KjYear', 13, 0, '年度', '', 0, 1, 0, 1, 0, 0, 10, 24, ''
      UNION ALL SELECT 'BMI', 'Period', 14, 0, '期间', '', 0, 1, 0, 1, 0, 0, 10, 24, ''
      UNION ALL SELECT 'BMI', 'Maker', 15, 0, '制单人', '@UserCode', 0, 1, 0, 0, 0, 0, 10, 24, ''
      UNION ALL SELECT 'BMI', 'MakeDate', 16, 0, '制单日期', '@Now', 0, 1, 0, 0, 0, 0, 10, 24, ''
      UNION ALL SELECT 'BMI', 'BillGrid', 30, 4, '', '', 0, 0, 1, 1, 8, 96, 660, 196, ''
      UNION ALL SELECT 'MI', 'FindMatButton', 31, 3, '选货', '', 0, 0, 1, 1, 8, 330, 75, 26, '110'
      UNION ALL SELECT 'BM', 'Collect1Button', 32, 3, '物料汇总', '', 0, 0, 1, 1, 90, 330, 75, 26, '001'
      UNION ALL SELECT 'BM', 'Collect2Button', 33, 3, '存货汇总', '', 0, 0, 1, 1, 172, 330, 75, 26, '001'
      UNION ALL SELECT 'B', 'Collect3Button', 34, 3, '金额汇总', '', 0, 0, 1, 1, 254, 330, 75, 26, '001'
      UNION ALL SELECT 'BM', 'BoxButton', 35, 3, '箱数', '', 0, 0, 1, 1, 336, 330, 75, 26, '111'
      UNION ALL SELECT 'BMI', 'IsCopyRow', 36, 1, '复制行', '0', 0, 0, 1, 1, 420, 331, 80, 24, '') C ON INSTR(C.Kinds, B.Kind) > 0;
INSERT INTO System_InputList (InputCode, ControlId, ControlOrder, ControlType, Caption, IsVisible, IsCopy, ControlLeft, ControlTop, ControlWidth)
SELECT B.Code, CONCAT('MDefineItem', seq), 16 + seq, 0, CONCAT('自定义', seq), 0, 1, 0, 0, 10
FROM (SELECT 'Kf_BeginBill' AS Code UNION ALL SELECT 'Kf_MoveBill' UNION ALL SELECT 'Kf_InventoryBill') B, seq_1_to_10;

INSERT INTO System_GridList (GridCode, ColumnId, ColumnOrder, HeaderText1, DataType, ColumnWidth, ColumnHidden, IsSubTotal, AllowEdit, AllowNull)
SELECT B.Code, REPLACE(G.ColumnId, '#', B.Bill), G.ColumnOrder, G.HeaderText1, G.DataType, G.ColumnWidth, G.ColumnHidden, G.IsSubTotal, G.AllowEdit, G.AllowNull
FROM (SELECT 'Kf_BeginBill' AS Code, 'B' AS Kind, 'InOut' AS Bill UNION ALL SELECT 'Kf_MoveBill', 'M', 'Move'
      UNION ALL SELECT 'Kf_InventoryBill', 'I', 'Inventory' UNION ALL SELECT 'Kf_MoveBillDsc', 'X', '' UNION ALL SELECT 'Kf_InventoryBillDsc', 'Y', '') B
JOIN (SELECT 'BMI' AS Kinds, '#SubID' AS ColumnId, 1 AS ColumnOrder, '行号' AS HeaderText1, 5 AS DataType, 40 AS ColumnWidth, 1 AS ColumnHidden,
             0 AS IsSubTotal, 0 AS AllowEdit, 1 AS AllowNull
      UNION ALL SELECT 'B', 'MatInCode', 2, '存货编码', 0, 80, 0, 0, 1, 0
      UNION ALL SELECT 'MIXY', 'MatInCode', 2, '存货编码', 0, 80, 1, 0, 0, 0
      UNION ALL SELECT 'B', 'MaterialCode', 3, '货号', 0, 80, 0, 0, 1, 1
      UNION ALL SELECT 'MIXY', 'MaterialCode', 3, '货号', 0, 80, 0, 0, 0, 1
      UNION ALL SELECT 'BMIXY', 'MaterialName', 4, '品名', 0, 110, 0, 0, 0, 1
      UNION ALL SELECT 'BMIXY', 'ColorCode', 5, '色号', 0, 50, 0, 0, 0, 1
      UNION ALL SELECT 'BMIXY', 'ColorName', 6, '色名', 0, 60, 0, 0, 0, 1
      UNION ALL SELECT 'BMIXY', 'IsColor', 7, '色号管理', 3, 40, 1, 0, 0, 1
      UNION ALL SELECT 'BMIXY', 'UnitName', 8, '单位', 0, 40, 0, 0, 0, 1
      UNION ALL SELECT 'MX', 'NowQuantity', 9, '现存量', 1, 70, 0, 0, 0, 1
      UNION ALL SELECT 'IY', 'AccQuantity', 9, '账面数量', 1, 70, 0, 1, 0, 1
      UNION ALL SELECT 'I', 'InveQuantity', 10, '盘点数量', 1, 70, 0, 1, 1, 0
      UNION ALL SELECT 'I', 'DiffQuantity', 11, '差异数量', 1, 70, 0, 1, 0, 1
      UNION ALL SELECT 'I', 'Cause', 12, '原因', 0, 100, 0, 0, 1, 1
      UNION ALL SELECT 'B', 'InQuantity', 10, '数量', 1, 70, 0, 1, 1, 0
      UNION ALL SELECT 'B', 'FactPrice', 11, '单价', 1, 70, 0, 0, 1, 1
      UNION ALL SELECT 'B', 'InMoney', 12, '金额', 1, 80, 0, 1, 1, 1
      UNION ALL SELECT 'B', 'InReProfitRate', 13, '返利率', 1, 60, 0, 0, 1, 1
      UNION ALL SELECT 'B', 'InReProfit', 14, '返利', 1, 70, 0, 1, 1, 1
      UNION ALL SELECT 'M', 'Quantity', 10, '数量', 1, 70, 0, 1, 1, 0
      UNION ALL SELECT 'MX', 'Price', 11, '单价', 1, 70, 0, 0, 1, 1
      UNION ALL SELECT 'M', 'FMoney', 12, '金额', 1, 80, 0, 1, 1, 1
      UNION ALL SELECT 'BMX', 'UnitWeight', 15, '件重', 1, 50, 1, 0, 1, 1
      UNION ALL SELECT 'BM', 'BoxQuantity', 16, '箱数', 4, 50, 1, 1, 1, 1
      UNION ALL SELECT 'BMI', 'RemarkSub', 17, '备注', 0, 100, 0, 0, 1, 1) G ON INSTR(G.Kinds, B.Kind) > 0;
INSERT INTO System_GridList (GridCode, ColumnId, ColumnOrder, HeaderText1, ColumnHidden, AllowEdit)
SELECT B.Code, CONCAT('SDefineItem', seq), 20 + seq, CONCAT('自定义', seq), 1, 0
FROM (SELECT 'Kf_BeginBill' AS Code UNION ALL SELECT 'Kf_MoveBill' UNION ALL SELECT 'Kf_InventoryBill') B, seq_1_to_10;

-- The pick views of transfers and stocktaking: the warehouse (set by the bill), a material filter, the stock grid
INSERT INTO System_InputList (InputCode, ControlId, ControlOrder, ControlType, Caption, FieldName, QueryConnectionType, DefaultValue, IsReadOnly,
    ControlLeft, ControlTop, ControlWidth, ControlHeight, ParentId)
SELECT D.Code, C.ControlId, C.ControlOrder, C.ControlType, C.Caption, C.FieldName, C.QueryConnectionType, C.DefaultValue, C.IsReadOnly,
       C.ControlLeft, C.ControlTop, C.ControlWidth, C.ControlHeight, C.ParentId
FROM (SELECT 'Kf_MoveBillDsc' AS Code UNION ALL SELECT 'Kf_InventoryBillDsc') D,
     (SELECT 'QueryConditionGroupBox' AS ControlId, 1 AS ControlOrder, 10 AS ControlType, '查询条件' AS Caption, '' AS FieldName,
             0 AS QueryConnectionType, '' AS DefaultValue, 0 AS IsReadOnly, 8 AS ControlLeft, 4 AS ControlTop, 578 AS ControlWidth,
             62 AS ControlHeight, '' AS ParentId
      UNION ALL SELECT 'WareHouseCode', 2, 0, '仓库', 'WareHouseCode', 0, '', 1, 10, 24, 180, 24, 'QueryConditionGroupBox'
      UNION ALL SELECT 'MaterialCode', 3, 0, '货号', 'MaterialCode', 3, '', 0, 200, 24, 180, 24, 'QueryConditionGroupBox'
      UNION ALL SELECT 'MaterialName', 4, 0, '品名', 'MaterialName', 3, '', 0, 390, 24, 180, 24, 'QueryConditionGroupBox'
      UNION ALL SELECT 'DscGrid', 5, 4, '', '', 0, 'Select', 0, 8, 72, 578, 186, '') C;

-- The collect views of opening stock (1 by material, 2 by stock item, 3 money) and transfers (1, 2)
INSERT INTO System_InputList (InputCode, ControlId, ControlOrder, ControlType, Caption, IsReadOnly, ControlLeft, ControlTop, ControlWidth, ControlHeight, ItemSource)
SELECT B.Code, C.ControlId, C.ControlOrder, C.ControlType, C.Caption, 1, C.ControlLeft, C.ControlTop, C.ControlWidth, C.ControlHeight, C.ItemSource
FROM (SELECT 'Kf_BeginCollect1Bill' AS Code, 'B' AS Kind UNION ALL SELECT 'Kf_BeginCollect2Bill', 'B' UNION ALL SELECT 'Kf_BeginCollect3Bill', 'B'
      UNION ALL SELECT 'Kf_MoveCollect1Bill', 'M' UNION ALL SELECT 'Kf_MoveCollect2Bill', 'M') B
JOIN (SELECT 'B' AS Kinds, 'InOutCode' AS ControlId, 1 AS ControlOrder, 0 AS ControlType, '单据号' AS Caption, 8 AS ControlLeft, 8 AS ControlTop,
             210 AS ControlWidth, 24 AS ControlHeight, '' AS ItemSource
      UNION ALL SELECT 'M', 'MoveCode', 1, 0, '单据号', 8, 8, 210, 24, ''
      UNION ALL SELECT 'BM', 'BillDate', 2, 0, '日期', 228, 8, 210, 24, ''
      UNION ALL SELECT 'B', 'WareHouseName', 3, 0, '仓库', 448, 8, 210, 24, ''
      UNION ALL SELECT 'M', 'WareHouseOutName', 3, 0, '调出仓库', 448, 8, 210, 24, ''
      UNION ALL SELECT 'M', 'WareHouseInName', 4, 0, '调入仓库', 448, 36, 210, 24, ''
      UNION ALL SELECT 'BM', 'CollectGrid', 5, 4, '', 8, 68, 660, 224, ''
      UNION ALL SELECT 'BM', 'BoxButton', 6, 3, '箱数', 8, 330, 75, 26, '111') C ON INSTR(C.Kinds, B.Kind) > 0;
INSERT INTO System_GridList (GridCode, ColumnId, ColumnOrder, HeaderText1, DataType, ColumnWidth, ColumnHidden, IsSubTotal, AllowEdit)
SELECT C.Code, G.ColumnId, G.ColumnOrder, G.HeaderText1, G.DataType, G.ColumnWidth, G.ColumnHidden, G.IsSubTotal, 0
FROM (SELECT 'Kf_BeginCollect1Bill' AS Code, 'B1' AS Cols UNION ALL SELECT 'Kf_BeginCollect2Bill', 'B2' UNION ALL SELECT 'Kf_BeginCollect3Bill', 'B3'
      UNION ALL SELECT 'Kf_MoveCollect1Bill', 'M1' UNION ALL SELECT 'Kf_MoveCollect2Bill', 'M2') C
JOIN (SELECT 'B1B2B3M1M2' AS Cols, 'MaterialCode' AS ColumnId, 1 AS ColumnOrder, '货号' AS HeaderText1, 0 AS DataType, 80 AS ColumnWidth,
             0 AS ColumnHidden, 0 AS IsSubTotal
      UNION ALL SELECT 'B1B2B3M1M2', 'MaterialName', 2, '品名', 0, 110, 0, 0
      UNION ALL SELECT 'B2M2', 'ColorName', 3, '色名', 0, 60, 0, 0
      UNION ALL SELECT 'B1B2B3M1M2', 'UnitName', 4, '单位', 0, 40, 0, 0
      UNION ALL SELECT 'B1B2B3', 'InQuantity', 5, '数量', 1, 70, 0, 1
      UNION ALL SELECT 'M1M2', 'Quantity', 5, '数量', 1, 70, 0, 1
      UNION ALL SELECT 'B3', 'FactPrice', 6, '单价', 1, 70, 0, 0
      UNION ALL SELECT 'B3', 'InMoney', 7, '金额', 1, 80, 0, 1
      UNION ALL SELECT 'B3', 'InReProfit', 8, '返利', 1, 70, 0, 1
      UNION ALL SELECT 'M1M2', 'FMoney', 7, '金额', 1, 80, 0, 1
      UNION ALL SELECT 'B1B2M1M2', 'BoxQuantity', 9, '箱数', 1, 50, 1, 1) G ON INSTR(G.Cols, C.Cols) > 0;

-- Stocktaking list and its condition, and the conditions of the receiving and issue lists
INSERT INTO System_GridList (GridCode, ColumnId, ColumnOrder, HeaderText1, DataType, ColumnWidth, ColumnHidden, IsSubTotal) VALUES
('Kf_InventoryList', 'InventoryMainID', 1, '内码', 4, 60, 1, 0), ('Kf_InventoryList', 'InventoryCode', 2, '单据号', 0, 110, 0, 0),
('Kf_InventoryList', 'BillDate', 3, '日期', 2, 80, 0, 0), ('Kf_InventoryList', 'WareHouseName', 4, '仓库', 0, 80, 0, 0),
('Kf_InventoryList', 'MaterialCode', 5, '货号', 0, 80, 0, 0), ('Kf_InventoryList', 'MaterialName', 6, '品名', 0, 120, 0, 0),
('Kf_InventoryList', 'ColorName', 7, '色名', 0, 60, 0, 0), ('Kf_InventoryList', 'AccQuantity', 8, '账面数量', 1, 70, 0, 1),
('Kf_InventoryList', 'InveQuantity', 9, '盘点数量', 1, 70, 0, 1), ('Kf_InventoryList', 'DiffQuantity', 10, '差异数量', 1, 70, 0, 1),
('Kf_InventoryList', 'Checker', 11, '审核人', 0, 60, 0, 0);
INSERT INTO System_InputList (InputCode, ControlId, ControlOrder, ControlType, Caption, FieldName, DataType, QueryConnectionType, DefaultValue, ControlLeft, ControlTop, ControlWidth)
SELECT Q.Code, REPLACE(C.ControlId, '#', Q.Bill), C.ControlOrder, 0, C.Caption, REPLACE(C.FieldName, '#', Q.Bill), C.DataType, C.QueryConnectionType, C.DefaultValue, 20, C.ControlTop, 300
FROM (SELECT 'Kf_InventoryQc' AS Code, 'Inventory' AS Bill UNION ALL SELECT 'Kf_StockInQc', 'InOut' UNION ALL SELECT 'Kf_StockExitQc', 'InOut') Q,
     (SELECT 'BeginBillDate' AS ControlId, 1 AS ControlOrder, '开始日期' AS Caption, 'BillDate' AS FieldName, 2 AS DataType, 1 AS QueryConnectionType,
             '@MonthBegin' AS DefaultValue, 16 AS ControlTop
      UNION ALL SELECT 'EndBillDate', 2, '结束日期', 'BillDate', 2, 2, '@Today', 44
      UNION ALL SELECT '#Code', 3, '单据号', '#Code', 0, 3, '', 72
      UNION ALL SELECT 'WareHouseCode', 4, '仓库', 'WareHouseCode', 0, 0, '', 100
      UNION ALL SELECT 'MaterialCode', 5, '货号', 'MaterialCode', 0, 0, '', 128) C;

-- Opening-balance and month-end close: the warehouses still open and those closed, on two tab pages; the period
INSERT INTO System_InputList (InputCode, ControlId, ControlOrder, ControlType, Caption, DefaultValue, IsReadOnly, ControlLeft, ControlTop, ControlWidth, ControlHeight, ItemSource, ParentId)
SELECT K.Code, C.ControlId, C.ControlOrder, C.ControlType, C.Caption, C.DefaultValue, C.IsReadOnly, C.ControlLeft, C.ControlTop + IF(C.ParentId = '', K.Top, 0),
       C.ControlWidth, C.ControlHeight, C.ItemSource, C.ParentId
FROM (SELECT 'Kf_StartCheck' AS Code, 0 AS Top, 0 AS EndCheck UNION ALL SELECT 'Kf_EndCheck', 24, 1) K
JOIN (SELECT 0 AS EndCheck, 'Dispose_Tab' AS ControlId, 1 AS ControlOrder, 6 AS ControlType, '' AS Caption, '' AS DefaultValue, 0 AS IsReadOnly,
             8 AS ControlLeft, 8 AS ControlTop, 330 AS ControlWidth, 152 AS ControlHeight, '' AS ItemSource, '' AS ParentId
      UNION ALL SELECT 0, 'Dispose_TabPage1', 2, 7, '未结帐仓库', '', 0, 0, 0, 320, 120, '', 'Dispose_Tab'
      UNION ALL SELECT 0, 'Dispose_TabPage2', 3, 7, '已结帐仓库', '', 0, 0, 0, 320, 120, '', 'Dispose_Tab'
      UNION ALL SELECT 0, 'DisposeWareHouseNo', 4, 4, '', 'Select', 0, 0, 0, 320, 120, 'Kf_CheckWareHouse', 'Dispose_TabPage1'
      UNION ALL SELECT 0, 'DisposeWareHouseYes', 5, 4, '', 'Select', 0, 0, 0, 320, 120, 'Kf_CheckWareHouse', 'Dispose_TabPage2'
      UNION ALL SELECT 1, 'lab', 6, 8, '会计期间', '', 0, 8, -20, 70, 20, '', ''
      UNION ALL SELECT 1, 'KjYearPeriod', 7, 0, '', '', 1, 80, -22, 120, 24, '', '') C ON C.EndCheck <= K.EndCheck;
INSERT INTO System_GridList (GridCode, ColumnId, ColumnOrder, HeaderText1, ColumnWidth, AllowEdit) VALUES
('Kf_CheckWareHouse', 'WareHouseCode', 1, '仓库编码', 80, 0), ('Kf_CheckWareHouse', 'WareHouseName', 2, '仓库名称', 150, 0);

-- Kf: stock reports. Lists (A historical stock, C receipts and issues, F with money and rebates, D detail ledger, O day
-- reports, S sales issues, P stock card): the condition in the title bar, and the grid where the report has no layout yet
INSERT INTO System_InputList (InputCode, ControlId, ControlOrder, ControlType, Caption, IsReadOnly, ControlLeft, ControlTop, ControlWidth)
SELECT L.Code, C.ControlId, C.ControlOrder, 0, C.Caption, 1, C.ControlLeft, C.ControlTop, C.ControlWidth
FROM (SELECT 'Kf_AgoQuanQueryList' AS Code, 'A' AS Kind UNION ALL SELECT 'Kf_InOutCollectInfoList', 'C'
      UNION ALL SELECT 'Kf_InOutCollectFundInfoList', 'F' UNION ALL SELECT 'Kf_InOutDetailFundInfoList', 'D'
      UNION ALL SELECT 'Kf_OperationDayInfoList', 'O' UNION ALL SELECT 'Kf_OperationDayFundInfoList', 'O'
      UNION ALL SELECT 'Kf_StockOutInfoList', 'S' UNION ALL SELECT 'Kf_StockPageInfoList', 'P') L
JOIN (SELECT 'ACFDOSP' AS Kinds, 'QueryCondition' AS ControlId, 1 AS ControlOrder, '查询条件' AS Caption, 8 AS ControlLeft, 4 AS ControlTop,
             560 AS ControlWidth
      UNION ALL SELECT 'CFDOSP', 'WareHouseName', 2, '仓库', 8, 28, 280
      UNION ALL SELECT 'P', 'MaterialCode', 3, '货号', 296, 28, 140 UNION ALL SELECT 'P', 'MaterialName', 4, '品名', 444, 28, 160
      UNION ALL SELECT 'P', 'ColorName', 5, '色名', 612, 28, 120 UNION ALL SELECT 'P', 'Model', 6, '规格', 740, 28, 120
      UNION ALL SELECT 'P', 'UnitName', 7, '单位', 868, 28, 100 UNION ALL SELECT 'P', 'TotalPage', 8, '', 576, 4, 200) C
  ON INSTR(C.Kinds, L.Kind) > 0;

INSERT INTO System_GridList (GridCode, ColumnId, ColumnOrder, HeaderText1, HeaderText2, DataType, ColumnWidth, ColumnHidden, IsSubTotal, AllowEdit)
SELECT L.Code, C.ColumnId, C.ColumnOrder, C.Header1, IFNULL(C.Header2, C.Header1), C.DataType, C.ColumnWidth, C.ColumnHidden,
       C.DataType = 1 AND C.ColumnId NOT LIKE '%Price', 0
FROM (SELECT 'Kf_AgoQuanQueryList' AS Code, 'A' AS Kind UNION ALL SELECT 'Kf_InOutCollectInfoList', 'C'
      UNION ALL SELECT 'Kf_InOutCollectFundInfoList', 'F' UNION ALL SELECT 'Kf_InOutDetailFundInfoList', 'D'
      UNION ALL SELECT 'Kf_StockOutInfoList', 'S' UNION ALL SELECT 'Kf_StockPageInfoList', 'P') L
JOIN (SELECT 'CF' AS Kinds, 'KjYear' AS ColumnId, 1 AS ColumnOrder, '年度' AS Header1, NULL AS Header2, 4 AS DataType, 50 AS ColumnWidth,
             0 AS ColumnHidden
      UNION ALL SELECT 'CF', 'Period', 2, '期间', NULL, 4, 40, 0
      UNION ALL SELECT 'DP', 'BillDate', 3, '日期', NULL, 2, 80, 0
      UNION ALL SELECT 'DP', 'BillName', 4, '单据', NULL, 0, 80, 0
      UNION ALL SELECT 'DP', 'InOutCode', 5, '单据号', NULL, 0, 110, 0
      UNION ALL SELECT 'DP', 'BillCode', 6, '单据类型', NULL, 0, 40, 1
      UNION ALL SELECT 'DP', 'InOutMainID', 7, '单据内码', NULL, 4, 40, 1
      UNION ALL SELECT 'DP', 'OperationTypeName', 8, '业务类型', NULL, 0, 80, 0
      UNION ALL SELECT 'AP', 'WareHouseName', 9, '仓库', NULL, 0, 80, 0
      UNION ALL SELECT 'S', 'BaccCode', 10, '客户编码', NULL, 0, 70, 0
      UNION ALL SELECT 'DS', 'BaccName', 11, '往来单位', NULL, 0, 120, 0
      UNION ALL SELECT 'S', 'CountermanCode', 12, '业务员编码', NULL, 0, 70, 0
      UNION ALL SELECT 'S', 'CountermanName', 13, '业务员', NULL, 0, 70, 0
      UNION ALL SELECT 'S', 'MaterialSortCode', 14, '分类编码', NULL, 0, 70, 0
      UNION ALL SELECT 'ACFS', 'MaterialSortName', 15, '物料分类', NULL, 0, 80, 0
      UNION ALL SELECT 'ACFDS', 'MaterialCode', 16, '货号', NULL, 0, 80, 0
      UNION ALL SELECT 'ACFDS', 'MaterialName', 17, '品名', NULL, 0, 110, 0
      UNION ALL SELECT 'ACFDS', 'Model', 18, '规格', NULL, 0, 70, 0
      UNION ALL SELECT 'ACFDS', 'ColorName', 19, '色名', NULL, 0, 60, 0
      UNION ALL SELECT 'ACFDS', 'UnitName', 20, '单位', NULL, 0, 40, 0
      UNION ALL SELECT 'A', 'NowQuantity', 21, '数量', NULL, 1, 80, 0
      UNION ALL SELECT 'A', 'NowMoney', 22, '金额', NULL, 1, 90, 0
      UNION ALL SELECT 'S', 'OutQuantity', 23, '数量', NULL, 1, 80, 0
      UNION ALL SELECT 'S', 'FactPrice', 24, '单价', NULL, 1, 80, 0
      UNION ALL SELECT 'S', 'OutMoney', 25, '金额', NULL, 1, 90, 0
      UNION ALL SELECT IF(P.Name = 'Start', 'CFD', 'CFDP'), CONCAT(P.Name, I.Name), 20 + P.N * 4 + I.N, P.Header, I.Header, 1, 80, 0
      FROM (SELECT 'Start' AS Name, 1 AS N, '期初' AS Header UNION ALL SELECT 'In', 2, '入库' UNION ALL SELECT 'Out', 3, '出库'
            UNION ALL SELECT 'End', 4, '结存') P
      CROSS JOIN (SELECT 'Quantity' AS Name, 1 AS N, '数量' AS Header UNION ALL SELECT 'Price', 2, '单价' UNION ALL SELECT 'Money', 3, '金额') I
      UNION ALL SELECT 'FD', CONCAT(P.Name, 'ReProfit'), 24 + P.N * 4, P.Header, '返利', 1, 80, 0
      FROM (SELECT 'Start' AS Name, 1 AS N, '期初' AS Header UNION ALL SELECT 'In', 2, '入库' UNION ALL SELECT 'Out', 3, '出库'
            UNION ALL SELECT 'End', 4, '结存') P) C
  ON INSTR(C.Kinds, L.Kind) > 0;

-- Their conditions (A as of a date; R, D, P over periods; T, O over dates), placed in order: boxes in two columns,
-- check boxes in rows of four, then the warehouses to tick (Table1)
INSERT INTO System_InputList (InputCode, ControlId, ControlOrder, ControlType, Caption, DataType, DefaultValue, ControlLeft, ControlTop, ControlWidth,
    ControlHeight, ItemSource)
SELECT Code, ControlId, ControlOrder, ControlType, Caption, DataType, DefaultValue,
       CASE ControlType WHEN 0 THEN 8 + 168 * MOD(N, 2) WHEN 1 THEN 8 + 84 * MOD(N, 4) ELSE 8 END,
       CASE ControlType WHEN 0 THEN 8 + 24 * (N DIV 2) WHEN 1 THEN 112 + 20 * (N DIV 4) ELSE 152 END,
       CASE ControlType WHEN 0 THEN 164 WHEN 1 THEN 82 ELSE 330 END, IF(ControlType = 4, 110, 22), ItemSource
FROM (SELECT Q.Code, C.ControlId, C.ControlOrder, C.ControlType, C.Caption, C.DataType, C.DefaultValue, IF(C.ControlType = 4, 'Kf_ReportWareHouse', '') AS ItemSource,
             ROW_NUMBER() OVER (PARTITION BY Q.Code, C.ControlType ORDER BY C.ControlOrder) - 1 AS N
      FROM (SELECT 'Kf_AgoQuanQueryQc' AS Code, 'A' AS Kind UNION ALL SELECT 'Kf_InOutCollectInfoQc', 'R'
            UNION ALL SELECT 'Kf_InOutCollectFundInfoQc', 'R' UNION ALL SELECT 'Kf_InOutDetailFundInfoQc', 'D'
            UNION ALL SELECT 'Kf_StockPageInfoQc', 'P' UNION ALL SELECT 'Kf_OperationDayInfoQc', 'T'
            UNION ALL SELECT 'Kf_OperationDayFundInfoQc', 'T' UNION ALL SELECT 'Kf_StockInFundInfoQc', 'T' UNION ALL SELECT 'Kf_StockOutInfoQc', 'O') Q
      JOIN (SELECT 'A' AS Kinds, 'QueryDate' AS ControlId, 1 AS ControlOrder, 0 AS ControlType, '日期' AS Caption, 2 AS DataType, '@Today' AS DefaultValue
            UNION ALL SELECT 'A', 'WareHouseCode', 2, 0, '仓库', 0, ''
            UNION ALL SELECT 'RDP', 'KjYearBegin', 3, 0, '起始年度', 1, '' UNION ALL SELECT 'RDP', 'PeriodBegin', 4, 0, '起始期间', 1, ''
            UNION ALL SELECT 'RDP', 'KjYearEnd', 5, 0, '截止年度', 1, '' UNION ALL SELECT 'RDP', 'PeriodEnd', 6, 0, '截止期间', 1, ''
            UNION ALL SELECT 'TO', 'StartDate', 7, 0, '开始日期', 2, '@MonthBegin' UNION ALL SELECT 'TO', 'EndDate', 8, 0, '结束日期', 2, '@Today'
            UNION ALL SELECT 'O', 'BaccCode', 9, 0, '客户', 0, '' UNION ALL SELECT 'O', 'CountermanCode', 10, 0, '业务员', 0, ''
            UNION ALL SELECT 'ARDPTO', 'MaterialSortCode', 11, 0, '物料分类', 0, '' UNION ALL SELECT 'ARDPTO', 'MaterialCode', 12, 0, '货号', 0, ''
            UNION ALL SELECT 'ARDPTO', 'ColorCode', 13, 0, '色号', 0, '' UNION ALL SELECT 'A', 'Operation', 14, 0, '数量条件', 0, ''
            UNION ALL SELECT 'A', 'IsWareHouse', 15, 1, '按仓库', 0, '0' UNION ALL SELECT 'O', 'IsBacc', 16, 1, '按客户', 0, '0'
            UNION ALL SELECT 'O', 'IsCounterman', 17, 1, '按业务员', 0, '0' UNION ALL SELECT 'ARO', 'IsMaterialSort', 18, 1, '按分类', 0, '0'
            UNION ALL SELECT 'ARDTO', 'IsMaterial', 19, 1, '按物料', 0, '1' UNION ALL SELECT 'ARDTO', 'IsColor', 20, 1, '按颜色', 0, '0'
            UNION ALL SELECT 'RDTO', 'IncludeNoCheckBill', 21, 1, '含未审核', 0, '0'
            UNION ALL SELECT 'RDPTO', 'Grid', 22, 4, '', 0, 'Select') C ON INSTR(C.Kinds, Q.Kind) > 0) X;
INSERT INTO System_GridList (GridCode, ColumnId, ColumnOrder, HeaderText1, ColumnWidth, AllowEdit) VALUES
('Kf_ReportWareHouse', 'WareHouseCode', 1, '仓库编码', 80, 0), ('Kf_ReportWareHouse', 'WareHouseName', 2, '仓库名称', 180, 0);

-- The bills a report opens (Kf_TempBill): the stock bills of the stock card (the posted documents of the detail ledger,
-- Rp_*TransferDetailBill, are in the Rp section)
INSERT INTO System_InputList (InputCode, ControlId, ControlOrder, ControlType, Caption, IsReadOnly, IsVisible, ControlLeft, ControlTop, ControlWidth, ControlHeight, ItemSource)
SELECT CONCAT('Kf_', B.Code, 'Bill'), C.ControlId, C.ControlOrder, C.ControlType, C.Caption, 1, C.IsVisible,
       C.ControlLeft, C.ControlTop, C.ControlWidth, C.ControlHeight, C.ItemSource
FROM (SELECT 'StockIn' AS Code UNION ALL SELECT 'StockExit' UNION ALL SELECT 'SellOut' UNION ALL SELECT 'SellExit'
      UNION ALL SELECT 'OtherIn' UNION ALL SELECT 'OtherOut') B
JOIN (SELECT 'InOutCode' AS ControlId, 1 AS ControlOrder, 0 AS ControlType, '单据号' AS Caption, 1 AS IsVisible, 8 AS ControlLeft, 8 AS ControlTop,
             210 AS ControlWidth, 24 AS ControlHeight, '' AS ItemSource
      UNION ALL SELECT 'BillDate', 2, 0, '日期', 1, 228, 8, 210, 24, '' UNION ALL SELECT 'WareHouseName', 3, 0, '仓库', 1, 448, 8, 210, 24, ''
      UNION ALL SELECT 'OperationTypeName', 4, 0, '业务类型', 1, 8, 36, 210, 24, '' UNION ALL SELECT 'BaccName', 5, 0, '往来单位', 1, 228, 36, 210, 24, ''
      UNION ALL SELECT 'Remark', 6, 0, '备注', 1, 448, 36, 210, 24, '' UNION ALL SELECT 'CheckerName', 7, 0, '审核人', 1, 8, 64, 210, 24, ''
      UNION ALL SELECT 'CheckDate', 8, 0, '审核日期', 1, 228, 64, 210, 24, '' UNION ALL SELECT 'CWCheckerName', 9, 0, '财务审核', 1, 448, 64, 210, 24, ''
      UNION ALL SELECT 'InOutMainID', 10, 0, '内码', 0, 0, 0, 10, 24, '' UNION ALL SELECT 'CWChecker', 11, 0, '财务审核人', 0, 0, 0, 10, 24, ''
      UNION ALL SELECT 'BillGrid', 12, 4, '', 1, 8, 96, 660, 224, '' UNION ALL SELECT 'BoxButton', 13, 3, '箱数', 1, 8, 330, 75, 26, '111') C;
INSERT INTO System_GridList (GridCode, ColumnId, ColumnOrder, HeaderText1, DataType, ColumnWidth, ColumnHidden, IsSubTotal, AllowEdit)
SELECT CONCAT('Kf_', B.Code, 'Bill'), REPLACE(G.ColumnId, '#', B.Way), G.ColumnOrder, G.HeaderText1, G.DataType,
       G.ColumnWidth, G.ColumnHidden, G.IsSubTotal, 0
FROM (SELECT 'StockIn' AS Code, 'In' AS Way UNION ALL SELECT 'StockExit', 'In' UNION ALL SELECT 'SellOut', 'Out'
      UNION ALL SELECT 'SellExit', 'Out' UNION ALL SELECT 'OtherIn', 'In' UNION ALL SELECT 'OtherOut', 'Out') B
JOIN (SELECT 'MaterialCode' AS ColumnId, 1 AS ColumnOrder, '货号' AS HeaderText1, 0 AS DataType, 80 AS ColumnWidth, 0 AS ColumnHidden, 0 AS IsSubTotal
      UNION ALL SELECT 'MaterialName', 2, '品名', 0, 110, 0, 0 UNION ALL SELECT 'ColorName', 3, '色名', 0, 60, 0, 0
      UNION ALL SELECT 'UnitName', 4, '单位', 0, 40, 0, 0 UNION ALL SELECT '#Quantity', 5, '数量', 1, 70, 0, 1
      UNION ALL SELECT 'FactPrice', 6, '单价', 1, 70, 0, 0 UNION ALL SELECT '#Money', 7, '金额', 1, 80, 0, 1
      UNION ALL SELECT '#ReProfitRate', 8, '返利率', 1, 60, 0, 0 UNION ALL SELECT '#ReProfit', 9, '返利', 1, 70, 0, 1
      UNION ALL SELECT 'UnitWeight', 10, '件重', 1, 50, 1, 0 UNION ALL SELECT 'BoxQuantity', 11, '箱数', 1, 50, 1, 1
      UNION ALL SELECT 'RemarkSub', 12, '备注', 0, 100, 0, 0) G;

-- Gy: base data. Lists and trees show their grid; edit forms have their buttons at the top right (x 221, 303 of 410)
INSERT INTO System_InputList (InputCode, ControlId, ControlOrder, ControlType, Caption, DefaultValue, IsNotNull, IsReadOnly, IsVisible,
    ControlLeft, ControlTop, ControlWidth, ControlHeight, ItemSource, ParentId) VALUES
('Gy_CustomerList', 'QueryCondition', 1, 0, '查询条件', '', 0, 1, 1, 8, 14, 560, 24, '', ''),
('Gy_SupSortEdit', 'BaccSortCode', 1, 0, '编码', '', 1, 0, 1, 8, 14, 200, 24, '', ''),
('Gy_SupSortEdit', 'BaccSortName', 2, 0, '名称', '', 1, 0, 1, 8, 44, 200, 24, '', ''),
('Gy_SupSortEdit', 'ShowCodeScheme', 3, 0, '编码方案', '', 0, 1, 1, 216, 46, 168, 24, '', ''),
('Gy_SupSortEdit', 'ParentCode', 4, 0, '上级编码', '', 0, 1, 0, 0, 0, 10, 24, '', ''),
('Gy_SupSortEdit', 'CodeLevel', 5, 0, '级次', '', 0, 1, 0, 0, 0, 10, 24, '', ''),
('Gy_ColorEdit', 'ColorCode', 1, 0, '色号', '', 1, 0, 1, 8, 14, 200, 24, '', ''),
('Gy_ColorEdit', 'ColorName', 2, 0, '色名', '', 1, 0, 1, 8, 44, 200, 24, '', ''),
('Gy_CustomerEdit', 'BaccCode', 1, 0, '客户编码', '', 1, 0, 1, 8, 14, 210, 24, '', ''),
('Gy_CustomerEdit', 'BaccName', 2, 0, '客户名称', '', 1, 0, 1, 8, 46, 210, 24, '', ''),
('Gy_CustomerEdit', 'BaccSortCode', 3, 0, '客户分类', '', 0, 0, 1, 230, 46, 210, 24, '', ''),
('Gy_CustomerEdit', 'LinkMan', 4, 0, '联系人', '', 0, 0, 1, 8, 78, 210, 24, '', ''),
('Gy_CustomerEdit', 'Telephone', 5, 0, '电话', '', 0, 0, 1, 230, 78, 210, 24, '', ''),
('Gy_CustomerEdit', 'Address', 6, 0, '地址', '', 0, 0, 1, 8, 110, 432, 24, '', ''),
('Gy_CustomerEdit', 'Bank', 7, 0, '开户银行', '', 0, 0, 1, 8, 142, 210, 24, '', ''),
('Gy_CustomerEdit', 'BankAccount', 8, 0, '银行帐号', '', 0, 0, 1, 230, 142, 210, 24, '', ''),
('Gy_CustomerEdit', 'Remark', 9, 0, '备注', '', 0, 0, 1, 8, 174, 432, 24, '', ''),
('Gy_CustomerEdit', 'MDefineItem1', 10, 0, '对帐密码', '', 0, 0, 1, 8, 206, 210, 24, '', ''),
('Gy_CustomerEdit', 'StopFlag', 11, 1, '停用', '0', 0, 0, 1, 240, 206, 100, 24, '', ''),
('Gy_GPSortEdit', 'GPSortCode', 1, 0, '编码', '', 1, 0, 1, 8, 14, 205, 24, '', ''),
('Gy_GPSortEdit', 'GPSortName', 2, 0, '名称', '', 1, 0, 1, 8, 44, 205, 24, '', ''),
('Gy_GPSortEdit', 'MaterialSelectButton', 3, 3, '选物料', '', 0, 0, 1, 303, 44, 75, 26, '110', ''),
('Gy_GPSortEdit', 'GPSortDetail', 4, 4, '', '', 0, 0, 1, 8, 76, 394, 160, '', ''),
('Gy_MaterialDsc', 'QueryConditionGroupBox', 1, 10, '查询条件', '', 0, 0, 1, 8, 4, 578, 62, '', ''),
('Gy_MaterialDsc', 'DscGrid', 5, 4, '', 'Select', 0, 0, 1, 8, 72, 578, 186, '', ''),
('Gy_MaterialEdit', 'StopFlag', 1, 1, '停用', '0', 0, 0, 1, 8, 16, 120, 24, '', ''),
('Gy_MaterialEdit', 'MaterialInfo', 2, 6, '', '', 0, 0, 1, 8, 44, 394, 224, '', ''),
('Gy_MaterialEdit', 'BaseInfo', 3, 7, '基本资料', '', 0, 0, 1, 0, 0, 390, 198, '', 'MaterialInfo'),
('Gy_MaterialEdit', 'ColorInfo', 4, 7, '色号', '', 0, 0, 1, 0, 0, 390, 198, '', 'MaterialInfo'),
('Gy_MaterialEdit', 'MaterialCode', 5, 0, '物料编码', '', 1, 0, 1, 4, 4, 185, 24, '', 'BaseInfo'),
('Gy_MaterialEdit', 'MaterialName', 6, 0, '物料名称', '', 1, 0, 1, 196, 4, 185, 24, '', 'BaseInfo'),
('Gy_MaterialEdit', 'Model', 7, 0, '规格', '', 0, 0, 1, 4, 32, 185, 24, '', 'BaseInfo'),
('Gy_MaterialEdit', 'MaterialSortCode', 8, 0, '物料分类', '', 0, 0, 1, 196, 32, 185, 24, '', 'BaseInfo'),
('Gy_MaterialEdit', 'UnitCode', 9, 0, '单位', '', 0, 0, 1, 4, 60, 185, 24, '', 'BaseInfo'),
('Gy_MaterialEdit', 'UnitWeight', 10, 0, '件重', '0', 0, 0, 1, 196, 60, 185, 24, '', 'BaseInfo'),
('Gy_MaterialEdit', 'SellPrice', 11, 0, '售价', '0', 0, 0, 1, 4, 88, 185, 24, '', 'BaseInfo'),
('Gy_MaterialEdit', 'PurPrice', 12, 0, '进价', '0', 0, 0, 1, 196, 88, 185, 24, '', 'BaseInfo'),
('Gy_MaterialEdit', 'WareHouseCode', 13, 0, '默认仓库', '', 0, 0, 1, 4, 116, 185, 24, '', 'BaseInfo'),
('Gy_MaterialEdit', 'SafeQuantity', 14, 0, '安全库存', '0', 0, 0, 1, 196, 116, 185, 24, '', 'BaseInfo'),
('Gy_MaterialEdit', 'HighStorage', 15, 0, '最高库存', '0', 0, 0, 1, 4, 144, 185, 24, '', 'BaseInfo'),
('Gy_MaterialEdit', 'LowStorage', 16, 0, '最低库存', '0', 0, 0, 1, 196, 144, 185, 24, '', 'BaseInfo'),
('Gy_MaterialEdit', 'MaterialColor', 17, 4, '', '', 0, 0, 1, 4, 4, 376, 130, '', 'ColorInfo'),
('Gy_MaterialEdit', 'AddColorButton', 18, 3, '新增色号', '', 0, 0, 1, 4, 164, 90, 26, '110', 'ColorInfo'),
('Gy_OperationTypeEdit', 'BillCode', 1, 0, '单据类型', '', 1, 1, 1, 8, 14, 200, 24, '', ''),
('Gy_OperationTypeEdit', 'BillName', 2, 0, '单据名称', '', 0, 1, 0, 0, 0, 10, 24, '', ''),
('Gy_OperationTypeEdit', 'OperationTypeCode', 3, 0, '编码', '', 1, 0, 1, 8, 46, 200, 24, '', ''),
('Gy_OperationTypeEdit', 'OperationTypeName', 4, 0, '名称', '', 1, 0, 1, 216, 46, 168, 24, '', ''),
('Gy_NowQuanAdJust', 'QueryConditionGroupBox', 1, 10, '', '', 0, 0, 1, 8, 4, 592, 56, '', ''),
('Gy_NowQuanAdJust', 'KjYear', 2, 0, '会计期间', '', 0, 1, 1, 10, 22, 220, 24, '', 'QueryConditionGroupBox'),
('Gy_NowQuanAdJust', 'DeleteFlag', 3, 1, '删除为零的现存量', '1', 0, 0, 1, 250, 22, 200, 24, '', 'QueryConditionGroupBox'),
('Gy_NowQuanAdJust', 'WareHouseGrid', 4, 4, '', 'Select', 0, 0, 1, 8, 66, 592, 190, '', '');
INSERT INTO System_InputList (InputCode, ControlId, ControlOrder, ControlType, Caption, IsVisible, ControlWidth)
SELECT 'Gy_MaterialEdit', CONCAT('MDefineItem', seq), 20 + seq, 0, CONCAT('自定义', seq), 0, 10 FROM seq_1_to_10;
-- Conditions: of the Qc forms, and of the material picker (inside its group box)
INSERT INTO System_InputList (InputCode, ControlId, ControlOrder, ControlType, Caption, FieldName, QueryConnectionType, ControlLeft, ControlTop, ControlWidth, ParentId) VALUES
('Gy_CustomerQc', 'BaccCode', 1, 0, '客户编码', 'BaccCode', 3, 20, 16, 300, ''),
('Gy_CustomerQc', 'BaccName', 2, 0, '客户名称', 'BaccName', 3, 20, 44, 300, ''),
('Gy_CustomerQc', 'BaccSortCode', 3, 0, '客户分类', 'BaccSortCode', 3, 20, 72, 300, ''),
('Gy_CustomerQc', 'LinkMan', 4, 0, '联系人', 'LinkMan', 3, 20, 100, 300, ''),
('Gy_MaterialQc', 'MaterialCode', 1, 0, '物料编码', 'MaterialCode', 3, 20, 16, 300, ''),
('Gy_MaterialQc', 'MaterialName', 2, 0, '物料名称', 'MaterialName', 3, 20, 44, 300, ''),
('Gy_MaterialQc', 'MaterialSortCode', 3, 0, '物料分类', 'MaterialSortCode', 3, 20, 72, 300, ''),
('Gy_MaterialDsc', 'MaterialCode', 2, 0, '物料编码', 'MaterialCode', 3, 10, 24, 180, 'QueryConditionGroupBox'),
('Gy_MaterialDsc', 'MaterialName', 3, 0, '物料名称', 'MaterialName', 3, 200, 24, 180, 'QueryConditionGroupBox'),
('Gy_MaterialDsc', 'MaterialSortCode', 4, 0, '物料分类', 'MaterialSortCode', 3, 390, 24, 180, 'QueryConditionGroupBox');

INSERT INTO System_GridList (GridCode, ColumnId, ColumnOrder, HeaderText1, DataType, ColumnWidth, ColumnHidden, AllowEdit, AllowNull) VALUES
('Gy_SupSortTreeList', 'BaccSortCode', 1, '编码', 0, 90, 0, 0, 1), ('Gy_SupSortTreeList', 'BaccSortName', 2, '名称', 0, 160, 0, 0, 1),
('Gy_SupSortTreeList', 'ParentCode', 3, '上级编码', 0, 60, 1, 0, 1), ('Gy_SupSortTreeList', 'CodeLevel', 4, '级次', 4, 40, 1, 0, 1),
('Gy_SupSortTreeList', 'EndFlag', 5, '末级', 3, 40, 0, 0, 1),
('Gy_CustomerList', 'BaccCode', 1, '客户编码', 0, 80, 0, 0, 1), ('Gy_CustomerList', 'BaccName', 2, '客户名称', 0, 160, 0, 0, 1),
('Gy_CustomerList', 'BaccSortCode', 3, '分类', 0, 60, 0, 0, 1), ('Gy_CustomerList', 'BaccSortName', 4, '分类名称', 0, 100, 0, 0, 1),
('Gy_CustomerList', 'LinkMan', 5, '联系人', 0, 70, 0, 0, 1), ('Gy_CustomerList', 'Telephone', 6, '电话', 0, 100, 0, 0, 1),
('Gy_CustomerList', 'Address', 7, '地址', 0, 180, 0, 0, 1), ('Gy_CustomerList', 'Bank', 8, '开户银行', 0, 120, 0, 0, 1),
('Gy_CustomerList', 'BankAccount', 9, '银行帐号', 0, 120, 0, 0, 1), ('Gy_CustomerList', 'StopFlag', 10, '停用', 3, 40, 0, 0, 1),
('Gy_GPSortList', 'GPSortCode', 1, '编码', 0, 90, 0, 0, 1), ('Gy_GPSortList', 'GPSortName', 2, '名称', 0, 200, 0, 0, 1),
('Gy_GPSortEdit', 'GPSortCode', 1, '往来类别', 0, 60, 1, 0, 1), ('Gy_GPSortEdit', 'MaterialCode', 2, '物料编码', 0, 100, 0, 1, 0),
('Gy_GPSortEdit', 'MaterialName', 3, '物料名称', 0, 150, 0, 0, 1), ('Gy_GPSortEdit', 'Model', 4, '规格', 0, 100, 0, 0, 1),
('Gy_MaterialDsc', 'MaterialCode', 1, '物料编码', 0, 90, 0, 0, 1), ('Gy_MaterialDsc', 'MaterialName', 2, '物料名称', 0, 150, 0, 0, 1),
('Gy_MaterialDsc', 'Model', 3, '规格', 0, 90, 0, 0, 1), ('Gy_MaterialDsc', 'MaterialSortName', 4, '物料分类', 0, 100, 0, 0, 1),
('Gy_MaterialDsc', 'UnitName', 5, '单位', 0, 50, 0, 0, 1),
('Gy_MaterialList', 'MaterialCode', 1, '物料编码', 0, 90, 0, 0, 1), ('Gy_MaterialList', 'MaterialName', 2, '物料名称', 0, 150, 0, 0, 1),
('Gy_MaterialList', 'Model', 3, '规格', 0, 90, 0, 0, 1), ('Gy_MaterialList', 'MaterialSortCode', 4, '分类', 0, 60, 0, 0, 1),
('Gy_MaterialList', 'MaterialSortName', 5, '分类名称', 0, 100, 0, 0, 1), ('Gy_MaterialList', 'UnitName', 6, '单位', 0, 50, 0, 0, 1),
('Gy_MaterialList', 'IsColor', 7, '色号管理', 3, 60, 0, 0, 1), ('Gy_MaterialList', 'SellPrice', 8, '售价', 1, 80, 0, 0, 1),
('Gy_MaterialList', 'PurPrice', 9, '进价', 1, 80, 0, 0, 1), ('Gy_MaterialList', 'StopFlag', 10, '停用', 3, 40, 0, 0, 1),
('Gy_MaterialEdit', 'MatInCode', 1, '物料内码', 0, 60, 1, 0, 1), ('Gy_MaterialEdit', 'MaterialCode', 2, '物料编码', 0, 60, 1, 0, 1),
('Gy_MaterialEdit', 'ColorCode', 3, '色号', 0, 60, 0, 1, 0), ('Gy_MaterialEdit', 'ColorName', 4, '色名', 0, 70, 0, 1, 1),
('Gy_MaterialEdit', 'NowStorage', 5, '现存量', 1, 60, 0, 0, 1), ('Gy_MaterialEdit', 'SafeQuantity', 6, '安全库存', 1, 60, 0, 1, 1),
('Gy_MaterialEdit', 'HighStorage', 7, '最高库存', 1, 60, 0, 1, 1), ('Gy_MaterialEdit', 'LowStorage', 8, '最低库存', 1, 60, 0, 1, 1),
('Gy_MaterialEdit', 'StopFlag', 9, '停用', 3, 40, 0, 1, 1), ('Gy_MaterialEdit', 'IsFixColor', 10, '已存', 3, 40, 1, 0, 1),
('Gy_OperationTypeList', 'BillCode', 1, '单据类型', 0, 70, 0, 0, 1), ('Gy_OperationTypeList', 'BillName', 2, '单据名称', 0, 100, 0, 0, 1),
('Gy_OperationTypeList', 'OperationTypeCode', 3, '编码', 0, 80, 0, 0, 1), ('Gy_OperationTypeList', 'OperationTypeName', 4, '名称', 0, 150, 0, 0, 1),
('Gy_OperationTypeList', 'InOutFlag', 5, '入库', 3, 40, 0, 0, 1), ('Gy_OperationTypeList', 'FixedItemFlag', 6, '固定', 3, 40, 0, 0, 1),
('Gy_NowQuanAdJust', 'WareHouseCode', 1, '仓库编码', 0, 100, 0, 0, 1), ('Gy_NowQuanAdJust', 'WareHouseName', 2, '仓库名称', 0, 200, 0, 0, 1);

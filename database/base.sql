-- Menus, bill numbering and units.

CREATE TABLE System_MenuCategory (
    MenuCategoryID VARCHAR(20) NOT NULL PRIMARY KEY,
    MenuCategoryName VARCHAR(50) NOT NULL,
    MenuCategoryIndex INT NOT NULL DEFAULT 0,
    Remark VARCHAR(200),
    SmallImage VARCHAR(100),
    LargeImage VARCHAR(100),
    OriginalImage VARCHAR(100),
    IsHiddenFunction TINYINT(1) NOT NULL DEFAULT 0
);

CREATE TABLE System_MenuModule (
    MenuModuleID VARCHAR(20) NOT NULL PRIMARY KEY,
    MenuCategoryID VARCHAR(20) NOT NULL,
    MenuModuleName VARCHAR(50) NOT NULL,
    MenuModuleIndex INT NOT NULL DEFAULT 0,
    Remark VARCHAR(200),
    SmallImage VARCHAR(100),
    LargeImage VARCHAR(100),
    OriginalImage VARCHAR(100),
    IsHiddenFunction TINYINT(1) NOT NULL DEFAULT 0
);

CREATE TABLE System_MenuEntrance (
    MenuEntranceID VARCHAR(20) NOT NULL PRIMARY KEY,
    MenuModuleID VARCHAR(20) NOT NULL,
    MenuEntranceName VARCHAR(50) NOT NULL,
    MenuEntranceIndex INT NOT NULL DEFAULT 0,
    FormName VARCHAR(100) NOT NULL,
    Remark VARCHAR(200),
    SmallImage VARCHAR(100),
    LargeImage VARCHAR(100),
    OriginalImage VARCHAR(100),
    IsHiddenFunction TINYINT(1) NOT NULL DEFAULT 0
);

INSERT INTO System_MenuCategory (MenuCategoryID, MenuCategoryName, MenuCategoryIndex) VALUES
('Gy', '基础资料', 1), ('Kf', '仓库管理', 2), ('Rp', '应收应付', 3), ('Xs', '销售管理', 4);

INSERT INTO System_MenuModule (MenuModuleID, MenuCategoryID, MenuModuleName, MenuModuleIndex) VALUES
('Gy01', 'Gy', '往来与物料', 1), ('Gy02', 'Gy', '库存维护', 2),
('Kf01', 'Kf', '库存单据', 1), ('Kf02', 'Kf', '期初与结账', 2), ('Kf03', 'Kf', '库存报表', 3),
('Rp01', 'Rp', '价格与过帐', 1), ('Rp02', 'Rp', '应收应付单据', 2), ('Rp03', 'Rp', '应收应付报表', 3),
('Xs01', 'Xs', '销售订单', 1);

INSERT INTO System_MenuEntrance (MenuEntranceID, MenuModuleID, MenuEntranceName, MenuEntranceIndex, FormName) VALUES
('Gy0101', 'Gy01', '供应商类别', 1, 'VelveDex.Client.Gy.Gy_SupSortTreeList'),
('Gy0102', 'Gy01', '客户资料', 2, 'VelveDex.Client.Gy.Gy_CustomerList'),
('Gy0103', 'Gy01', '往来类别', 3, 'VelveDex.Client.Gy.Gy_GPSortList'),
('Gy0104', 'Gy01', '物料资料', 4, 'VelveDex.Client.Gy.Gy_MaterialTreeList'),
('Gy0105', 'Gy01', '业务类型', 5, 'VelveDex.Client.Gy.Gy_OperationTypeTreeList'),
('Gy0201', 'Gy02', '重建现存量', 1, 'VelveDex.Client.Gy.Gy_NowQuanAdJust'),
('Kf0101', 'Kf01', '期初库存', 1, 'VelveDex.Client.Kf.Kf_BeginBill'),
('Kf0102', 'Kf01', '仓库调拨', 2, 'VelveDex.Client.Kf.Kf_MoveBill'),
('Kf0103', 'Kf01', '库存盘点', 3, 'VelveDex.Client.Kf.Kf_InventoryList'),
('Kf0201', 'Kf02', '期初结账', 1, 'VelveDex.Client.Kf.Kf_StartCheck'),
('Kf0202', 'Kf02', '月末结账', 2, 'VelveDex.Client.Kf.Kf_EndCheck'),
('Kf0301', 'Kf03', '历史库存查询', 1, 'VelveDex.Client.Kf.Kf_AgoQuanQueryList'),
('Kf0302', 'Kf03', '收发存汇总表', 2, 'VelveDex.Client.Kf.Kf_InOutCollectInfoList'),
('Kf0303', 'Kf03', '收发存资金总账', 3, 'VelveDex.Client.Kf.Kf_InOutCollectFundInfoList'),
('Kf0304', 'Kf03', '收发存资金明细账', 4, 'VelveDex.Client.Kf.Kf_InOutDetailFundInfoList'),
('Kf0305', 'Kf03', '业务日报', 5, 'VelveDex.Client.Kf.Kf_OperationDayInfoList'),
('Kf0306', 'Kf03', '收发资金日报', 6, 'VelveDex.Client.Kf.Kf_OperationDayFundInfoList'),
('Kf0307', 'Kf03', '出货查询', 7, 'VelveDex.Client.Kf.Kf_StockOutInfoList'),
('Kf0308', 'Kf03', '库存台账', 8, 'VelveDex.Client.Kf.Kf_StockPageInfoList'),
('Rp0101', 'Rp01', '销售报价', 1, 'VelveDex.Client.Rp.Rp_SellPriceList'),
('Rp0102', 'Rp01', '其他入库过帐', 2, 'VelveDex.Client.Rp.Rp_OtherInTransferList'),
('Rp0103', 'Rp01', '销售退货过帐', 3, 'VelveDex.Client.Rp.Rp_SellExitTransferBill'),
('Rp0201', 'Rp02', '应收单', 1, 'VelveDex.Client.Rp.Rp_DueFromBill'),
('Rp0301', 'Rp03', '应收应付余额表', 1, 'VelveDex.Client.Rp.Rp_GPSumInfoList'),
('Rp0302', 'Rp03', '应收应付汇总表', 2, 'VelveDex.Client.Rp.Rp_GPCollectInfoList'),
('Rp0303', 'Rp03', '收付款类别统计', 3, 'VelveDex.Client.Rp.Rp_GPTypeStatInfoList'),
('Rp0304', 'Rp03', '资金流水明细', 4, 'VelveDex.Client.Rp.Rp_BackrollDetailInfoList'),
('Rp0305', 'Rp03', '日常费用汇总', 5, 'VelveDex.Client.Rp.Rp_DayChargeCollectInfoList'),
('Rp0306', 'Rp03', '进货返利统计', 6, 'VelveDex.Client.Rp.Rp_StockReProfitStatInfoList'),
('Xs0101', 'Xs01', '销售订单', 1, 'VelveDex.Client.Xs.Xs_OrderList'),
('Xs0102', 'Xs01', '订单缺货分析', 2, 'VelveDex.Client.Xs.Xs_OrderAbsenceInfoList');

DELIMITER //
-- 4: the menu tree of the user (FunctionType 1 category, 2 module, 3 entrance), parents before children
CREATE PROCEDURE Gy_Sp_FunctionMenuAction(pUserCode VARCHAR(20), pAction INT)
BEGIN
    IF pAction = 4 THEN
        SELECT FunctionType, FunctionCode, FunctionName, ParentCode, FormName, Remark,
               SmallImage, LargeImage, OriginalImage, IsHiddenFunction
        FROM (
            SELECT 1 AS FunctionType, MenuCategoryID AS FunctionCode, MenuCategoryName AS FunctionName,
                   '' AS ParentCode, '' AS FormName, Remark, SmallImage, LargeImage, OriginalImage, IsHiddenFunction,
                   MenuCategoryIndex AS SortIndex1, 0 AS SortIndex2, 0 AS SortIndex3
            FROM System_MenuCategory
            UNION ALL
            SELECT 2, M.MenuModuleID, M.MenuModuleName, M.MenuCategoryID, '', M.Remark, M.SmallImage, M.LargeImage,
                   M.OriginalImage, M.IsHiddenFunction, C.MenuCategoryIndex, M.MenuModuleIndex, 0
            FROM System_MenuModule M JOIN System_MenuCategory C ON C.MenuCategoryID = M.MenuCategoryID
            UNION ALL
            SELECT 3, E.MenuEntranceID, E.MenuEntranceName, E.MenuModuleID, E.FormName, E.Remark, E.SmallImage,
                   E.LargeImage, E.OriginalImage, E.IsHiddenFunction, C.MenuCategoryIndex, M.MenuModuleIndex, E.MenuEntranceIndex
            FROM System_MenuEntrance E JOIN System_MenuModule M ON M.MenuModuleID = E.MenuModuleID
                 JOIN System_MenuCategory C ON C.MenuCategoryID = M.MenuCategoryID
        ) T
        ORDER BY FunctionType, SortIndex1, SortIndex2, SortIndex3;
    END IF;
    -- 5: the function categories of the billing screen (categories, then their modules; ViewSortCode = ID)
    IF pAction = 5 THEN
        SELECT 1 AS FunctionType, MenuCategoryID AS ViewSortCode, MenuCategoryName AS ViewSortName, '' AS ParentCode
        FROM System_MenuCategory
        UNION ALL
        SELECT 2, MenuModuleID, MenuModuleName, MenuCategoryID FROM System_MenuModule
        ORDER BY FunctionType, ViewSortCode;
    END IF;
END //
DELIMITER ;

-- Bills and their numbering: one ID series for all bills, numbers are prefix + date + serial of the day
CREATE TABLE Gy_Bill (
    BillCode VARCHAR(4) NOT NULL PRIMARY KEY,
    BillName VARCHAR(50) NOT NULL,
    BillPrefix VARCHAR(4) NOT NULL
);

INSERT INTO Gy_Bill (BillCode, BillName, BillPrefix) VALUES
('1010', '期初库存', 'QC'), ('1020', '采购入库', 'CG'), ('1021', '采购退货', 'CT'),
('1030', '销售出库', 'XC'), ('1031', '销售退货', 'XT'), ('1040', '其他入库', 'QR'),
('1041', '其他出库', 'QF'), ('1080', '仓库调拨', 'DB'), ('1090', '库存盘点', 'PD'),
('1210', '销售订单', 'DD'), ('1310', '期初应收应付', 'QM'), ('1320', '进货价格', 'JJ'),
('1321', '销售报价', 'XJ'), ('1330', '进货返利', 'JF'), ('1331', '销售返利', 'XF'),
('1340', '应付单', 'YF'), ('1341', '应收单', 'YS'), ('1345', '冲销单', 'HX'),
('1350', '付款单', 'FK'), ('1351', '收款单', 'SK'), ('1370', '进价调整', 'TJ'),
('1390', '日常费用', 'FY'), ('1410', '银行期初', 'YE'), ('1420', '银行转账', 'ZZ');

CREATE TABLE Gy_BillId (
    LastID INT NOT NULL
);
INSERT INTO Gy_BillId (LastID) VALUES (0);

CREATE TABLE Gy_BillSerial (
    BillCode VARCHAR(4) NOT NULL,
    BillDate DATE NOT NULL,
    Serial INT NOT NULL,
    PRIMARY KEY (BillCode, BillDate)
);

DELIMITER //
-- The next bill ID and number for a bill code and date; pOption 1 takes them, 0 only looks
CREATE PROCEDURE Gy_Sp_GetIdCode(pBillCode VARCHAR(4), pBillDate VARCHAR(40), pItemCode VARCHAR(20), pOption INT)
BEGIN
    DECLARE vDate DATE DEFAULT IFNULL(DATE(pBillDate), CURDATE());
    DECLARE vId INT;
    DECLARE vSerial INT;
    SELECT LastID + 1 INTO vId FROM Gy_BillId;
    SELECT IFNULL(MAX(Serial), 0) + 1 INTO vSerial FROM Gy_BillSerial WHERE BillCode = pBillCode AND BillDate = vDate;
    IF IFNULL(pOption, 0) = 1 THEN
        UPDATE Gy_BillId SET LastID = vId;
        INSERT INTO Gy_BillSerial (BillCode, BillDate, Serial) VALUES (pBillCode, vDate, vSerial)
            ON DUPLICATE KEY UPDATE Serial = vSerial;
    END IF;
    SELECT vId AS BillId, CONCAT(BillPrefix, DATE_FORMAT(vDate, '%Y%m%d'), LPAD(vSerial, 3, '0')) AS BillCode
    FROM Gy_Bill WHERE BillCode = pBillCode;
END //
DELIMITER ;

CREATE TABLE Gy_Unit (
    UnitCode VARCHAR(20) NOT NULL PRIMARY KEY,
    UnitName VARCHAR(50) NOT NULL
);

-- Gy: base data, users, security, system settings.

-- Persons, warehouses, colours
CREATE TABLE Gy_Person (
    PersonCode VARCHAR(30) NOT NULL PRIMARY KEY,
    PersonName VARCHAR(50),
    Birthday DATETIME,
    Sex VARCHAR(10),
    Nation VARCHAR(30),
    IDentityNo VARCHAR(30),
    Marriage VARCHAR(10),
    Headship VARCHAR(30),
    Remark VARCHAR(200),
    StopFlag TINYINT(1) DEFAULT 0
);

CREATE TABLE Gy_WareHouse (
    WareHouseCode VARCHAR(30) NOT NULL PRIMARY KEY,
    WareHouseName VARCHAR(50),
    PersonCode VARCHAR(30),
    Remark VARCHAR(200),
    StopFlag TINYINT(1) DEFAULT 0,
    BeginDealFlag TINYINT(1) NOT NULL DEFAULT 0,
    EndDealFlag TINYINT(1) NOT NULL DEFAULT 0
);

CREATE TABLE Gy_Color (
    ColorCode VARCHAR(30) NOT NULL PRIMARY KEY,
    ColorName VARCHAR(50)
);

-- Trees (ParentCode '' = root, EndFlag 1 = leaf): customer/supplier sorts (BaccType 'C'/'S'), material sorts, charge sorts
CREATE TABLE Gy_BaccSort (
    BaccType CHAR(1) NOT NULL,
    BaccSortCode VARCHAR(30) NOT NULL,
    BaccSortName VARCHAR(50),
    ParentCode VARCHAR(30) DEFAULT '',
    CodeLevel INT DEFAULT 1,
    EndFlag TINYINT(1) NOT NULL DEFAULT 1,
    PRIMARY KEY (BaccType, BaccSortCode)
);

CREATE TABLE Gy_MaterialSort (
    MaterialSortCode VARCHAR(30) NOT NULL PRIMARY KEY,
    MaterialSortName VARCHAR(50),
    ParentCode VARCHAR(30) DEFAULT '',
    CodeLevel INT DEFAULT 1,
    EndFlag TINYINT(1) NOT NULL DEFAULT 1
);

CREATE TABLE Gy_ChargeSort (
    ChargeSortCode VARCHAR(30) NOT NULL PRIMARY KEY,
    ChargeSortName VARCHAR(50),
    ParentCode VARCHAR(30) DEFAULT '',
    CodeLevel INT DEFAULT 1,
    EndFlag TINYINT(1) NOT NULL DEFAULT 1
);

-- Customers and suppliers (BaccType 'C'/'S'); MDefineItem1 doubles as the reconciliation password
CREATE TABLE Gy_Bacc (
    BaccCode VARCHAR(30) NOT NULL PRIMARY KEY,
    BaccName VARCHAR(100),
    BaccType CHAR(1) DEFAULT 'C',
    BaccSortCode VARCHAR(30),
    LinkMan VARCHAR(50),
    Telephone VARCHAR(50),
    Address VARCHAR(200),
    Bank VARCHAR(100),
    BankAccount VARCHAR(50),
    Remark VARCHAR(200),
    StopFlag TINYINT(1) DEFAULT 0,
    MDefineItem1 VARCHAR(100), MDefineItem2 VARCHAR(100), MDefineItem3 VARCHAR(100),
    MDefineItem4 VARCHAR(100), MDefineItem5 VARCHAR(100), MDefineItem6 VARCHAR(100),
    MDefineItem7 DECIMAL(18,4), MDefineItem8 DECIMAL(18,4), MDefineItem9 DECIMAL(18,4), MDefineItem10 DECIMAL(18,4)
);

-- Materials; Gy_Material is the stock item: MatInCode = MaterialCode, or MaterialCode.ColorCode for coloured materials
CREATE TABLE Gy_MaterialInfo (
    MaterialCode VARCHAR(30) NOT NULL PRIMARY KEY,
    MaterialName VARCHAR(100),
    Model VARCHAR(100),
    MaterialSortCode VARCHAR(30),
    UnitCode VARCHAR(20),
    UnitWeight DECIMAL(18,4) DEFAULT 0,
    SafeQuantity DECIMAL(18,4) DEFAULT 0,
    HighStorage DECIMAL(18,4) DEFAULT 0,
    LowStorage DECIMAL(18,4) DEFAULT 0,
    SellPrice DECIMAL(18,4) DEFAULT 0,
    PurPrice DECIMAL(18,4) DEFAULT 0,
    WareHouseCode VARCHAR(30),
    StopFlag TINYINT(1) DEFAULT 0,
    IsColor TINYINT(1) NOT NULL DEFAULT 0,
    IsUse TINYINT(1) NOT NULL DEFAULT 0,
    MDefineItem1 VARCHAR(100), MDefineItem2 VARCHAR(100), MDefineItem3 VARCHAR(100),
    MDefineItem4 VARCHAR(100), MDefineItem5 VARCHAR(100), MDefineItem6 VARCHAR(100),
    MDefineItem7 DECIMAL(18,4), MDefineItem8 DECIMAL(18,4), MDefineItem9 DECIMAL(18,4), MDefineItem10 DECIMAL(18,4)
);

CREATE TABLE Gy_Material (
    MatInCode VARCHAR(61) NOT NULL PRIMARY KEY,
    MaterialCode VARCHAR(30) NOT NULL,
    ColorCode VARCHAR(30),
    SafeQuantity DECIMAL(18,4) DEFAULT 0,
    HighStorage DECIMAL(18,4) DEFAULT 0,
    LowStorage DECIMAL(18,4) DEFAULT 0,
    StopFlag TINYINT(1) DEFAULT 0,
    NowStorage DECIMAL(18,4) NOT NULL DEFAULT 0,
    CostPrice DECIMAL(18,6) NOT NULL DEFAULT 0,
    IsUse TINYINT(1) NOT NULL DEFAULT 0,
    KEY (MaterialCode)
);

-- GP sorts (receipt/payment classes) and the materials they cover
CREATE TABLE Gy_GPSort (
    GPSortCode VARCHAR(30) NOT NULL PRIMARY KEY,
    GPSortName VARCHAR(50)
);

CREATE TABLE Gy_GPSortDetail (GPSortCode VARCHAR(30) NOT NULL, MaterialCode VARCHAR(30) NOT NULL, PRIMARY KEY (GPSortCode, MaterialCode));

-- Banks and cash; the cash row (IsCash 1) cannot be changed or deleted
CREATE TABLE Gy_Bank (
    BankCode VARCHAR(30) NOT NULL PRIMARY KEY,
    BankName VARCHAR(100),
    BankAccount VARCHAR(50),
    Remark VARCHAR(200),
    MoneyBalance DECIMAL(18,4) NOT NULL DEFAULT 0,
    IsCash TINYINT(1) NOT NULL DEFAULT 0,
    StopFlag TINYINT(1) DEFAULT 0
);
INSERT INTO Gy_Bank (BankCode, BankName, BankAccount, IsCash, StopFlag) VALUES ('000', '现金', '', 1, 0);

-- Operation types: BillCode + 2-digit sequence; InOutFlag 1 = inbound; fixed types cannot be deleted
CREATE TABLE Gy_OperationType (
    OperationTypeCode VARCHAR(10) NOT NULL PRIMARY KEY,
    BillCode VARCHAR(4) NOT NULL,
    OperationTypeName VARCHAR(50),
    InOutFlag TINYINT(1) NOT NULL DEFAULT 0,
    FixedItemFlag TINYINT(1) NOT NULL DEFAULT 0
);

INSERT INTO Gy_Bill (BillCode, BillName, BillPrefix) VALUES ('1060', '产成品入库', 'CR'), ('1070', '委托加工入库', 'WR');

INSERT INTO Gy_OperationType (OperationTypeCode, BillCode, OperationTypeName, InOutFlag, FixedItemFlag) VALUES
('101001', '1010', '期初库存', 1, 1), ('104001', '1040', '盘盈入库', 1, 1), ('104101', '1041', '盘亏出库', 0, 1);

-- Company, accounting periods (one BeginFlag row = system start; KfFlag 1 = warehouse period closed), code schemes
CREATE TABLE Gy_Company (
    CompanyID VARCHAR(30) NOT NULL PRIMARY KEY,
    CompanyName VARCHAR(100),
    Bank VARCHAR(100),
    BankAccount VARCHAR(50),
    RelePhone VARCHAR(50),
    Address VARCHAR(200)
);
INSERT INTO Gy_Company (CompanyID, CompanyName, Bank, BankAccount, RelePhone, Address) VALUES ('001', 'VelveDex', '', '', '', '');

CREATE TABLE Gy_Kjrlb (
    KjYear INT NOT NULL,
    Period INT NOT NULL,
    BeginFlag TINYINT(1) NOT NULL DEFAULT 0,
    BeginDate DATETIME NOT NULL,
    EndDate DATETIME NOT NULL,
    KfFlag TINYINT(1) NOT NULL DEFAULT 0,
    PRIMARY KEY (KjYear, Period)
);

-- 2026 in calendar months, starting with period 1; EndDate is the last second of the month
INSERT INTO Gy_Kjrlb (KjYear, Period, BeginFlag, BeginDate, EndDate)
SELECT 2026, P.N, P.N = 1, MAKEDATE(2026, 1) + INTERVAL (P.N - 1) MONTH,
       MAKEDATE(2026, 1) + INTERVAL P.N MONTH - INTERVAL 1 SECOND
FROM (SELECT 1 AS N UNION ALL SELECT 2 UNION ALL SELECT 3 UNION ALL SELECT 4 UNION ALL SELECT 5 UNION ALL SELECT 6
      UNION ALL SELECT 7 UNION ALL SELECT 8 UNION ALL SELECT 9 UNION ALL SELECT 10 UNION ALL SELECT 11 UNION ALL SELECT 12) P;

CREATE TABLE Gy_CodeScheme (
    ItemCode VARCHAR(30) NOT NULL PRIMARY KEY,
    ItemName VARCHAR(50),
    CodeScheme VARCHAR(20),
    TableName VARCHAR(64),
    MaxLength INT
);

INSERT INTO Gy_CodeScheme (ItemCode, ItemName, CodeScheme, TableName, MaxLength) VALUES
('Gy_SupSort', '供应商分类', '222', 'Gy_BaccSort', 6), ('Gy_CusSort', '客户分类', '222', 'Gy_BaccSort', 6),
('Gy_MaterialSort', '物料分类', '222', 'Gy_MaterialSort', 6), ('Gy_ChargeSort', '费用类别', '222', 'Gy_ChargeSort', 6),
('MenuSet', '菜单', '2222', 'System_MenuEntrance', 8);

-- Account parameters (ItemValue text '0'/'1'…), grouped for the settings screen, and their value lists
CREATE TABLE Gy_AccInformation (
    ItemCode VARCHAR(50) NOT NULL PRIMARY KEY,
    ItemName VARCHAR(100),
    ItemValue VARCHAR(200),
    SystemCode VARCHAR(10),
    SysGroupCode VARCHAR(10),
    ViewOrder INT DEFAULT 0
);

INSERT INTO Gy_AccInformation (ItemCode, ItemName, ItemValue, SystemCode, SysGroupCode, ViewOrder) VALUES
('Gy_PriceView', '显示单价与金额', '1', 'Gy', '01', 1),
('Gy_InReProfit', '入库返利', '1', 'Gy', '01', 2),
('Gy_OutReProfit', '出库返利', '1', 'Gy', '01', 3),
('Gy_AllowZeroOut', '出库检查现存量', '1', 'Gy', '01', 4),
('Gy_LookOverView', '显示查看标志', '1', 'Gy', '01', 5),
('Gy_SalePriceView', '显示销售价格', '1', 'Gy', '01', 6),
('Gy_DefaultWareHouse', '检查物料默认仓库', '1', 'Gy', '01', 7),
('Gy_MoneyDecimalDigits', '金额小数位数', '2', 'Gy', '01', 8),
('Kf_StartEnd', '按仓库建账', '0', 'Kf', '02', 1);

CREATE TABLE Gy_AccInformationDetail (
    ItemCode VARCHAR(50) NOT NULL,
    ValueCode VARCHAR(50) NOT NULL,
    ValueName VARCHAR(100),
    PRIMARY KEY (ItemCode, ValueCode)
);

INSERT INTO Gy_AccInformationDetail (ItemCode, ValueCode, ValueName)
SELECT ItemCode, '0', '否' FROM Gy_AccInformation WHERE ItemCode NOT IN ('Gy_MoneyDecimalDigits')
UNION ALL SELECT ItemCode, '1', '是' FROM Gy_AccInformation WHERE ItemCode NOT IN ('Gy_MoneyDecimalDigits')
UNION ALL SELECT 'Gy_MoneyDecimalDigits', '0', '0' UNION ALL SELECT 'Gy_MoneyDecimalDigits', '1', '1'
UNION ALL SELECT 'Gy_MoneyDecimalDigits', '2', '2' UNION ALL SELECT 'Gy_MoneyDecimalDigits', '3', '3'
UNION ALL SELECT 'Gy_MoneyDecimalDigits', '4', '4';

-- Version of each product type
CREATE TABLE Gy_UpdateSetting (
    ProductType VARCHAR(30) NOT NULL PRIMARY KEY,
    CurrentVersion VARCHAR(20)
);
INSERT INTO Gy_UpdateSetting (ProductType, CurrentVersion) VALUES
('VelveDex2.0', '2.0'), ('VelveDex2.5', '2.5'), ('VelveDex3.0', '3.0'), ('VelveDex3.5', '3.5'),
('VelveDex4.0', '4.0'), ('VelveDex4.5', '4.5'), ('VelveDex5.0', '5.0');

-- Users (Admin is fixed and hidden from the lists), roles and membership
CREATE TABLE Gy_User (
    UserCode VARCHAR(30) NOT NULL PRIMARY KEY,
    UserName VARCHAR(50),
    PassWord VARCHAR(50),
    Remark VARCHAR(200),
    StopFlag TINYINT(1) DEFAULT 0,
    FixedFlag TINYINT(1) NOT NULL DEFAULT 0
);
INSERT INTO Gy_User (UserCode, UserName, PassWord, StopFlag, FixedFlag) VALUES ('Admin', '系统管理员', '', 0, 1);

CREATE TABLE Gy_Role (
    RoleCode VARCHAR(30) NOT NULL PRIMARY KEY,
    RoleName VARCHAR(50),
    Remark VARCHAR(200)
);

CREATE TABLE Gy_UserRole (UserCode VARCHAR(30) NOT NULL, RoleCode VARCHAR(30) NOT NULL, PRIMARY KEY (UserCode, RoleCode));

-- Rights of users and roles: functions, departments, warehouses, material sorts, product lines
CREATE TABLE Gy_SecuritySort (
    SecuritySortCode VARCHAR(10) NOT NULL PRIMARY KEY,
    SecuritySortName VARCHAR(50),
    Remark VARCHAR(200),
    StopFlag TINYINT(1) NOT NULL DEFAULT 0
);

INSERT INTO Gy_SecuritySort (SecuritySortCode, SecuritySortName, StopFlag) VALUES
('001', '功能权限', 0), ('002', '部门权限', 0), ('003', '仓库权限', 0), ('004', '物料类别权限', 0), ('005', '产品线权限', 0);

CREATE TABLE Gy_FunctionMenu (
    FunctionID VARCHAR(50) NOT NULL PRIMARY KEY,
    FunctionName VARCHAR(50),
    MenuIndex VARCHAR(20),
    KEY (MenuIndex)
);

-- The rights the forms check (CommonFunction.Security), under the menu entrance of their form
INSERT INTO Gy_FunctionMenu (FunctionID, FunctionName, MenuIndex) VALUES
('Gy_SupSort_Edit', '供应商类别编辑', 'Gy0101'), ('Gy_Customer_Edit', '客户资料编辑', 'Gy0102'),
('Gy_GPSort_Edit', '往来类别编辑', 'Gy0103'), ('Gy_Material_Edit', '物料资料编辑', 'Gy0104'),
('Gy_OperationType_Edit', '业务类型编辑', 'Gy0105'),
('Kf_Begin_Edit', '期初库存编辑', 'Kf0101'), ('Kf_Begin_Check', '期初库存审核', 'Kf0101'),
('Kf_Move_Edit', '仓库调拨编辑', 'Kf0102'), ('Kf_Move_Check', '仓库调拨审核', 'Kf0102'),
('Kf_Inventory_Edit', '库存盘点编辑', 'Kf0103'), ('Kf_Inventory_Check', '库存盘点审核', 'Kf0103'),
('Rp_SellPrice_Edit', '销售报价编辑', 'Rp0101'), ('Rp_SellPrice_Check', '销售报价审核', 'Rp0101'),
('Rp_OtherInTransfer_Check', '其他入库过帐', 'Rp0102'), ('Rp_SellExitTransfer_Check', '销售退货过帐', 'Rp0103'),
('Rp_DueFrom_Edit', '应收单编辑', 'Rp0201'), ('Rp_DueFrom_Check', '应收单审核', 'Rp0201'), ('Rp_DueFrom_Get', '应收单收款', 'Rp0201'),
('Xs_Order_Edit', '销售订单编辑', 'Xs0101'), ('Xs_Order_Check', '销售订单审核', 'Xs0101');

CREATE TABLE Gy_UserFunction (UserCode VARCHAR(30) NOT NULL, FunctionID VARCHAR(50) NOT NULL, PRIMARY KEY (UserCode, FunctionID));
INSERT INTO Gy_UserFunction (UserCode, FunctionID) SELECT 'Admin', FunctionID FROM Gy_FunctionMenu;
CREATE TABLE Gy_RoleFunction (RoleCode VARCHAR(30) NOT NULL, FunctionID VARCHAR(50) NOT NULL, PRIMARY KEY (RoleCode, FunctionID));
CREATE TABLE Gy_UserDepartment (UserCode VARCHAR(30) NOT NULL, DeptCode VARCHAR(30) NOT NULL, PRIMARY KEY (UserCode, DeptCode));
CREATE TABLE Gy_RoleDepartment (RoleCode VARCHAR(30) NOT NULL, DeptCode VARCHAR(30) NOT NULL, PRIMARY KEY (RoleCode, DeptCode));
CREATE TABLE Gy_UserWareHouse (UserCode VARCHAR(30) NOT NULL, WareHouseCode VARCHAR(30) NOT NULL, PRIMARY KEY (UserCode, WareHouseCode));
CREATE TABLE Gy_RoleWareHouse (RoleCode VARCHAR(30) NOT NULL, WareHouseCode VARCHAR(30) NOT NULL, PRIMARY KEY (RoleCode, WareHouseCode));
CREATE TABLE Gy_UserMaterialSort (UserCode VARCHAR(30) NOT NULL, MaterialSortCode VARCHAR(30) NOT NULL, PRIMARY KEY (UserCode, MaterialSortCode));
CREATE TABLE Gy_RoleMaterialSort (RoleCode VARCHAR(30) NOT NULL, MaterialSortCode VARCHAR(30) NOT NULL, PRIMARY KEY (RoleCode, MaterialSortCode));
CREATE TABLE Gy_UserProductLine (UserCode VARCHAR(30) NOT NULL, ProductLineCode VARCHAR(30) NOT NULL, PRIMARY KEY (UserCode, ProductLineCode));
CREATE TABLE Gy_RoleProductLine (RoleCode VARCHAR(30) NOT NULL, ProductLineCode VARCHAR(30) NOT NULL, PRIMARY KEY (RoleCode, ProductLineCode));

-- Billing range of each menu entrance (ViewCode = MenuEntranceID)
CREATE TABLE Gy_FunctionBilling (
    ViewCode VARCHAR(20) NOT NULL PRIMARY KEY,
    BillingRange INT DEFAULT 0
);
INSERT INTO Gy_FunctionBilling (ViewCode, BillingRange) SELECT MenuEntranceID, 0 FROM System_MenuEntrance;

DELIMITER //
-- Table-valued function Gy_Fn_GetUserWareHouse(UserCode): the warehouses the user may handle
-- (Admin every warehouse, others those of their own or their roles' rights), as temporary table Gy_Fn_GetUserWareHouse
CREATE PROCEDURE Gy_Fn_GetUserWareHouse(pUserCode VARCHAR(30))
BEGIN
    CREATE OR REPLACE TEMPORARY TABLE Gy_Fn_GetUserWareHouse AS
    SELECT W.WareHouseCode, W.WareHouseName FROM Gy_WareHouse W
    WHERE pUserCode = 'Admin'
       OR W.WareHouseCode IN (SELECT WareHouseCode FROM Gy_UserWareHouse WHERE UserCode = pUserCode)
       OR W.WareHouseCode IN (SELECT R.WareHouseCode FROM Gy_RoleWareHouse R JOIN Gy_UserRole U ON U.RoleCode = R.RoleCode
                              WHERE U.UserCode = pUserCode);
END //
DELIMITER ;

-- Views of the base data and settings screens
CREATE VIEW Gy_V_Person AS SELECT * FROM Gy_Person;

CREATE VIEW Gy_V_Bacc AS
SELECT B.*, S.BaccSortName FROM Gy_Bacc B LEFT JOIN Gy_BaccSort S ON S.BaccType = B.BaccType AND S.BaccSortCode = B.BaccSortCode;

CREATE VIEW Gy_V_WareHouse AS
SELECT W.WareHouseCode, W.WareHouseName, W.PersonCode, P.PersonName, W.Remark, W.StopFlag, W.BeginDealFlag, W.EndDealFlag
FROM Gy_WareHouse W LEFT JOIN Gy_Person P ON P.PersonCode = W.PersonCode;

CREATE VIEW Gy_V_MaterialInfo AS
SELECT M.*, S.MaterialSortName, U.UnitName, W.WareHouseName
FROM Gy_MaterialInfo M LEFT JOIN Gy_MaterialSort S ON S.MaterialSortCode = M.MaterialSortCode
     LEFT JOIN Gy_Unit U ON U.UnitCode = M.UnitCode LEFT JOIN Gy_WareHouse W ON W.WareHouseCode = M.WareHouseCode;

CREATE VIEW Gy_V_OperationType AS
SELECT O.BillCode, B.BillName, O.OperationTypeCode, O.OperationTypeName, O.InOutFlag, O.FixedItemFlag
FROM Gy_OperationType O LEFT JOIN Gy_Bill B ON B.BillCode = O.BillCode;

-- ViewSortCode: the module of the entrance (its category's code is its prefix)
CREATE VIEW Gy_V_FunctionBilling AS
SELECT F.ViewCode, E.MenuEntranceName AS ViewName, F.BillingRange, E.MenuModuleID AS ViewSortCode,
       M.MenuModuleName AS ViewSortName, E.MenuEntranceIndex
FROM Gy_FunctionBilling F JOIN System_MenuEntrance E ON E.MenuEntranceID = F.ViewCode
     JOIN System_MenuModule M ON M.MenuModuleID = E.MenuModuleID;

CREATE VIEW Gy_V_AccInformation AS
SELECT ItemCode AS ParameterCode, ItemName AS ParameterName, ItemValue AS ParameterValue, SystemCode, SysGroupCode, ViewOrder
FROM Gy_AccInformation;

CREATE VIEW Gy_V_AccInformationSort AS
SELECT DISTINCT A.SystemCode AS FunctionCode, C.MenuCategoryName AS FunctionName
FROM Gy_AccInformation A LEFT JOIN System_MenuCategory C ON C.MenuCategoryID = A.SystemCode;

DELIMITER //
-- 1 when the period holds documents or its warehouse close is done
CREATE FUNCTION Gy_Fn_CheckYearPeriodIsUse(pKjYear INT, pPeriod INT) RETURNS INT
BEGIN
    RETURN EXISTS(SELECT 1 FROM Gy_Kjrlb WHERE KjYear = pKjYear AND Period = pPeriod AND KfFlag = 1)
        OR EXISTS(SELECT 1 FROM Gy_InOutMain WHERE KjYear = pKjYear AND Period = pPeriod)
        OR EXISTS(SELECT 1 FROM Kf_MoveMain WHERE KjYear = pKjYear AND Period = pPeriod)
        OR EXISTS(SELECT 1 FROM Kf_InventoryMain WHERE KjYear = pKjYear AND Period = pPeriod);
END //

-- 1 when the account set holds documents or a warehouse has been opened
CREATE FUNCTION Gy_Fn_CheckSystemIsUse() RETURNS INT
BEGIN
    RETURN EXISTS(SELECT 1 FROM Gy_InOutMain) OR EXISTS(SELECT 1 FROM Kf_MoveMain) OR EXISTS(SELECT 1 FROM Kf_InventoryMain)
        OR EXISTS(SELECT 1 FROM Gy_WareHouse WHERE BeginDealFlag = 1) OR EXISTS(SELECT 1 FROM Gy_Kjrlb WHERE KfFlag = 1);
END //

-- The periods of #PeriodTable into Gy_Kjrlb: new ones added, unused ones changed, unused ones left out of a year removed;
-- a used period cannot change
CREATE PROCEDURE Gy_Sp_AddPeriod()
BEGIN
    IF EXISTS(SELECT 1 FROM tmp_PeriodTable T JOIN Gy_Kjrlb K ON K.KjYear = T.KjYear AND K.Period = T.Period
              WHERE Gy_Fn_CheckYearPeriodIsUse(K.KjYear, K.Period) = 1
                AND (K.BeginDate <> T.BeginDate OR K.EndDate <> T.EndDate OR K.BeginFlag <> T.BeginFlag)) THEN
        SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = '会计期间已使用，不能修改！';
    END IF;
    IF EXISTS(SELECT 1 FROM tmp_PeriodTable WHERE BeginFlag = 1) THEN
        UPDATE Gy_Kjrlb SET BeginFlag = 0;
    END IF;
    DELETE FROM Gy_Kjrlb WHERE KjYear IN (SELECT KjYear FROM tmp_PeriodTable)
        AND (KjYear * 100 + Period) NOT IN (SELECT KjYear * 100 + Period FROM tmp_PeriodTable)
        AND Gy_Fn_CheckYearPeriodIsUse(KjYear, Period) = 0;
    INSERT INTO Gy_Kjrlb (KjYear, Period, BeginFlag, BeginDate, EndDate)
    SELECT KjYear, Period, IFNULL(BeginFlag, 0), BeginDate, EndDate FROM tmp_PeriodTable
    ON DUPLICATE KEY UPDATE BeginFlag = VALUES(BeginFlag), BeginDate = VALUES(BeginDate), EndDate = VALUES(EndDate);
END //

-- After the parameters are saved: a parameter with a value list must hold one of its values
CREATE PROCEDURE Gy_Sp_SysSettingParameterAction()
BEGIN
    IF EXISTS(SELECT 1 FROM Gy_AccInformation A
              WHERE EXISTS(SELECT 1 FROM Gy_AccInformationDetail D WHERE D.ItemCode = A.ItemCode)
                AND NOT EXISTS(SELECT 1 FROM Gy_AccInformationDetail D WHERE D.ItemCode = A.ItemCode AND D.ValueCode = A.ItemValue)) THEN
        SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = '参数值不在可选范围内！';
    END IF;
END //

-- System initialisation: InitType 1 clears the documents (stock, receivables and payables, prices, sales orders), the
-- current stock and the numbering and reopens warehouses and periods; 2 also clears the base data (materials, sorts,
-- customers and suppliers, warehouses, persons)
CREATE PROCEDURE Gy_Sp_ClearTable(pInitType VARCHAR(10))
BEGIN
    DELETE FROM Gy_InOutSub; DELETE FROM Gy_InOutMain;
    DELETE FROM Kf_MoveSub; DELETE FROM Kf_MoveMain;
    DELETE FROM Kf_InventorySub; DELETE FROM Kf_InventoryMain;
    DELETE FROM Kf_NowQuantity; DELETE FROM Kf_MonthBalance;
    DELETE FROM Rp_NeedBill; DELETE FROM Rp_CloseBill; DELETE FROM Rp_BackrollBill; DELETE FROM Rp_DayChargeBill;
    DELETE FROM Rp_BackTradeBill; DELETE FROM Rp_StartSub; DELETE FROM Rp_StartMain; DELETE FROM Rp_PriceSub;
    DELETE FROM Rp_PriceMain; DELETE FROM Rp_ReProfitSub; DELETE FROM Rp_ReProfitMain; DELETE FROM Rp_AdjustSub;
    DELETE FROM Rp_AdjustMain; DELETE FROM Xs_OrderSub; DELETE FROM Xs_OrderMain;
    DELETE FROM Gy_BillSerial; UPDATE Gy_BillId SET LastID = 0;
    UPDATE Gy_Material SET NowStorage = 0, CostPrice = 0, IsUse = 0;
    UPDATE Gy_MaterialInfo SET IsUse = 0;
    UPDATE Gy_WareHouse SET BeginDealFlag = 0, EndDealFlag = 0;
    UPDATE Gy_Kjrlb SET KfFlag = 0;
    IF pInitType = '2' THEN
        DELETE FROM Gy_GPSortDetail; DELETE FROM Gy_Material; DELETE FROM Gy_MaterialInfo;
        DELETE FROM Gy_UserMaterialSort; DELETE FROM Gy_RoleMaterialSort; DELETE FROM Gy_MaterialSort;
        DELETE FROM Gy_Bacc; DELETE FROM Gy_BaccSort;
        DELETE FROM Gy_UserWareHouse; DELETE FROM Gy_RoleWareHouse; DELETE FROM Gy_WareHouse;
        DELETE FROM Gy_Person;
    END IF;
END //

-- The securable items of a security sort (FunctionIndex, FunctionName, ParentIndex, IsFunction):
-- 001 the menu (categories, modules, entrances) with the functions under their entrance, 002 departments,
-- 003 warehouses, 004 material sorts, 005 product lines (departments and product lines: those granted so far)
CREATE PROCEDURE Gy_Sp_SecurityFunction(pSecuritySortCode VARCHAR(10))
BEGIN
    IF pSecuritySortCode = '001' THEN
        SELECT FunctionIndex, FunctionName, ParentIndex, IsFunction FROM (
            SELECT MenuCategoryID AS FunctionIndex, MenuCategoryName AS FunctionName, '' AS ParentIndex, 0 AS IsFunction,
                   MenuCategoryIndex AS I1, 0 AS I2, 0 AS I3, 0 AS I4 FROM System_MenuCategory
            UNION ALL
            SELECT M.MenuModuleID, M.MenuModuleName, M.MenuCategoryID, 0, C.MenuCategoryIndex, M.MenuModuleIndex, 0, 0
            FROM System_MenuModule M JOIN System_MenuCategory C ON C.MenuCategoryID = M.MenuCategoryID
            UNION ALL
            SELECT E.MenuEntranceID, E.MenuEntranceName, E.MenuModuleID, 0, C.MenuCategoryIndex, M.MenuModuleIndex, E.MenuEntranceIndex, 0
            FROM System_MenuEntrance E JOIN System_MenuModule M ON M.MenuModuleID = E.MenuModuleID
                 JOIN System_MenuCategory C ON C.MenuCategoryID = M.MenuCategoryID
            UNION ALL
            SELECT F.FunctionID, F.FunctionName, F.MenuIndex, 1, C.MenuCategoryIndex, M.MenuModuleIndex, E.MenuEntranceIndex, 1
            FROM Gy_FunctionMenu F JOIN System_MenuEntrance E ON E.MenuEntranceID = F.MenuIndex
                 JOIN System_MenuModule M ON M.MenuModuleID = E.MenuModuleID JOIN System_MenuCategory C ON C.MenuCategoryID = M.MenuCategoryID
        ) T ORDER BY I1, I2, I3, I4, FunctionIndex;
    ELSEIF pSecuritySortCode = '002' THEN
        SELECT DeptCode AS FunctionIndex, DeptCode AS FunctionName, '' AS ParentIndex, 1 AS IsFunction FROM Gy_UserDepartment
        UNION SELECT DeptCode, DeptCode, '', 1 FROM Gy_RoleDepartment ORDER BY FunctionIndex;
    ELSEIF pSecuritySortCode = '003' THEN
        SELECT WareHouseCode AS FunctionIndex, WareHouseName AS FunctionName, '' AS ParentIndex, 1 AS IsFunction
        FROM Gy_WareHouse ORDER BY WareHouseCode;
    ELSEIF pSecuritySortCode = '004' THEN
        SELECT MaterialSortCode AS FunctionIndex, MaterialSortName AS FunctionName, ParentCode AS ParentIndex, 1 AS IsFunction
        FROM Gy_MaterialSort ORDER BY MaterialSortCode;
    ELSE
        SELECT ProductLineCode AS FunctionIndex, ProductLineCode AS FunctionName, '' AS ParentIndex, 1 AS IsFunction FROM Gy_UserProductLine
        UNION SELECT ProductLineCode, ProductLineCode, '', 1 FROM Gy_RoleProductLine ORDER BY FunctionIndex;
    END IF;
END //

-- Information alerts: each reads the items the caller switched on (#…LocalTable: ConfigCode, ConfigValue <> '0')
-- and answers AlertCode, AlertTitle, AlertValue rows
-- Stock limits: items below their low or safe stock, or above their high stock
CREATE PROCEDURE Gy_Sp_InformationAlertAction_WarningRemind()
BEGIN
    SELECT T.ConfigCode AS AlertCode, CONCAT(M.MatInCode, ' ', I.MaterialName, IFNULL(CONCAT(' ', C.ColorName), '')) AS AlertTitle,
           M.NowStorage AS AlertValue
    FROM tmp_WarningRemindLocalTable T JOIN Gy_Material M ON M.StopFlag = 0
         JOIN Gy_MaterialInfo I ON I.MaterialCode = M.MaterialCode LEFT JOIN Gy_Color C ON C.ColorCode = M.ColorCode
    WHERE IFNULL(T.ConfigValue, '0') <> '0'
      AND ((T.ConfigCode = 'LowStorage' AND M.LowStorage > 0 AND M.NowStorage < M.LowStorage)
        OR (T.ConfigCode = 'SafeQuantity' AND M.SafeQuantity > 0 AND M.NowStorage < M.SafeQuantity)
        OR (T.ConfigCode = 'HighStorage' AND M.HighStorage > 0 AND M.NowStorage > M.HighStorage))
    ORDER BY T.ConfigCode, M.MatInCode;
END //

-- Mail: the account set keeps no mail, so no rows
CREATE PROCEDURE Gy_Sp_InformationAlertAction_OnlineMail()
BEGIN
    SELECT ConfigCode AS AlertCode, ConfigValue AS AlertTitle, 0 AS AlertValue FROM tmp_OnlineMailLocalTable WHERE 1 = 0;
END //

-- Tasks: documents waiting for their check, per bill (ConfigCode = BillCode)
CREATE PROCEDURE Gy_Sp_InformationAlertAction_OnlineTask()
BEGIN
    SELECT B.BillCode AS AlertCode, B.BillName AS AlertTitle, COUNT(*) AS AlertValue
    FROM tmp_OnlineTaskLocalTable T JOIN Gy_Bill B ON B.BillCode = T.ConfigCode
         JOIN (SELECT BillCode FROM Gy_InOutMain WHERE Checker IS NULL
               UNION ALL SELECT '1080' FROM Kf_MoveMain WHERE Checker IS NULL
               UNION ALL SELECT '1090' FROM Kf_InventoryMain WHERE Checker IS NULL) D ON D.BillCode = B.BillCode
    WHERE IFNULL(T.ConfigValue, '0') <> '0'
    GROUP BY B.BillCode, B.BillName ORDER BY B.BillCode;
END //

-- Reports: ended periods whose warehouse close is not done (ConfigCode 'KfFlag')
CREATE PROCEDURE Gy_Sp_InformationAlertAction_ReportTips()
BEGIN
    SELECT T.ConfigCode AS AlertCode, CONCAT(K.KjYear, '.', LPAD(K.Period, 2, '0')) AS AlertTitle, K.EndDate AS AlertValue
    FROM tmp_ReportTipsLocalTable T JOIN Gy_Kjrlb K ON K.KfFlag = 0 AND K.EndDate < NOW()
    WHERE T.ConfigCode = 'KfFlag' AND IFNULL(T.ConfigValue, '0') <> '0'
    ORDER BY K.KjYear, K.Period;
END //

-- Business: warehouses whose opening balances are not done (ConfigCode 'BeginDealFlag')
CREATE PROCEDURE Gy_Sp_InformationAlertAction_BusinessTips()
BEGIN
    SELECT T.ConfigCode AS AlertCode, W.WareHouseName AS AlertTitle, W.WareHouseCode AS AlertValue
    FROM tmp_BusinessTipsLocalTable T JOIN Gy_WareHouse W ON W.BeginDealFlag = 0 AND W.StopFlag = 0
    WHERE T.ConfigCode = 'BeginDealFlag' AND IFNULL(T.ConfigValue, '0') <> '0'
    ORDER BY W.WareHouseCode;
END //

-- Logging in: the company and the first open warehouse period (ConfigCode 'Company', 'Period')
CREATE PROCEDURE Gy_Sp_InformationAlertAction_LandingSystem()
BEGIN
    SELECT T.ConfigCode AS AlertCode, C.CompanyName AS AlertTitle, C.CompanyID AS AlertValue
    FROM tmp_LandingSystemLocalTable T JOIN Gy_Company C
    WHERE T.ConfigCode = 'Company' AND IFNULL(T.ConfigValue, '0') <> '0'
    UNION ALL
    SELECT T.ConfigCode, CONCAT(K.KjYear, '.', LPAD(K.Period, 2, '0')), K.BeginDate
    FROM tmp_LandingSystemLocalTable T
         JOIN (SELECT KjYear, Period, BeginDate FROM Gy_Kjrlb WHERE KfFlag = 0 ORDER BY KjYear, Period LIMIT 1) K
    WHERE T.ConfigCode = 'Period' AND IFNULL(T.ConfigValue, '0') <> '0';
END //
DELIMITER ;

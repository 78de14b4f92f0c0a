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

-- Version of each product type
CREATE TABLE Gy_UpdateSetting (
    ProductType VARCHAR(30) NOT NULL PRIMARY KEY,
    CurrentVersion VARCHAR(20)
);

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

CREATE TABLE Gy_FunctionMenu (
    FunctionID VARCHAR(50) NOT NULL PRIMARY KEY,
    FunctionName VARCHAR(50),
    MenuIndex VARCHAR(20),
    KEY (MenuIndex)
);

CREATE TABLE Gy_UserFunction (UserCode VARCHAR(30) NOT NULL, FunctionID VARCHAR(50) NOT NULL, PRIMARY KEY (UserCode, FunctionID));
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

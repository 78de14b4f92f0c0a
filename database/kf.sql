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

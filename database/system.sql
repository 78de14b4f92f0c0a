-- The system database: the account sets of this server.
CREATE TABLE System_DataBasesInfo (
    Number VARCHAR(10) NOT NULL PRIMARY KEY,
    DataBasesName VARCHAR(64) NOT NULL,
    CountingRoomName VARCHAR(100),
    DefaultBackupFolder VARCHAR(255),
    KeyCode VARCHAR(100),
    KeyValue VARCHAR(100)
);

INSERT INTO System_DataBasesInfo (Number, DataBasesName, CountingRoomName, DefaultBackupFolder)
VALUES ('001', 'VelveDex001', 'VelveDex 演示账套', '');

-- Creates VelveDex's databases on MariaDB: the system database and the first account set.
-- Run from this folder: mariadb < create.sql
CREATE USER IF NOT EXISTS 'velvedex'@'127.0.0.1' IDENTIFIED BY 'velvedex';
GRANT ALL PRIVILEGES ON *.* TO 'velvedex'@'127.0.0.1' WITH GRANT OPTION;

CREATE DATABASE VelveDexSystem;
USE VelveDexSystem;
SOURCE system.sql;

CREATE DATABASE VelveDex001;
USE VelveDex001;
SOURCE accountset.sql;

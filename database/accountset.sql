-- The objects of one account set, in the order they depend on each other.
SOURCE base.sql;
SOURCE gy.sql;
SOURCE kf.sql;
SOURCE kfreport.sql;
SOURCE rp.sql;
SOURCE rpreport.sql;
SOURCE xs.sql;
SOURCE layout.sql;

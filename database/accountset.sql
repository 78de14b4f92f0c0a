-- The objects of one account set, in the order they depend on each other.
SOURCE base.sql;

-- Rows the code reads and never inserts.
INSERT INTO MetaUpdaterConfiguration (Id, Value) VALUES ('System.DatabaseSchemaVersion', '0')

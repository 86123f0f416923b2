-- Rows the code reads and never inserts.
INSERT INTO SystemConfiguration (Id, Value) VALUES ('System.DatabaseSchemaVersion', '0')

-- Example rows for the stand-in (python3 sqlserver.py --load example.sql): three device servers,
-- one of them deleted and one the default, and two card profiles with their fields.
INSERT INTO Node (pk, Device_fk, NodeType_fk, Name, Description, Label, FullName, TreePath, NodeFlags, Init, Enabled,
                  MethodCallCauseMode, DesignerGroup, ChangeFlags, IsDeleted)
VALUES (1, 1, 1, N'North Server', N'', N'North Server', N'North Server', '1', 0, 0, 1, 0, '', 0, 0),
       (2, 1, 1, N'Main Server', N'', N'Main Server', N'Main Server', '2', 0, 0, 1, 0, '', 0, 0),
       (3, 1, 1, N'Old Server', N'', N'Old Server', N'Old Server', '3', 0, 0, 1, 0, '', 0, 0);
INSERT INTO DeviceServer (IsDefault, Node_fk, TimeoutSeconds, IsDeleted, ChangeFlags)
VALUES (0, 1, 30, 0, 0), (1, 2, 30, 0, 0), (0, 3, 30, 1, 0);
INSERT INTO CardProfile (pk, Name, ChangeFlags, IsDeleted) VALUES (1, N'Staff 26 bit', 0, 0), (2, N'Visitor 37 bit', 0, 0);
INSERT INTO CardProfileField (CardProfile_fk, FieldType, StartPos, FieldLength, InputFormat, ChangeFlags, IsDeleted)
VALUES (1, 1, 1, 8, 0, 0, 0), (1, 2, 9, 16, 0, 0, 0), (2, 2, 1, 35, 0, 0, 0);

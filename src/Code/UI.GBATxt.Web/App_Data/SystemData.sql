CREATE TABLE SysMenu (PK_MnuNo TEXT PRIMARY KEY, mnuName TEXT, mnuMode TEXT);
INSERT INTO SysMenu (PK_MnuNo, mnuName, mnuMode) VALUES ('GBA01', 'GBA文字檔', 'FileNameInitLen=2');

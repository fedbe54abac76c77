CREATE TABLE Ref (
    Id INT NOT NULL PRIMARY KEY,
    Maker NVARCHAR(100),
    Model NVARCHAR(100),
    Type NVARCHAR(100),
    Capacity BIGINT,
    Volt BIGINT,
    Impedance BIGINT,
    Upper2 BIGINT,
    Upper1 BIGINT,
    Lower BIGINT,
    NoImpe BIT,
    Cells INT
);
CREATE TABLE Unit (
    Id INT NOT NULL PRIMARY KEY,
    Download NVARCHAR(50),
    RawData VARBINARY(516)
);
CREATE TABLE Record (
    Unit INT NOT NULL,
    Cell INT NOT NULL,
    Slot INT NOT NULL,
    State INT,
    Time DATETIME,
    Impedance FLOAT,
    Volt FLOAT,
    Temperature FLOAT,
    PRIMARY KEY (Unit, Cell, Slot)
);

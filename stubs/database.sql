-- Schema and seed of the stand-in database (MariaDB run with sql_mode=MSSQL), loaded by run.sh.
-- MariaDB has no schemas inside a database, so CorePatterns and FinancialCore are databases.
CREATE DATABASE CorePatterns;
CREATE DATABASE FinancialCore;
CREATE DATABASE Rose;

CREATE TABLE CorePatterns.Companies (
    Id CHAR(36) NOT NULL PRIMARY KEY,
    NaturalKey VARCHAR(50) NOT NULL,
    IsDeleted BOOLEAN NOT NULL DEFAULT FALSE
);
INSERT INTO CorePatterns.Companies (Id, NaturalKey, IsDeleted) VALUES
    ('5b1e6a3c-2f4d-4c8e-9a71-0d3c5e7f9a11', 'SOUSA', FALSE),
    ('8c2f7b4d-3a5e-4d9f-8b82-1e4d6f8a0b22', 'LOJA2', FALSE),
    ('9d3a8c5e-4b6f-4eaf-9c93-2f5e7a9b1c33', 'NOVA', FALSE),
    ('ae4b9d6f-5c7a-4fb0-8da4-3a6f8b0c2d44', 'ANTIGA', TRUE);

-- B8FC43A0-9713-419A-92A4-122BAACAAC84 is the year type that the app lists; the other is not.
CREATE TABLE FinancialCore.FinancialYears (
    Id CHAR(36) NOT NULL PRIMARY KEY,
    Year INT NOT NULL,
    YearTypeId CHAR(36) NOT NULL,
    CompanyId CHAR(36) NOT NULL
);
INSERT INTO FinancialCore.FinancialYears (Id, Year, YearTypeId, CompanyId) VALUES
    ('0f1e2d3c-4b5a-4968-8776-a5b4c3d2e101', 2023, 'b8fc43a0-9713-419a-92a4-122baacaac84', '5b1e6a3c-2f4d-4c8e-9a71-0d3c5e7f9a11'),
    ('0f1e2d3c-4b5a-4968-8776-a5b4c3d2e102', 2024, 'b8fc43a0-9713-419a-92a4-122baacaac84', '5b1e6a3c-2f4d-4c8e-9a71-0d3c5e7f9a11'),
    ('0f1e2d3c-4b5a-4968-8776-a5b4c3d2e103', 2024, '3c6d1e2f-7a8b-4c9d-8e0f-1a2b3c4d5e6f', '5b1e6a3c-2f4d-4c8e-9a71-0d3c5e7f9a11'),
    ('0f1e2d3c-4b5a-4968-8776-a5b4c3d2e104', 2024, 'b8fc43a0-9713-419a-92a4-122baacaac84', '8c2f7b4d-3a5e-4d9f-8b82-1e4d6f8a0b22');

CREATE USER 'rose'@'127.0.0.1' IDENTIFIED BY 'rose';
GRANT ALL PRIVILEGES ON *.* TO 'rose'@'127.0.0.1';

-- The data that the workbook exports read, through the procedures that src/SQLQueries creates.
-- NOVA has no cost centers; one of SOUSA's has no description, which the export requires.
CREATE TABLE Rose.CostCenters (
    CompanyKey VARCHAR(50) NOT NULL,
    Code VARCHAR(20) NOT NULL,
    Description VARCHAR(200) NULL,
    Budget DECIMAL(12, 2) NULL,
    StartDate DATE NULL
);
INSERT INTO Rose.CostCenters (CompanyKey, Code, Description, Budget, StartDate) VALUES
    ('SOUSA', 'CC01', 'Administração', 15000.50, '2023-01-01'),
    ('SOUSA', 'CC02', 'Comercial', 32000.00, '2023-03-15'),
    ('SOUSA', 'CC03', '', NULL, NULL),
    ('LOJA2', 'CC01', 'Loja', 8000.00, '2024-01-01');

CREATE TABLE Rose.Currencies (
    Code CHAR(3) NOT NULL PRIMARY KEY,
    Description VARCHAR(100) NOT NULL,
    Decimals INT NOT NULL
);
INSERT INTO Rose.Currencies (Code, Description, Decimals) VALUES
    ('EUR', 'Euro', 2),
    ('USD', 'Dólar americano', 2),
    ('JPY', 'Iene', 0);
